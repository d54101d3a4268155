/*
 * Checks its own world position each LateUpdate and, on any change, has every item resend the clip
 * rectangle and matrix so clipping follows the moving list.
 */
using UnityEngine;

public class ClippedScrollList : UIScrollList
{
    private Transform m_transform = null;
    private Vector3 m_latestPosition = Vector3.zero;
    
	public void UpdateClipping()
    {
        for (int i = 0; i < Count; ++i)
        {
            GetItem(i).gameObject.GetComponent<ClippedListItemContainer>().UpdateMaterialProperties();
        }
    }

    public void LateUpdate()
    {
        base.LateUpdate();

        if (null == m_transform)
        {
            m_transform = transform;
        }

        // Exact Vector3 comparison against a start of zero, so the first frame updates unless the
        // list sits at the origin.
        if (!m_transform.position.Equals(m_latestPosition))
        {
            UpdateClipping();
            m_latestPosition = m_transform.position;
        }
    }
}
