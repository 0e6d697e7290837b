//---------------------------------------------------------------------------
// @class FacilityStaticParameterData
// @brief 施設の固定パラメータ
//---------------------------------------------------------------------------
public static class FacilityStaticParameterData
{
	// ブロックの階層 (マップのY座標、0 が地下)
	public enum FACILITY_BLOCK_MAX
	{
		BASEMENT,		// 地下
		FIRST_FLOOR,	// 1階
		SECOND_FLOOR,	// 2階
		THIRD_FLOOR,	// 3階
		FOURTH_FLOOR,	// 4階
		FIFTH_FLOOR,	// 5階
		SIXTH_FLOOR,	// 6階
		SEVENTH_FLOOR,	// 7階
		EIGHTH_FLOOR,	// 8階
		NINTH_FLOOR,	// 9階
	}
}
