// Stand-in for the Google Play billing plugin's event listener: it passes each billing event on to the
// object it was handed, as a message named after the event with the event's data.
using UnityEngine;

public class GoogleIABEventListener : MonoBehaviour
{
	GameObject mTarget;

	public void Initialize(GameObject target)
	{
		mTarget = target;
		GoogleIAB.AddListener(this);
	}

	void OnDestroy()
	{
		GoogleIAB.RemoveListener(this);
	}

	internal void Forward(string eventName, object data)
	{
		if (mTarget) mTarget.SendMessage(eventName, data, SendMessageOptions.DontRequireReceiver);
	}
}
