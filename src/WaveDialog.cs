/*
 * Shows the wave number as two digit sprites cloned from ten prefabs indexed by digit. SetWaveInfo
 * must be called before Start. For example, wave 27 uses prefabs 2 and 7.
 */
using UnityEngine;

public class WaveDialog : AnimatedDialog
{
  public Transform m_groupTransform;
  public Transform m_digitStartPosition;
  public exSprite[] m_digitPrefabs = new exSprite[10];

  private int m_wave = 0;
  private exSprite m_tenDigit = null;
  private exSprite m_unitDigit = null;

  public void SetWaveInfo(int wave)
  {
    m_wave = wave;
  }

  protected override void Start()
  {
    base.Start();
    
    // m_wave/10 indexes the array, so waves from 0 to 99 fit. Wave 100 would need index 10.
    m_tenDigit = Object.Instantiate( m_digitPrefabs[m_wave/10] ) as exSprite;
    m_unitDigit = Object.Instantiate( m_digitPrefabs[m_wave%10] ) as exSprite;

    m_tenDigit.transform.position = m_digitStartPosition.position;
    m_tenDigit.transform.parent = m_groupTransform;
    m_tenDigit.transform.localPosition = new Vector3(m_tenDigit.transform.localPosition.x, m_tenDigit.transform.localPosition.y, 0.0f);

    // Puts the unit digit to the right of the tens digit, 30% of their combined width away.
    m_unitDigit.transform.position = m_tenDigit.transform.position + new Vector3((m_unitDigit.width + m_tenDigit.width) * 0.3f, 0.0f, 0.0f);
    m_unitDigit.transform.parent = m_groupTransform;
    m_unitDigit.transform.localPosition = new Vector3(m_unitDigit.transform.localPosition.x, m_unitDigit.transform.localPosition.y, 0.0f);
  }
}
