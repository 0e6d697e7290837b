/*
 * Caches animation clips by name. CreateClipItem first returns an item already in the list.
 * Otherwise it loads the clip from the character anime resource path, instantiates a copy, wraps
 * it with its name and stores it. Lookup is a linear search by exact name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アニメクリップアイテムクラス
/// </summary>
public class AnimeClipItem
{
	private string				m_strClipName;
	private AnimationClip		m_pAnimationClip;

	// コンストラクタ
	public AnimeClipItem( string name, AnimationClip pClipData )
	{
		m_strClipName = name;
		m_pAnimationClip = pClipData;
	}

	// アニメクリップ名を取得
	public string GetClipName()
	{
		return m_strClipName;
	}

	// クリップデータを取得
	public AnimationClip GetClipData()
	{
		return m_pAnimationClip;
	}
}

/// <summary>
/// キャラアニメの管理クラス
/// </summary>
public class CharaAnimeManager : MonoBehaviour
{
	private List< AnimeClipItem >			m_pAnimeClipList;

	// 初期化
	private void Awake() {
		m_pAnimeClipList = new List< AnimeClipItem >();
	}

	// リカバーのエンドフレームを取得
	public int GetStunToRecoverNameEndFrame()
	{
		// A fixed value that does not depend on any loaded clip.
		return 18;
	}

	// クリップ取得
	public AnimeClipItem GetClipItem( string name )
	{
		for( int i = 0; i < m_pAnimeClipList.Count; i++ )
		{
			AnimeClipItem item = m_pAnimeClipList[ i ];
			if( item.GetClipName() == name )
			{
				return item;
			}
		}
		return null;
	}

	// クリップアイテムを作成
	public AnimeClipItem CreateClipItem( string name )
	{
		AnimeClipItem pClipItem = GetClipItem( name );
		if( pClipItem != null )
		{
			return pClipItem;
		}

		AnimationClip pClipData = Instantiate( GlobalVariable.ResourceLoad( "design/character/anime/" + name ) ) as AnimationClip;
		// A failed load caches nothing, so a later call with the same name tries the load again.
		if( pClipData == null )
		{
			return null;
		}

		pClipItem = new AnimeClipItem( name, pClipData );
		m_pAnimeClipList.Add( pClipItem );
		return pClipItem;
	}
}
