/*
 * Scrolls this object's main texture by setting its offset each frame to total game time
 * multiplied by the per-axis speeds.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour {
  [SerializeField]
  private float m_ScrollSpeedX;
  [SerializeField]
  private float m_ScrollSpeedY;

  private void Update() {
    float time = Time.time;
    float offsetX = time * m_ScrollSpeedX;
    float offsetY = time * m_ScrollSpeedY;
    renderer.material.mainTextureOffset = new Vector2( offsetX, offsetY );
  }
}//public class UVScroll : MonoBehaviour
