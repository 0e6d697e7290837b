/*
 * Generic base class in which the first object to run Awake for a given T claims the static
 * Instance; any later copy destroys its whole GameObject. OnDestroy clears Instance only when the
 * destroyed object is the current one, and subclasses that override either method must call the
 * base version.
 */
using UnityEngine;

/// <summary>
/// アタッチを前提としたSingletonクラスです。
/// Singletonクラスでは無いので、Instanceは自身の子オブジェクトのインスタンスになるので注意。
/// シーンをまたいだ生存をさせたい場合は,Awakeまたは別メソッド内でDontDestroyOnLoad(Instance);を呼んでください。
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	/// <summary>
	/// Instance
	/// </summary>
	[HideInInspector]
    public static T Instance;

    protected virtual void Awake()
    {
		if (Singleton<T>.Instance == null)
		{
            Singleton<T>.Instance = this as T;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected virtual void OnDestroy()
	{
        if (Singleton<T>.Instance == this as T)
        {
            Singleton<T>.Instance = null;
        }
	}
}
