/*
 * Records player actions in a battle as a list of frame-stamped entries and looks them up by
 * frame. The manager is a singleton found in the scene, and only one tagged instance survives
 * scene loads. One Initialize overload starts an empty log and keeps copies of the map grid and
 * facility list. The other rebuilds the log from a JSON string and leaves the map and facility
 * data null. AddFrame appends entries in call order. GetBattleLog and GetEndTime depend on that
 * order being ascending by frame.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// ログアイテム
/// </summary>
public struct BattleLogInfo
{
	/// <summary>
	/// AddFrame casts its int arguments to short, so frames and positions are kept only within the
	/// short range.
	/// </summary>
	public short sFrame;
	public short x;
	public short y;
	public int index;
	/// <summary>
	/// Set true only by the three-argument Initialize, which also forces index to 0 and skill to
	/// false.
	/// </summary>
	public bool portal;
	public bool skill;

	// 初期化
	public void Initialize( short sFrame, short x, short y, int index, bool skill = false )
	{
		this.sFrame = sFrame;
		this.x = x;
		this.y = y;
		this.index = index;
		this.portal = false;
		this.skill = skill;
	}

	public void Initialize( short sFrame, short x, short y )
	{
		this.sFrame = sFrame;
		this.x = x;
		this.y = y;
		this.index = 0;
		this.portal = true;
		this.skill = false;
	}

	// フレーム取得
	public short GetFrame()
	{
		return sFrame;
	}

	// 位置X取得
	public short GetX()
	{
		return x;
	}

	// 位置Y取得
	public short GetY()
	{
		return y;
	}

	// 敵番号
	public int GetIndex()
	{
		return index;
	}

	// スキルかどうか
	public bool IsSkill()
	{
		return skill;
	}
}

/// <summary>
/// 操作ログ管理
/// </summary>
public class BattleLogManager : MonoBehaviour
{
	// インスタンスを取得
	public static BattleLogManager Instance
	{
		get {
			// If no BattleLogManager is in the scene, this logs an error and returns null, and the
			// next access searches again.
			if( instance == null )
			{
				instance = ! FindObjectOfType( typeof( BattleLogManager ) ) ? null :
					 ( BattleLogManager )FindObjectOfType( typeof( BattleLogManager ) );
				
				if( instance == null )
				{
					DebugLog.LogError( "BattleLogManager Instance Error" );
				}
			}
			return instance;
		}
	}

	protected static BattleLogManager instance;

	private bool		m_bInitialize;

	private int			m_iSeedValue;
	private int[,]		m_pBattleBlockList;
	private List< FacilitySaveItem >	m_pBattleFacilityList;

	public List< BattleLogInfo >		m_pBattleLogList;

	// 初期化
	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag( "BattleLogManager" );
		// The tagged objects include this one, so more than one means a duplicate, and that
		// duplicate destroys its own GameObject.
		if (objs.Length > 1)
		{
			//既に存在する場合は破棄
			Destroy(this.gameObject);
		}
		else
		{
			//シーンをまたいで保持
			DontDestroyOnLoad(this.gameObject);
		}

		// The list stays null until an Initialize overload runs, so AddFrame and Release need
		// Initialize to have been called first.
		m_pBattleLogList		= null;
	}

	// 初期化チェック
	public bool IsInitialize()
	{
		return m_bInitialize;
	}

	// 初期化
	public void Initialize( int iSeed, int [,] mapData, List< FacilitySaveItem > facilityList )
	{
		m_iSeedValue			= iSeed;
		// The grid copy is separate from the caller's array, and the facility list is a new list
		// holding the same elements.
		m_pBattleBlockList		= ( int [,] )mapData.Clone();
		m_pBattleFacilityList	= new List< FacilitySaveItem >( facilityList );
		m_pBattleLogList		= new List< BattleLogInfo >();
		m_bInitialize			= true;
	}

	// 初期化
	public void Initialize( int iSeed, string btlLog )
	{
		m_iSeedValue			= iSeed;
		m_pBattleBlockList		= null;
		m_pBattleFacilityList	= null;

		m_pBattleLogList        = JsonMapper.ToObject<List<BattleLogInfo>>( btlLog );

		m_bInitialize			= true;
	}

	// 解放
	public void Release()
	{
		m_pBattleLogList.Clear();
		m_pBattleLogList		= null;
		m_bInitialize			= false;
	}

	// 保存
	public void AddFrame( int sFrame, int x, int y, int index, bool skill = false )
	{
		BattleLogInfo battleLogInfo = new BattleLogInfo();
		battleLogInfo.Initialize( ( short )sFrame, ( short )x, ( short )y, index, skill );

		m_pBattleLogList.Add( battleLogInfo );
	}

	// 保存
	public void AddFrame( int sFrame, int x, int y )
	{
		BattleLogInfo battleLogInfo = new BattleLogInfo();
		battleLogInfo.Initialize( ( short )sFrame, ( short )x, ( short )y );

		m_pBattleLogList.Add( battleLogInfo );
	}

	// ログ取得
	public bool GetBattleLog( int sFrame, out BattleLogInfo battleLogInfo )
	{
		// The out value is a default entry whenever false is returned.
		battleLogInfo = new BattleLogInfo();

		if( m_pBattleLogList == null )
		{
			return false;
		}

		// The scan returns the first entry with the given frame and stops once a later frame
		// appears. For example, with frames 3, 5 and 9, asking for 6 passes 3 and 5, breaks at 9
		// and returns false.
		for( int i = 0; i < m_pBattleLogList.Count; i ++ )
		{
			BattleLogInfo info = m_pBattleLogList[ i ];
			if( info.GetFrame() == sFrame )
			{
				battleLogInfo = info;
				return true;
			}
			else if( sFrame < info.GetFrame() )
			{
				// 指定フレームを過ぎたのでFOR脱出
				break;
			}
		}
		return false;
	}

	// シードが存在するか
	public int GetSeedValue()
	{
		return m_iSeedValue;
	}

	// マップデータの取得
	public int[,] GetMapTable()
	{
		return m_pBattleBlockList;
	}

	// 施設データの取得
	public List< FacilitySaveItem > GetFacilityTable()
	{
		return m_pBattleFacilityList;
	}

	// 操作ログ取得
	public string GetBattleLogJsonString()
	{
		return JsonMapper.ToJson( m_pBattleLogList );
	}

	// 操作ログのトータル決着
	public int GetEndTime()
	{
		// Returns the frame of the last entry, for example 9 for frames 3, 5 and 9, or 0 when the
		// log is empty or not set.
		if( m_pBattleLogList == null || m_pBattleLogList.Count == 0 )
		{
			return 0;
		}

		int count = m_pBattleLogList.Count;
		return m_pBattleLogList[ count-1 ].GetFrame();
	}
}
