// Stand-in for the NGUI UI package: UITweener, the base of tweens. It animates nothing; it keeps the tween's
// progress, which runs from one end to the other over `duration` seconds while enabled, then disables
// itself and, as NGUI's tweens do, sends `callWhenFinished` to `eventReceiver` if both are set.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mForward = true;
	float mFactor;

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		if (mForward ? mFactor < 1f : mFactor > 0f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}
}
