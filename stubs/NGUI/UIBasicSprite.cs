// Stand-in for the NGUI UI package: UIBasicSprite, the common base of sprites and textures.
public abstract class UIBasicSprite : UIWidget
{
}
