// Stand-in for the NGUI UI package: UIProgressBar, a bar showing a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
