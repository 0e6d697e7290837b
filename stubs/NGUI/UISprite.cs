// Stand-in for the NGUI UI package: UISprite, a widget drawing one sprite of an atlas.
public class UISprite : UIBasicSprite
{
	public string spriteName;

	// There are no atlases here: the sprite's data is its name and the widget's current size.
	public UISpriteData GetAtlasSprite()
	{
		UISpriteData data = new UISpriteData();
		data.name = spriteName;
		data.width = width;
		data.height = height;
		return data;
	}
}
