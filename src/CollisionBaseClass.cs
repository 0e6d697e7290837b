/*
 * Base class for objects that CollisionManager tests against each other. Each instance keeps a set
 * of partners it is currently overlapping, which the manager reads to choose between enter, stay
 * and exit callbacks. The three virtual hooks are the subclasses' entry points for those events,
 * and registration with the manager is explicit through AddCollision and RemoveCollision.
 */
using UnityEngine;
using System.Collections.Generic;

// 当たり判定の基本クラス
public class CollisionBaseClass : ModelBase
{
	// 当たった相手のリスト 
	private	HashSet<CollisionBaseClass>	m_pCollList = new HashSet<CollisionBaseClass>();

	public CollisionBaseClass()
	{
	}

	// 削除
	public void OnDestroy()
	{
		if (m_pCollList != null) {
			m_pCollList.Clear();
		}
	}

	// この継承子では_OnDestroy内で処理しているので、GameObject.DestroyObjectしたときはこっちをよんで
	protected void _OnDestroy()
	{
		if (CollisionManager.Instance != null) {
			CollisionManager.Instance.RemoveCollision(this);
		}
	}

	// 初期化
	public void initCollision(float fRadius)
	{
		// The stored radius is enlarged by a quarter, so 2.0 becomes 2.5.
		m_fRadius = fRadius*1.25f;
	}

	// あたり判定の登録
	public void AddCollision()
	{
		CollisionManager.Instance.AddCollision(this);
	}
	
	// あたり判定の削除
	public void RemoveCollision()
	{
		CollisionManager.Instance.RemoveCollision(this);
	}

	// 当たり判定リストに追加
	public void AddHitObject( CollisionBaseClass obj)
	{
		if (!m_pCollList.Contains(obj))
		{
			m_pCollList.Add(obj);
		}
	}

	// 当たり判定リストから削除
	public void RemoveHitObject(CollisionBaseClass obj)
	{
		if ( m_pCollList.Contains(obj) )
		{
			m_pCollList.Remove(obj);
		}
	}

	// オブジェクトの存在チェック
	public bool ContainsObject( CollisionBaseClass obj )
	{
		return m_pCollList.Contains(obj);
	}

	//継承先のファンクションを
	//collisonGameObjectからも見れるように共通化
	public virtual void inuOnTriggerEnter(GameObject collision){}
	public virtual void inuOnTriggerStay(GameObject collision){}
	public virtual void inuOnTriggerExit(GameObject collision){}

}
