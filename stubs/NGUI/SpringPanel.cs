// Stand-in for the NGUI UI package: SpringPanel, which springs a panel towards a target position.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
}
