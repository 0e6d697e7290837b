/*
 * Evaluates a quadratic Bézier curve in the XY plane from three control points, with z held at the
 * first point's depth.
 */
using UnityEngine;

// ベジェ曲線計算のクラス
public class Bezier
{
	// 制御点
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;

	public Bezier(Vector3 v0, Vector3 v1, Vector3 v2)
	{
		// 値の注入
		p0 = v0;
		p1 = v1;
		p2 = v2;
	}

	public Vector3 GetPointAtTime(float t)
	{
		// ベジェ曲線の計算
		float x = (1.0f - t) * (1.0f - t) * p0.x + 2.0f * (1.0f - t) * t * p1.x + t * t * p2.x;
		float y = (1.0f - t) * (1.0f - t) * p0.y + 2.0f * (1.0f - t) * t * p1.y + t * t * p2.y;
		// ｚ軸は平坦な移動しか使わない
		float z = p0.z;
		return new Vector3( x, y, z );
	}
}
