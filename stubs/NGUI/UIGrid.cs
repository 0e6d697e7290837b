// Stand-in for the NGUI UI package: UIGrid, which lays its children out in a grid.
public class UIGrid : UIWidgetContainer
{
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool repositionNow;
}
