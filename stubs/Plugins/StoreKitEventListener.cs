// Stand-in for the iOS StoreKit plugin's event listener. There is no StoreKit here (the game bills through
// GoogleIAB), so no event ever comes; it only keeps the object it was handed.
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
	GameObject mTarget;

	public void Initialize(GameObject target)
	{
		mTarget = target;
	}
}
