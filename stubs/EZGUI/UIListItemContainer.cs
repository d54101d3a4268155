// Stand-in for the EZ GUI package: IUIListObject (an item of a UIScrollList: its object, its
// index in the list, the list holding it) and UIListItemContainer, an item made of the controls
// under it (nothing is kept of them, so ScanChildren, which Start calls, has nothing to do).
using UnityEngine;

public interface IUIListObject
{
	GameObject gameObject { get; }
	int Index { get; set; }
	UIScrollList GetScrollList();
	void SetList(UIScrollList list);
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	protected int index;
	UIScrollList m_list;

	public int Index { get { return index; } set { index = value; } }
	public UIScrollList GetScrollList() { return m_list; }
	public void SetList(UIScrollList list) { m_list = list; }

	public void ScanChildren() { }

	protected virtual void Awake() { }

	public virtual void Start()
	{
		ScanChildren();
	}

	public virtual void OnEnable() { }
}
