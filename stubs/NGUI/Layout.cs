// Stand-in for NGUI's layout scripts (UIGrid, UIScrollView, UICenterOnChild, UIDragDropItem), plain: no dragging or springs; the grid lays its children out.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	// The active children, in sibling order.
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform me = transform;
		for (int i = 0; i < me.childCount; i++)
		{
			Transform t = me.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Lay(GetChildList());
	}

	// Leaves t where it is (still a child) and lays out the others without it.
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		Lay(list);
		return true;
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		Lay(GetChildList());
	}

	// One row (Horizontal, rightwards) or one column (Vertical, downwards), a cell apart.
	void Lay(List<Transform> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * i, 0f, z)
				: new Vector3(0f, -cellHeight * i, z);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	bool mAwake;
	Vector3 mStart;

	void Awake()
	{
		mAwake = true;
		mStart = transform.localPosition;
	}

	// Back to where the view started, with the clipping unscrolled.
	public void ResetPosition()
	{
		if (!mAwake) return;
		transform.localPosition = mStart;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = Vector2.zero;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	[NonSerialized] public OnCenterCallback onCenter;

	GameObject mCentered;

	public GameObject centeredObject { get { return mCentered; } }

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCentered = target.gameObject;
		if (onCenter != null) onCenter(mCentered);
	}
}

public class UIDragDropItem : MonoBehaviour
{
	// NGUI caches its collider and button here for dragging; no drag is simulated.
	protected virtual void Awake()
	{
	}
}
