// Stand-in for the NGUI UI package: UIGrid, which lays its children out in a grid.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	// Children in a line before the next line starts (0: one line).
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// The active children in their order, one a cell: along the line (right, or down when Vertical), then the next line
	// below (or to the right). TopLeft puts the first cell's centre on the grid's origin; Center centres the cells on it.
	public void Reposition()
	{
		List<Transform> cells = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) cells.Add(transform.GetChild(i));
		bool horizontal = arrangement == Arrangement.Horizontal;
		int perLine = maxPerLine > 0 ? maxPerLine : Mathf.Max(cells.Count, 1);
		int lines = (cells.Count + perLine - 1) / perLine, inLine = Mathf.Min(perLine, cells.Count);
		Vector3 offset = Vector3.zero;
		if (pivot == UIWidget.Pivot.Center)
			offset = new Vector3(-((horizontal ? inLine : lines) - 1) * cellWidth, ((horizontal ? lines : inLine) - 1) * cellHeight, 0f) * 0.5f;
		for (int i = 0; i < cells.Count; i++)
		{
			int along = i % perLine, line = i / perLine;
			int x = horizontal ? along : line, y = horizontal ? line : along;
			cells[i].localPosition = offset + new Vector3(x * cellWidth, -y * cellHeight, cells[i].localPosition.z);
		}
	}
}
