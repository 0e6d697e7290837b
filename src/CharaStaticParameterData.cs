//---------------------------------------------------------------------------
// @class CharaStaticParameterData
// @brief キャラの固定パラメータ
//---------------------------------------------------------------------------
public static class CharaStaticParameterData
{
	// AIパラメータの優先度 (S が最優先、配列の添字)
	public enum CHARA_GRADE
	{
		S,
		A,
		B,
		C,
		D,
	}
}
