/*
 * Shows an offence or a defence icon under an "offset" child. Initalize finds the objects and
 * hides them. SetIcon loads the matching texture from Resources onto the icon's material. DispOn,
 * DispOff and SetPosition show, hide and place the icon.
 */
using UnityEngine;

public class TypeIconClass : MonoBehaviour {

	private GameObject		m_pOffsetObj;
	private GameObject		m_pTypeIconObj;
	private IconType		m_eIconType;

	public void Initalize(){

		m_pOffsetObj = transform.FindChild( "offset" ).gameObject;
		m_pTypeIconObj = transform.FindChild( "offset/Icon" ).gameObject;
		m_eIconType = IconType.Offence;
		
		DispOff();
	}

	public void SetIcon( IconType eType ){

		Texture	image = null;
		string	file = string.Empty;
		
		m_eIconType = eType;

		switch( m_eIconType ){
		case IconType.Offence: file = "icon_0160"; break;
		case IconType.Defence: file = "icon_0161"; break;
		}

		image = (Texture)Resources.Load( "design/UI/3D/" + file, typeof( Texture ) );
		m_pTypeIconObj.renderer.material.mainTexture = image;
	}
	
	public void DispOn(){
		m_pOffsetObj.SetActive( true );
		m_pTypeIconObj.SetActive( true );
	}
	
	public void DispOff(){
		m_pOffsetObj.SetActive( false );
		m_pTypeIconObj.SetActive( false );
	}

	
	public void SetPosition( Vector3 vPos ){

		// Moves the root to its parent's origin so that vPos alone places the icon.
		transform.localPosition = new Vector3 ();
		m_pOffsetObj.transform.localPosition = vPos;
	}
}
