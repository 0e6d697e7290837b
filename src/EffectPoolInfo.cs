/*
 * Pairs an effect type with the effect instance that plays it, as a record for pooling.
 */
using UnityEngine;

public class EffectPoolInfo
{
	// エフェクトの種類
	EffectType m_eEffType;

	// エフェクトクラス
	EffectBaseClass m_pEffBaseClass;

	/// <summary>
	/// This constructor leaves the instance null and the type at its default until Initialize is
	/// called.
	/// </summary>
	public EffectPoolInfo()
	{
	}

	public EffectPoolInfo(EffectType effType, EffectBaseClass pEffBaseClass)
	{
		// 初期化処理
		Initialize(effType, pEffBaseClass);
	}

	// 初期化
	public void Initialize(EffectType effType, EffectBaseClass pEffBaseClass)
	{
		// エフェクトタイプの記憶
		m_eEffType = effType;

		// エフェクトの情報を保存
		m_pEffBaseClass = pEffBaseClass;
	}

	// エフェクトタイプの取得
	public EffectType GetEffectType()
	{
		return (m_eEffType);
	}

	// エフェクトクラスの取得
	public EffectBaseClass GetEffectClass()
	{
		return (m_pEffBaseClass);
	}
}
