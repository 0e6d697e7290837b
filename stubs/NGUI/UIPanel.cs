// Stand-in for the NGUI UI package: UIPanel, which groups widgets, clips them and sets their draw order.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
	}

	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public int depth;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	// Clip rectangle: centre x, y and size x, y.
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
}
