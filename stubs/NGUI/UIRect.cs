// Stand-in for the NGUI UI package: UIRect, the base of widgets and panels (only the members the game uses).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
