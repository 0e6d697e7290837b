// Stand-in for the NGUI UI package: UIDragScrollView, which lets dragging a child scroll its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
