// Stand-in for the EZ GUI package: UIScrollList, ItemSnappedDelegate. Items (IUIListObject) are
// placed under the list's transform in order along its orientation, itemSpacing apart (0: one
// viewable extent apart, i.e. pages), from the list's origin (right for HORIZONTAL, down for
// VERTICAL), shifted by the scroll. ScrollPosition (0..1) runs from the first item at the origin
// to the last one ending at the far end of the viewable area. ScrollToItem moves there over the
// given time (at once for 0) and then calls the item-snapped delegates with that item;
// CalcSnapItem does so for the item nearest the current scroll, over minSnapDuration. No dragging.
// Layouts set: orientation, viewableArea, itemSpacing, minSnapDuration.
using System.Collections.Generic;
using UnityEngine;

public delegate void ItemSnappedDelegate(IUIListObject item);

public class UIScrollList : MonoBehaviour
{
	public enum ORIENTATION { HORIZONTAL, VERTICAL }

	public ORIENTATION orientation = ORIENTATION.HORIZONTAL;
	public Vector2 viewableArea;
	public float itemSpacing;
	public float minSnapDuration = 1f;

	List<IUIListObject> m_items = new List<IUIListObject>();
	float m_scrollPos;
	ItemSnappedDelegate m_snapDelegate;
	int m_scrollTarget = -1;
	float m_scrollFrom, m_scrollTo, m_scrollTime, m_scrollElapsed;

	public int Count { get { return m_items.Count; } }

	public float ScrollPosition
	{
		get { return m_scrollPos; }
		set { m_scrollPos = Mathf.Clamp01(value); PositionItems(); }
	}

	public IUIListObject GetItem(int index)
	{
		return 0 <= index && index < m_items.Count ? m_items[index] : null;
	}

	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		IUIListObject item = ListObjectOf(go);
		if(item == null)
		{
			Destroy(go);
			return null;
		}
		AddItem(item);
		return item;
	}

	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = ListObjectOf(itemGO);
		if(item != null) AddItem(item);
	}

	// The item keeps its own scale in the list (the list may be scaled to nothing as it is filled).
	public void AddItem(IUIListObject item)
	{
		Vector3 scale = item.gameObject.transform.localScale;
		item.gameObject.transform.parent = transform;
		item.gameObject.transform.localScale = scale;
		item.SetList(this);
		m_items.Add(item);
		item.gameObject.SetActive(true);
		PositionItems();
	}

	// Takes the item out of the list; destroy also destroys its object.
	public void RemoveItem(int index, bool destroy)
	{
		if(index < 0 || index >= m_items.Count) return;
		IUIListObject item = m_items[index];
		m_items.RemoveAt(index);
		item.SetList(null);
		if(destroy) Destroy(item.gameObject);
		PositionItems();
	}

	public void ClearList(bool destroy)
	{
		while(m_items.Count > 0) RemoveItem(m_items.Count - 1, destroy);
		m_scrollTarget = -1;
		m_scrollPos = 0f;
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { m_snapDelegate += del; }

	public void ScrollToItem(int index, float scrollTime)
	{
		if(index < 0 || index >= m_items.Count) return;
		float overflow = Overflow;
		m_scrollTarget = index;
		m_scrollFrom = m_scrollPos;
		m_scrollTo = overflow > 0f ? Mathf.Clamp01(index * Step / overflow) : 0f;
		m_scrollTime = scrollTime;
		m_scrollElapsed = 0f;
		if(scrollTime <= 0f) FinishScroll();
	}

	public void CalcSnapItem()
	{
		if(m_items.Count == 0) return;
		int nearest = Mathf.Clamp(Mathf.RoundToInt(m_scrollPos * Overflow / Step), 0, m_items.Count - 1);
		ScrollToItem(nearest, minSnapDuration);
	}

	public void PositionItems()
	{
		float step = Step, offset = m_scrollPos * Overflow;
		for(int i = 0; i < m_items.Count; ++i)
		{
			IUIListObject item = m_items[i];
			item.Index = i;
			if(item.gameObject == null) continue;
			Transform t = item.gameObject.transform;
			float along = i * step - offset;
			Vector3 p = orientation == ORIENTATION.HORIZONTAL ? new Vector3(along, 0f, 0f) : new Vector3(0f, -along, 0f);
			p.z = t.localPosition.z;
			t.localPosition = p;
		}
	}

	public void RepositionItems()
	{
		PositionItems();
	}

	public virtual void LateUpdate()
	{
		if(m_scrollTarget < 0) return;
		m_scrollElapsed += Time.deltaTime;
		if(m_scrollElapsed >= m_scrollTime)
		{
			FinishScroll();
			return;
		}
		ScrollPosition = Mathf.Lerp(m_scrollFrom, m_scrollTo, m_scrollElapsed / m_scrollTime);
	}

	void FinishScroll()
	{
		int index = m_scrollTarget;
		m_scrollTarget = -1;
		ScrollPosition = m_scrollTo;
		IUIListObject item = GetItem(index);
		if(item != null && m_snapDelegate != null) m_snapDelegate(item);
	}

	float Extent { get { return orientation == ORIENTATION.HORIZONTAL ? viewableArea.x : viewableArea.y; } }

	float Step
	{
		get
		{
			if(itemSpacing > 0f) return itemSpacing;
			return Extent > 0f ? Extent : 1f;
		}
	}

	// How far the rows run past the view: at the end the last row ends where the view does.
	float Overflow { get { return Mathf.Max(0f, m_items.Count * Step - Mathf.Max(Extent, Step)); } }

	static IUIListObject ListObjectOf(GameObject go)
	{
		IUIListObject item = go.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if(item == null) Debug.LogError("UIScrollList: " + go.name + " has no list item component (IUIListObject)");
		return item;
	}
}
