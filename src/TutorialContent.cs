using UnityEngine;
using System;

/// <summary>
/// One row of a tutorial CSV: column 0 is the action, column 1 is both an enum parameter and a raw
/// string, and column 2 is the step saved to the server.
/// </summary>
public class TutorialContent
{
	// アクション
	TutorialAction m_eAction;

	// アクション拡張
	TutorialParam m_eParamE;

	// アクション拡張
	string m_strParam;

    // 保存するステップ
    int m_iSaveStep;

	// コンストラクタ
	public TutorialContent()
	{
	}

	// 初期化
	public void Initialize( string[] pItemString )
	{
		// アクション
		this.m_eAction = _GetAction( (string)pItemString[ 0 ] );

		// アクション拡張
        m_eParamE = _GetParam( (string)pItemString[1] );

        // アクション拡張
        m_strParam = (string)pItemString[1].Clone();

		// 保存するステップ
		m_iSaveStep = int.Parse( (string)pItemString[2] );
	}

	/// <summary>
	/// アクション取得
	/// </summary>
	/// <returns>アクション</returns>
	TutorialAction _GetAction( string text )
	{
		// Names that don't match the enum become None instead of throwing, so typos in the table
		// silently do nothing.
		try{
			return (TutorialAction)Enum.Parse( typeof( TutorialAction ), text );
		}catch{
			return TutorialAction.None;
		}
	}

    /// <summary>
    /// アクション取得
    /// </summary>
    /// <returns>アクション</returns>
    TutorialParam _GetParam( string text )
    {
        try
        {
            return (TutorialParam)Enum.Parse( typeof( TutorialParam ), text );
        }
        catch
        {
            return TutorialParam.None;
        }
    }

	/// <summary>
	/// アクション取得
	/// </summary>
	/// <returns>アクション</returns>
	public TutorialAction GetAction()
	{
		return m_eAction;
	}

	/// <summary>
	/// アクション拡張取得
	/// </summary>
	/// <returns>アクション拡張</returns>
	public TutorialParam GetParam()
	{
		return m_eParamE;
	}

	/// <summary>
	/// アクション拡張取得
	/// </summary>
	/// <returns>アクション拡張</returns>
	public string GetParamString()
	{
		return m_strParam;
	}

	/// <summary>
	/// 保存するステップの取得
	/// </summary>
	/// <returns>保存するステップ</returns>
	public int GetSaveStep()
	{
		return m_iSaveStep;
	}
}
