// Stand-in for the NGUI UI package: UICenterOnChild, which scrolls a grid so that one child is centred.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	// Nothing is drawn here, so centring only records which child is centred.
	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
	}
}
