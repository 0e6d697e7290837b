/*
 * Holds the title, body and upgrade labels of one info row. Awake finds them by child name, and
 * each label has a getter and a setter for its text.
 */
using UnityEngine;

public class LaboInfomationItem : MonoBehaviour 
{
	private UILabel		m_pTitleLabel;
	private UILabel		m_pLabel;
	private UILabel		m_pUpgradeLabel;

	// Use this for initialization
	void Awake () 
	{
		m_pTitleLabel	= transform.FindChild("Title").GetComponent<UILabel>();
		m_pLabel		= transform.FindChild("Label").GetComponent<UILabel>();
		m_pUpgradeLabel	= transform.FindChild("UpgradeLabel").GetComponent<UILabel>();
	}

	public string GetTitle()
	{
		return m_pTitleLabel.text;
	}

	public void SetTitle( string text )
	{
		m_pTitleLabel.text = text;
	}

	public string GetLabel()
	{
		return m_pLabel.text;
	}

	public void SetLabel( string text )
	{
		m_pLabel.text = text;
	}

	public string GetUpgradeLabel()
	{
		return m_pUpgradeLabel.text;
	}

	public void SetUpgradeLabel( string text )
	{
		// A non-empty value gets a "+ " prefix, so "3" shows as "+ 3". An empty string clears the
		// label with no prefix.
		if( text != string.Empty )
		{
			m_pUpgradeLabel.text = ( "+ " + text );
		}
		else
		{
			m_pUpgradeLabel.text = text;
		}
	}
}
