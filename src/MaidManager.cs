/*
 * Drives a tutorial character portrait: Play restarts its UITweener and marks it playing until
 * onFinished clears the flag, and ChangeColor swaps its UITexture for an image loaded from
 * Resources by colour.
 */
using UnityEngine;

public class MaidManager : MonoBehaviour {

	private UITweener m_pTweener;

	private bool m_bPlay;

    private MaidColor m_eColor;

	void Awake()
	{
		m_pTweener = transform.GetComponent<UITweener>();
	}
	public bool IsPlaying()
	{
		return m_bPlay;
	}
	public void Play( bool bForward )
	{
		m_pTweener.Play( bForward );
		// ResetToBeginning runs after Play so each call starts the tween from its first frame,
		// whichever direction bForward picks.
		m_pTweener.ResetToBeginning();

		m_bPlay = true;
	}

	public void SetDuration( float fEndTime )
	{
		m_pTweener.duration = fEndTime;
	}

	public void onFinished()
	{
		m_bPlay = false;
	}

    public void ChangeColor( MaidColor eColor )
    {
        // Any MaidColor without a case keeps this default and shows the same image as Yellow.
        string fileName = "tutorial_01";

        m_eColor = eColor;
        switch( m_eColor )
        {
            case MaidColor.Yellow:
                fileName = "tutorial_01";
                break;
            case MaidColor.Red:
                fileName = "single_sp_0013";
                break;
            case MaidColor.Blue:
                fileName = "single_sp_0014";
                break;
            case MaidColor.Green:
                fileName = "single_sp_0015";
                break;
            case MaidColor.Purple:
                fileName = "single_sp_0016";
                break;
        }

        UITexture maidTex = this.GetComponent<UITexture>();
        maidTex.mainTexture = (Texture)Resources.Load( "Design/UI/Tutorial/chara/" + fileName );
    }
}
