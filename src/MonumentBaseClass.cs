using UnityEngine;

/// <summary>
/// Base for monument effects. Callers use Initialize once and then Prossece each frame, and stop
/// once IsEndTime is true.
/// </summary>
public class MonumentBaseClass : MonoBehaviour
{
	private bool m_bEndTime;				//効果時間
	
	//=-------------
	//初期化関数
	//=-------------
	public virtual void Initialize()
	{

	}

	//=-------------
	//毎フレームの関数
	//=-------------
	public virtual void Prossece()
	{

	}

	//=-------------
	//取得
	//=-------------
	public void SetEndTime( bool bFlag )	{ this.m_bEndTime = bFlag; }
	public bool IsEndTime()					{ return m_bEndTime; }

	//=-------------
	//Unityの初期化
	//=-------------
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
