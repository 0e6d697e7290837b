/*
 * Animates a loading label through ".", ".." and "...", moving one step every 30 Update calls and
 * starting over after the third. Initailize restarts the cycle from the first step.
 */
using UnityEngine;

public class LoadingItemManager : MonoBehaviour 
{
    private UILabel m_pCommaLabel;

    //コマ数
    private int m_iTimer;
    private int m_iIndex;


	// Use this for initialization
	void Awake () 
	{
        m_pCommaLabel = this.transform.FindChild("Comma").GetComponent<UILabel>();
        m_pCommaLabel.text = string.Empty;
        m_iTimer = 0;
        // Starting at -1 makes the first step show "."; the label stays empty for the first 30
        // frames.
        m_iIndex = -1;
	}
    public void Initailize()
    {
        m_iTimer = 0;
        m_iIndex = -1;
    }

	
	void Update () 
	{
        // １秒おきに
        if (++m_iTimer >= 30)
        {
            // 3コマ
            if (++m_iIndex >= 3)
            {
                // Going back to 0 after index 2 keeps the switch within its three cases.
                m_iIndex = 0;
            }

            switch (m_iIndex)
            {
                case 0:
                m_pCommaLabel.text = ".";
                break;
                case 1:
                m_pCommaLabel.text = "..";
                break;
                case 2:
                m_pCommaLabel.text = "...";
                break;


            }

            m_iTimer = 0;

        }
	}
}
