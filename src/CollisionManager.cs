/*
 * A scene-persistent singleton that holds every registered collider and, on each Process call,
 * tests all pairs as circles in the XY plane. Pairs are skipped when their group masks share a
 * bit, when either side is dead, or when either radius is not positive. For each remaining pair,
 * both sides receive enter, stay or exit callbacks. Contact state lives in the hit set of the
 * lower-index object of the pair.
 */
using System.Collections.Generic;
using UnityEngine;

// 当たり判定管理クラス
public class CollisionManager : MonoBehaviour
{
	// 参照
	static protected CollisionManager instance;

	/// <summary>
	/// Looks up the scene instance lazily. If none exists, it logs an error and returns null.
	/// </summary>
	public static CollisionManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (CollisionManager)FindObjectOfType(typeof(CollisionManager));
				if (instance == null)
				{
					DebugLog.LogError("CollisionManager Instance Error");
				}
			}

			return instance;
		}
	}

	private List<CollisionBaseClass> m_pCollisionItemList = new List<CollisionBaseClass>(500);

	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("CollisionManager");

		// The count includes this object, so more than one tagged object marks this one as a
		// duplicate, and it removes itself.
		if ( objs.Length> 1 )
		{
			DestroyObject( this.gameObject );
		}
		else
		{
			DontDestroyOnLoad( this.gameObject );
		}
	}

	// 当たり判定の登録
	public void AddCollision( CollisionBaseClass pBaseClass )
	{
		m_pCollisionItemList.Add(pBaseClass);
	}

	public void RemoveCollision( CollisionBaseClass pBaseClass )
	{
		m_pCollisionItemList.Remove( pBaseClass );
	}

	// 削除
	public void RemoveCollision( )
	{
		m_pCollisionItemList.Clear();
	}

	// 当たり判定
	public void Process()
	{
		int i, a;
		// The count is read once, so the loop bounds assume the list keeps its length while
		// callbacks run.
		int iCnt = m_pCollisionItemList.Count;
		if (iCnt <= 1)
		{
			// 判定が一つ以下なので何もしない
			return;
		}

		CollisionBaseClass pBaseClass, pCheckBaseClass;
		Vector3 vec, vc;
		float dx, dy, r, cr;
		int gs, gc;
		int s;
		for (i = 0; i < iCnt; ++i)
		{
			// チェックする弾の情報を取得
			pCheckBaseClass = m_pCollisionItemList[i];
			if (pCheckBaseClass != null) {
				// 自身の位置を取得
				vec = pCheckBaseClass.transform.localPosition;

				// 当たり半径
				r = pCheckBaseClass.GetRadius();

				// 味方チーム
				gs = pCheckBaseClass.GetGroupMask();

				// 既に死んでいるユニットは処理しない
				if (pCheckBaseClass.IsDead() == true) {
					continue;
				}

				// 当たり判定の適用がある
				if (r > 0.0f) {
					// Starting at i+1 tests each unordered pair once. With three items, the pairs
					// are (0,1), (0,2) and (1,2).
					for (a = i + 1; a < iCnt; ++a) {
						// 当たれ判定のリストを取得
						pBaseClass = m_pCollisionItemList[a];
						if (pBaseClass == null) {
							continue;
						}

						gc = pBaseClass.GetGroupMask();
						// Masks sharing any bit, such as 1 and 3, count as allies. A mask of 0 is
						// never allied with anything.
						s = gs & gc;
						if (s != 0) {
							// 同じチームなので判定しない
							continue;
						}

						// 既に死んでいるユニットは処理しない
						if (pBaseClass.IsDead() == true) {
							continue;
						}

						// 位置を取得する
						vc = pBaseClass.transform.localPosition;

						// 半径の値を取得
						cr = pBaseClass.GetRadius();
						if (cr <= 0.0f) {
							continue;
						}

						// 基準点から対象への距離を算出
						dx = Mathf.Abs(vec.x - vc.x);
						dy = Mathf.Abs(vec.y - vc.y);


						// Squared distance is compared with the squared sum of the radii, so no
						// square root is needed. For example, dx=3 and dy=4 give 25, which is less
						// than (2+3.5)²=30.25, so it is a hit. Exactly touching circles do not
						// count.
						if ((dx * dx) + (dy * dy) < ((r + cr) * (r + cr)))
						{

							// Only the lower-index object records the partner, so enter fires on
							// the first overlapping call and stay fires on later ones.
							if (pCheckBaseClass.ContainsObject(pBaseClass) == false) {

								// 当たり判定を行う
								pCheckBaseClass.inuOnTriggerEnter(pBaseClass.gameObject);
								pBaseClass.inuOnTriggerEnter(pCheckBaseClass.gameObject);
								pCheckBaseClass.AddHitObject(pBaseClass);
							}
							else {
				
									// 当たり判定を行う
									pCheckBaseClass.inuOnTriggerStay(pBaseClass.gameObject);
									pBaseClass.inuOnTriggerStay(pCheckBaseClass.gameObject);
								
							}
						}
						else
						{
							// 距離が離れているのでコールバックをOFFしておく
							if (pCheckBaseClass.ContainsObject(pBaseClass) == true) {
								pCheckBaseClass.inuOnTriggerExit(pBaseClass.gameObject);
								pBaseClass.inuOnTriggerExit(pCheckBaseClass.gameObject);
								pCheckBaseClass.RemoveHitObject(pBaseClass);
							}
						}
					}
				}
			}
		}	// 当たり判定
	}
}
