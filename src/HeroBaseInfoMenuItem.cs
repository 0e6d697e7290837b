/*
 * Wraps one UI row whose child "Num" label shows a value: a menu sets the text from a string or an
 * integer and can show or hide the whole row.
 */
using UnityEngine;

public class HeroBaseInfoMenuItem : MonoBehaviour
{
    private UILabel m_pLabel;
    private GameObject m_pGameObject;

	public HeroBaseInfoMenuItem()
	{
		
	}
	void Awake()
	{
        // The label is cached here, so SetValue must not be called before Awake has run.
        m_pLabel = (UILabel)transform.FindChild("Num").GetComponent("UILabel");
        m_pGameObject = gameObject;
	}

    public void SetValue(string text)
    {
        m_pLabel.text = text;
    }

    public void SetValue(int iNum)
    {
        m_pLabel.text = iNum.ToString();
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
