// Stand-in for the NGUI UI package: UISlider, a progress bar the player can drag.
public class UISlider : UIProgressBar
{
}
