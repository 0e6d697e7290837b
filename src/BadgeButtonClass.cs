/*
 * Drives a count badge: the sprite on this object and its child "Label" are hidden for zero or
 * less, show the number otherwise (100 or more shows "99+"), and show "!" for 65535.
 */
using UnityEngine;

public class BadgeButtonClass : MonoBehaviour {

	UISprite m_pBaseSprite = null;
    UILabel m_pLabel = null;

    //--------------------------------------------------
    //!@brief	初期化
    //--------------------------------------------------
    public void Initialize(int iNum)
    {
		if(m_pBaseSprite == null) {			m_pBaseSprite = GetComponent<UISprite>();		}
        if(m_pLabel == null) {  m_pLabel = transform.FindChild("Label").GetComponent<UILabel>();   }

		// Reset first, so any value that hits no branch leaves the badge hidden and blank.
		m_pBaseSprite.enabled = false;
		m_pLabel.text=string.Empty;

		// Tested before the count branch, because 65535 is at least 100 and would otherwise show
		// as "99+".
		if(iNum == 65535) {

			m_pBaseSprite.enabled = true;
			m_pLabel.text="!";

		}else if(iNum > 0) {

			m_pBaseSprite.enabled = true;
			m_pLabel.text=iNum.ToString();
			if(iNum >= 100) {				m_pLabel.text = "99+";			}
		}


    }

    // A flag badge shows "!" (65535) when set.
    public void Initialize(bool bFlag)
    {
        Initialize(bFlag ? 65535 : 0);
    }
}
