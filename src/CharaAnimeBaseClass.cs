/*
 * Counts animation frames for one character and reports when the event frame and end frame are
 * reached. Those limits come from CharacterManager's animation info for the type and clip name.
 * The caller advances the count with _Update and polls IsEvtFrame and IsEndFrame.
 */
using UnityEngine;

/// <summary>
/// キャラアニメの基本クラス
/// </summary>
public class CharaAnimeBaseClass : MonoBehaviour
{
	private CharaBaseClass			m_pCharaBaseClass;
	private CharacterManager		m_pCharacterManager;
	private CharaAnimeInfo			m_pCharaAnimeInfo;

	private int						m_iCharaAnimeNowFrame;
	private int						m_iCharaAnimeEvtFrame;
	private int						m_iCharaAnimeEndFrame;

	// 初期化
	private void Awake() 
	{
		// コンポーネント取得
		m_pCharaBaseClass		= this.transform.GetComponent<CharaBaseClass>();
		m_pCharacterManager		= CharacterManager.Instance;
	}

	// 初期化処理
	public void Initialize( CharacterType eType )
	{
		// With the end frame at 0, IsEndFrame and IsInitFrame stay true until the two-argument
		// InitFrame sets real limits.
		m_iCharaAnimeNowFrame   = 0;
		m_iCharaAnimeEvtFrame   = 0;
		m_iCharaAnimeEndFrame   = 0;
		m_pCharaAnimeInfo		= m_pCharacterManager.GetCharaAnimInfo( eType );
	}

	// 初期化処理
	public void InitFrame( CharacterType eType, string sName )
	{
		m_pCharaAnimeInfo		= m_pCharacterManager.GetCharaAnimInfo( eType );
		m_iCharaAnimeNowFrame	= 0;
		// Both limits are halved with integer division. For example, 12 and 31 become 6 and 15.
		m_iCharaAnimeEvtFrame	= m_pCharaAnimeInfo.GetAnimeEvtFrame( sName ) / 2;
		m_iCharaAnimeEndFrame	= m_pCharaAnimeInfo.GetAnimeEndFrame( sName ) / 2;
	}

	// フレームの初期化
	public void InitFrame()
	{
		m_iCharaAnimeNowFrame = 0;
	}

	// エンドフレームを有効にする
	public void SetEndFrame()
	{
		m_iCharaAnimeNowFrame = m_iCharaAnimeEndFrame;
	}

	// 更新
	public void _Update()
	{
		m_iCharaAnimeNowFrame ++;
	}

	// イベントフレームかどうか判定
	public bool IsEvtFrame()
	{
		// This matches only the exact tick, so jumping ahead with SetEndFrame skips the event.
		if( m_iCharaAnimeEvtFrame == m_iCharaAnimeNowFrame )
		{
			return true;
		}
		return false;
	}

	// エンドフレームか判定
	public bool IsEndFrame()
	{
		if( m_iCharaAnimeEndFrame <= m_iCharaAnimeNowFrame )
		{
			return true;
		}
		return false;
	}

	// イニットか判定
	public bool IsInitFrame()
	{
		// True before the first tick and again once the end frame is reached.
		if( m_iCharaAnimeNowFrame <= 0 )
		{
			return true;
		}
		if( IsEndFrame() )
		{
			// エンド
			return true;
		}
		return false;
	}

	// 共通攻撃イベント
	public void SetAttackEvent()
	{
		m_pCharaBaseClass.inuOnAtkAction();
	}

	// アニメ終了フレーム取得
	public int GetEndFrame()
	{
		return m_iCharaAnimeEndFrame;
	}
}
