/*
 * Shows a text message box that hides itself after 60 frames: Awake caches the child label,
 * InitMessage activates the object and sets the text, and Update counts the timer down before
 * deactivating it.
 */
using UnityEngine;

public class MessageBoxManager : MonoBehaviour {
	
	private UILabel	m_pLabel;
	private int m_iDispTimer;

	void Awake(){
		m_pLabel = (UILabel)transform.FindChild( "Label" ).GetComponent( "UILabel" ); 
	}
	
	public void Initialize(){

		m_iDispTimer = 0;
		gameObject.SetActive( false );
	}

	public void InitMessage( string text ){

		gameObject.SetActive( true );

		m_pLabel.text = text;
		m_iDispTimer = 60;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//表示時間
		if( 0 >= --m_iDispTimer ){
			m_iDispTimer = 0;
			gameObject.SetActive( false );
		}
	}
}
