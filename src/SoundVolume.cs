using UnityEngine;

/// <summary>
/// サウンドボリューム情報
/// </summary>
[System.Serializable]
public class SoundVolume {
	/// <summary>
	/// Mute does not change the stored levels, so unmuting restores them.
	/// </summary>
	public bool	Mute	= false;			// ミュート判定
	public float BGM	= 1.0f;				// BGMボリューム調整値
	public float Voice	= 1.0f;				// ボイスボリューム調整値
	public float SE		= 1.0f;				// SEボリューム調整値

    /// <summary>
    /// 初期化
    /// </summary>
	public void Init(){
		BGM		= 1.0f;
		Voice	= 1.0f;
		SE		= 1.0f;
		Mute	= false;
	}
}
