// Stand-in for the NGUI UI package: UIFont, a bitmap font kept on a prefab.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
