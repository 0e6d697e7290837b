/// <summary>
/// 実績を一行並べたオブジェクト用データ先クラス
/// </summary>
using System.Collections.Generic;	// list利用時に利用
using UnityEngine;

public class RecordSammaryItem{

	// 実績
	List<Achieve> m_pAchieveList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RecordSammaryItem(){
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(string[] data){
		// 文字列を元に作成
		this.m_pAchieveList = new List<Achieve> ();
		// The last field of each row is skipped, so rows are expected to end with a trailing
		// comma. Empty fields are ignored.
		for (int i = 0; i < data.Length - 1; i++) {
			if( data[i] != string.Empty ) this.m_pAchieveList.Add (_GetID (data [i]));
		}
	}

	/// <summary>
	/// IDを文字列から変換
	/// </summary>
	Achieve _GetID(string data){
		// The name is matched against the enum names. An unknown name returns Achieve.Max, and
		// that value is kept in the list.
		for (int i = 0; i < (int)Achieve.Max; i++) {
			if (data == ((Achieve)i).ToString ()) {
				return (Achieve)i;
			}
		}
		return Achieve.Max;
	}

	/// <summary>
	/// 内容数の取得
	/// </summary>
	public int GetItemCount(){
		return this.m_pAchieveList.Count;
	}

	/// <summary>
	/// 内容
	/// </summary>
	public Achieve GetItem(int index){
		// This throws if index is outside 0 to GetItemCount() - 1.
		return this.m_pAchieveList [ index ];
	}
}
