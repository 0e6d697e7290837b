using UnityEngine;

/// <summary>
/// Disabled in Awake, so Unity never calls its per-frame callbacks; the private methods are
/// animation event targets.
/// </summary>
public class AttackEventControler : MonoBehaviour {

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake () {
		//無効化
		this.enabled = false;
	}

	/// <summary>
	/// エフェクト生成
	/// </summary>
	private void GenerateAtkEffect()
	{

	}

	/// <summary>
	/// 攻撃Invoke
	/// </summary>
	private void AddDamageFunction ()
	{
	}
}
