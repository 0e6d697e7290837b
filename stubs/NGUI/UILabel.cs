// Stand-in for the NGUI UI package: UILabel, a widget showing text. It keeps its text and style.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
	}

	string mText = "";

	// NGUI keeps an empty string, never null.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// The label's font: a UIFont or a dynamic font.
	public Object ambigiousFont;
	public int fontSize = 16;
	public int spacingX;
	public Effect effectStyle = Effect.None;
	public Color effectColor = new Color(0f, 0f, 0f, 1f);
	public Vector2 effectDistance = new Vector2(1f, 1f);
	public bool applyGradient;
	public Color gradientTop = new Color(1f, 1f, 1f, 1f);
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Overflow overflowMethod = Overflow.ShrinkContent;
}
