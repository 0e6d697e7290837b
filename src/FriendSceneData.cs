/*
 * Holds the friend feature's network data: plain classes that LitJson fills from server JSON, plus
 * result types for three requests. Each result class overrides _LoadFromJsonString to parse the
 * inherited data string into a new instance of its own type and copy the fields, including the
 * inherited result and code, onto itself. Every value arrives as a string; FriendListItem parses
 * the numeric ones and decodes the name.
 */
using System.Collections.Generic;

//**********************************************************
//フレンド一覧　Json受け取り

public class FriendInfo
{
	public string pid;
	/// <summary>
	/// Base64 text, decoded by FriendListItem before display and storage.
	/// </summary>
	public string name;
	public string lv;
	public string heropoint;
	/// <summary>
	/// Hours since last play, split by FriendListItem into days and hours.
	/// </summary>
	public string lastdate;
	public string unitid;
	/// <summary>
	/// Shown as this value plus one.
	/// </summary>
	public string unitrank;
	public string lendnum;
	public string borrownum;
}


//**********************************************************
// 申請リスト/未登録リスト　Json受け取り

public class ApplyDataInfo
{
	public string pid;
	public string name;
	public string lv;
	public string heropoint;
	public string lastdate;
	public string unitid;
	public string unitrank;
}


//*****************************************************
//フレンド一覧取得   通信
public class ResultFriendDownload : ResultBase
{
	public string pid;
	public string now;
	public string max;
	public string request;
	public string during;
	public List<FriendInfo>  frienddata;

	protected override void _LoadFromJsonString( )
	{
		// ToObject builds a separate object, so its fields are copied onto this one; the list
		// reference is shared, not duplicated.
		ResultFriendDownload resp = LitJson.JsonMapper.ToObject<ResultFriendDownload>( data );

		this.result   = resp.result;
		this.code     = resp.code;
		this.pid      = resp.pid;
		this.now      = resp.now;
		this.max      = resp.max;
		this.request  = resp.request;
		this.during   = resp.during;
		this.frienddata = resp.frienddata;
	}
}


//*****************************************************
//申請リスト   通信
public class ResultApplyDownload : ResultBase
{
	public string pid;
	public string now;
	public string max;
	public string request;
	public string during;
	public List<ApplyDataInfo> applydata;

	protected override void _LoadFromJsonString( )
	{
		ResultApplyDownload resp = LitJson.JsonMapper.ToObject<ResultApplyDownload>( data );

		this.result   = resp.result;
		this.code     = resp.code;
		this.pid      = resp.pid;
		this.now      = resp.now;
		this.max      = resp.max;
		this.request  = resp.request;
		this.during   = resp.during;
		this.applydata = resp.applydata;
	}
}


//*****************************************************
//フレンド申請承認・拒否   通信
public class ResultFriendApply : ResultBase
{
	/// <summary>
	/// Filled the same way as the two list results, with the outcome carried in success as a
	/// string.
	/// </summary>
	public string pid;
	public string applypid;
	public string success;

	protected override void _LoadFromJsonString( )
	{
		ResultFriendApply resp = LitJson.JsonMapper.ToObject<ResultFriendApply>( data );

		this.result    = resp.result;
		this.code      = resp.code;
		this.pid       = resp.pid;
		this.applypid  = resp.applypid;
		this.success   = resp.success;
	}
}
