/*
 * Shows its GameObject on the minimap under m_cetegory while enabled and removes it when disabled.
 */
using UnityEngine;

public class MinimapIndicator : MonoBehaviour
{
    public Minimap.Category m_cetegory = Minimap.Category.LOCATION;

    void OnEnable()
    {
        Minimap.Add(gameObject, m_cetegory);
    }

    void OnDisable()
    {
        Minimap.Remove(gameObject);
    }
}
