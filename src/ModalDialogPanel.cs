/*
 * Dims the screen behind stacked modal dialogs. Each Activate pushes the dialog's transform, moves
 * the panel and an input blocker onto that dialog's layer, places the panel at the dialog's z plus
 * 2, and fades to 60% black. Inactivate pops the top entry. It then either retargets the entry
 * beneath or, once the stack is empty, hides the blocker and fades back to transparent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModalDialogPanel : FadePanel
{
    private static ModalDialogPanel s_instance = null;
    public static void Activate(Transform targetTransform)
    {
        if (null != s_instance)
        {
            s_instance._Activate(targetTransform);
        }
    }

    public static void Inactivate()
    {
        if (null != s_instance)
        {
            s_instance._Inactivate();
        }
    }

    public GameObject m_inputBlocker = null;
    private Transform m_latestTransform = null;
    private List<Transform> m_targetList = new List<Transform>();

    protected override void Awake()
    {
        base.Awake();

        s_instance = this;

        m_inputBlocker.SetActive(false);
    }

    protected override void OnDestroy()
    {
        s_instance = null;

        base.OnDestroy();
    }

    public void _Activate(Transform targetTransform)
    {
        // Only the latest target is compared, so activating it twice in a row pushes it once. A
        // transform lower in the stack can still be pushed again.
        if (null == m_latestTransform || !m_latestTransform.Equals(targetTransform))
        {
            m_latestTransform = targetTransform;
            m_targetList.Add(targetTransform);

            int layer = targetTransform.gameObject.layer;
            m_inputBlocker.layer = layer;
            gameObject.layer = layer;

            m_transform.position = new Vector3(0.0f, 0.0f, targetTransform.position.z + 2.0f);
            
            m_inputBlocker.SetActive(true);
            FadeOut(0.5f, 0.6f);
        }
    }

    public void _Inactivate()
    {
        // Each Inactivate must pair with an Activate that pushed an entry.
        Transform lastTransform = m_targetList[m_targetList.Count - 1];
        m_targetList.RemoveAt(m_targetList.Count - 1);

        // Retargeting keeps the current 0.6 dim and the active blocker, moving them only to the
        // new top dialog's layer and depth.
        if (0 < m_targetList.Count)
        {
            m_latestTransform = m_targetList[m_targetList.Count - 1];
            
            int layer = m_latestTransform.gameObject.layer;
            m_inputBlocker.layer = layer;
            gameObject.layer = layer;

            m_transform.position = new Vector3(0.0f, 0.0f, m_latestTransform.position.z + 2.0f);
        }
        else
        {
            m_latestTransform = null;
            m_inputBlocker.SetActive(false);
            FadeIn(0.5f);
        }
    }
}
