using UnityEngine;

/// <summary>
/// The BattleTime monument effect, created by MonumentManager.GetMonumentBaseClass. The hooks here
/// do nothing yet.
/// </summary>
public class BattleTimeClass : MonumentBaseClass
{
	//=-------------
	//コンストラクタ&デストラクタ
	//=-------------
	public BattleTimeClass(){}

	//=-------------
	//初期化関数
	//=-------------
	public override void Initialize()
	{

	}

	public override void Prossece()
	{

	}

	//================================
	//Unity用
	//================================
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
