// Stand-in for the NGUI UI package: UITexture, a widget drawing one texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
