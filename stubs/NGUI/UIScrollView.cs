// Stand-in for the NGUI UI package: UIScrollView, a panel's draggable content.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Scrolls back to the start: there is no drawn content here, so no offset is kept to reset.
	public void ResetPosition()
	{
	}
}
