// Stand-in for the NGUI UI package: UIWidgetContainer, the base of grids and progress bars.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
