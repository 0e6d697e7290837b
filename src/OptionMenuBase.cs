/*
 * Base class for the option window's content panels; OptionMenuManager calls the virtual _Init,
 * _Update and _Close hooks, shows GetTitle, and reads the operation flag that blocks its input,
 * the title-visibility flag and the game-reset flag.
 */
using UnityEngine;

public class OptionMenuBase : MonoBehaviour {

	protected string m_sTitle;
	protected bool m_bOperation;
	protected bool m_bGameReset;
	protected bool m_bTitleActive = true;

    // 初期化
	public virtual void _Init( MapEditorProc pMapEditor ){}

    // 終了
	public virtual void _Close(){}

	public virtual void _Update(){}

	public virtual string GetTitle(){ return string.Empty; }

	public void SetOperation( bool bFlag ){ m_bOperation = bFlag; }
	public bool IsOperation(){ return m_bOperation; }
	public bool SetTitleActive(){ return m_bTitleActive; }
	public bool IsGameReset(){ return m_bGameReset; }

}
