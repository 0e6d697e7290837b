// Stand-in for the NGUI UI package: UIWidget, a sized, coloured, depth-sorted element.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Center,
	}

	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;

	// NGUI's widget alpha is the alpha of its colour.
	public override float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	public virtual Texture mainTexture { get; set; }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// The widget's rectangle in its own space, centred on its pivot point.
	public Bounds CalculateBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(width, height, 0f));
	}
}
