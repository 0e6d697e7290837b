/// <summary>
/// Holds the animation table for one character type, built from one text row. Column 0 is matched
/// against CharacterType names, and columns 1 to 18 are read as six triples of asset name, event
/// frame and end frame. Each asset name is mapped to an AnimationType slot by a fixed string table.
/// Several attack or wait names share one slot, so a later triple overwrites an earlier one, and
/// unlisted names fall into the NONE slot. The frame getters take an asset name and map it through
/// the same table. GetAnimeName takes the slot directly. Initialize must run before any getter
/// because it allocates the three arrays.
/// </summary>
public class CharaAnimeInfo
{
	// キャラタイプ
	CharacterType 	m_eType;

	// アニメーションイベントフレーム
	int[]			m_iEvtFrame;

	// アニメーション終了フレーム
	int[]			m_iEndFrame;

    // アニメーションID＝アセット名
    string[]		m_strAnimeName;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <returns>void</returns>
	public CharaAnimeInfo()
	{

	}

	/// <summary>
	/// キャラ情報初期化
	/// </summary>
	/// <param name="itemData">アニメーション情報の行データ</param>
	/// <returns>void</returns>
	public void Initialize( string[] itemData )
	{
        m_iEndFrame     = new int[(int)AnimationType.MAX];
        m_iEvtFrame     = new int[ (int)AnimationType.MAX];
        m_strAnimeName   = new string[(int)AnimationType.MAX];

		//キャラクターID
		m_eType = _SetCharaType( itemData[0] );

		//アセット名
		m_strAnimeName[ _SetAnimType( itemData[1] ) ] = itemData[1];
		m_iEvtFrame[ _SetAnimType( itemData[1] ) ] = int.Parse( itemData[2] );
		m_iEndFrame[ _SetAnimType( itemData[1] ) ] = int.Parse( itemData[3] );

		m_strAnimeName[ _SetAnimType( itemData[4] ) ] = itemData[4];
		m_iEvtFrame[ _SetAnimType( itemData[4] ) ] = int.Parse( itemData[5] );
		m_iEndFrame[ _SetAnimType( itemData[4] ) ] = int.Parse( itemData[6] );

		m_strAnimeName[ _SetAnimType( itemData[7] ) ] = itemData[7];
		m_iEvtFrame[ _SetAnimType( itemData[7] ) ] = int.Parse( itemData[8] );
		m_iEndFrame[ _SetAnimType( itemData[7] ) ] = int.Parse( itemData[9] );

		m_strAnimeName[ _SetAnimType( itemData[10] ) ] = itemData[10];
		m_iEvtFrame[ _SetAnimType( itemData[10] ) ] = int.Parse( itemData[11] );
		m_iEndFrame[ _SetAnimType( itemData[10] ) ] = int.Parse( itemData[12] );

		m_strAnimeName[ _SetAnimType( itemData[13] ) ] = itemData[13];
		m_iEvtFrame[ _SetAnimType( itemData[13] ) ] = int.Parse( itemData[14] );
		m_iEndFrame[ _SetAnimType( itemData[13] ) ] = int.Parse( itemData[15] );

		m_strAnimeName[ _SetAnimType( itemData[16] ) ] = itemData[16];
		m_iEvtFrame[ _SetAnimType( itemData[16] ) ] = int.Parse( itemData[17] );
		m_iEndFrame[ _SetAnimType( itemData[16] ) ] = int.Parse( itemData[18] );
	}

	/// <summary>
	/// キャラタイプを取得する
	/// </summary>
	/// <returns>CharacterType キャラの種類</returns>
	private CharacterType _SetCharaType( string data )	
	{
		int		i;
		int		iMax;
		CharacterType eType = CharacterType.CHR_NONE;
		// Tries every value below Max by its name; an enum name at or beyond Max is never
		// matched.
		for( iMax = (int)CharacterType.Max, i = 0; i < iMax; i++ )
		{
			eType = (CharacterType)i;
			if( eType.ToString() == data )
			{
				return eType;
			}
		}
		return CharacterType.CHR_NONE;
	}

	public int _SetAnimType( string data )
	{
		AnimationType animeType = AnimationType.NONE;

		if( data == "chr_dmg_00" )			animeType = AnimationType.DAMAGE;
		else if( data == "chr_atk_magic_00" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_melee_00" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_melee_02" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_melee_03" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_boss_00" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_boss_01" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_boss_02" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_boss_03" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_atk_boss_04" )	animeType = AnimationType.ATTACK;
		else if( data == "chr_wait_01" )		animeType = AnimationType.WAIT;
		else if( data == "chr_wait_04" )		animeType = AnimationType.WAIT;
		else if( data == "chr_wait_00" )		animeType = AnimationType.WAIT;
		else if( data == "chr_wait_06" )		animeType = AnimationType.WAIT;
		else if( data == "chr_move_01" )		animeType = AnimationType.WALK;
		else if( data == "chr_stun_00" )		animeType = AnimationType.STUN;
		else if( data == "chr_stun_01" )		animeType = AnimationType.STUN_RECOVER;

		return (int)animeType;
	}

	/// <summary>
	/// キャラの種類を取得する
	/// </summary>
	/// <returns>CharacterType キャラの種類</returns>
	public CharacterType GetCharaType()
	{
		return m_eType;
	}

	public int GetAnimeEvtFrame( string name )
	{
		return m_iEvtFrame[ _SetAnimType(name) ];
	}

	public int GetAnimeEndFrame( string name )
	{
		return m_iEndFrame[ _SetAnimType(name) ];
	}

	public string GetAnimeName( AnimationType eAnimeType )
	{
		return m_strAnimeName[ (int)eAnimeType ];
	}
}
