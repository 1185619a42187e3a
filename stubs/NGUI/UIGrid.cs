// Stand-in for NGUI's UIGrid: lists its children in hierarchy order and lays them out in cells of
// cellWidth x cellHeight, maxPerLine to a row (Horizontal) or column (Vertical), 0 meaning one line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public bool repositionNow = false;

	public List<Transform> GetChildList()
	{
		List<Transform> result = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) result.Add(t);
		}
		return result;
	}

	public Transform GetChild(int index)
	{
		List<Transform> children = GetChildList();
		return index < children.Count ? children[index] : null;
	}

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
