/*
 * Wraps a UI row that has a "Label" value, a "Title" and an optional "Text" label. It offers
 * setters that turn integers, floats or strings into label text and a way to show or hide the row.
 */
using UnityEngine;

public class HeroInfoMenuItem : MonoBehaviour
{
    private UILabel m_pTitle;
    private UILabel m_pLabel;
    private UILabel m_pUpgread;
    private UILabel m_pText;
    private GameObject m_pGameObject;

	public HeroInfoMenuItem()
	{
		
	}
	void Awake()
	{
        m_pGameObject = gameObject;
        m_pLabel = (UILabel)transform.FindChild("Label").GetComponent("UILabel");
        m_pTitle = (UILabel)transform.FindChild("Title").GetComponent("UILabel");
        // When the row has no Text child, m_pText stays null, so SetTextValue should be used only
        // on rows that have one.
        if (transform.FindChild("Text"))
        {
            m_pText = (UILabel)transform.FindChild("Text").GetComponent("UILabel");
        }
	}
    

    public void SetLabelValue( int iNum )
    {
        m_pLabel.text = iNum.ToString();
    }

    public void SetLabelValue(float fNum)
    {
        // The float uses default ToString formatting, so 2.5 shows as "2.5" and 3.0 as "3".
        m_pLabel.text = fNum.ToString();
    }

    public void SetLabelValue(string text)
    {
        m_pLabel.text = text;
    }

    public void SetTitle( string text )
    {
        m_pTitle.text = text;
    }

    public void SetTextValue(int iNum)
    {
        m_pText.text = iNum.ToString();
    }

    public void SetTextValue(string text)
    {
        m_pText.text = text;
    }

    public void SetActive( bool bFlag )
    {
        m_pGameObject.SetActive(bFlag);
    }
	
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
