/// <summary>
/// One cost that a shop purchase still has to pay: the resource kind and the amount.
/// </summary>
public class UseAssetCostItem
{
	public	AssetCostKind	CostKind;		// 消費する資源の種類
	public	int				CostNum;		// 消費する数

	public UseAssetCostItem( AssetCostKind eCostKind, int iCostNum )
	{
		CostKind	= eCostKind;
		CostNum		= iCostNum;
	}
}
