/*
 * Nests result enums; Number puts failure at -1, win at 0.
 */
using UnityEngine;

public class ResultConstant{

	public enum Number{
		eResultFail = -1,
		eResultWin,

		eMax,
	};

	public enum eTexType{
		eGold,
		eMana,

		eMax,
	}
}
