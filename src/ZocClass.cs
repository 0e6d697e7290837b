/*
 * A MonoBehaviour that only stores and returns the block position of a one-block zone.
 */
using UnityEngine;
using LitJson;

// ブロック１つの大きさのゾーン
public class ZocClass : MonoBehaviour {
	FacilityBlockPos		m_sBlockPos;
	
	// ブロックの位置を取得
	public FacilityBlockPos	GetBlockPos()
	{
		return m_sBlockPos;
	}
	
	// ブロックの位置を設定
	public void				SetBlockPos(FacilityBlockPos pos)
	{
		m_sBlockPos = pos;
	}
}
