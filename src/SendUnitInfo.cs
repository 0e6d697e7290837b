/*
 * Plain data holder for one unit entry: type, count, level and rental flag.
 */
using UnityEngine;
using LitJson;

public class SendUnitInfo
{
    public int type;
    public int num;
    public int level;			//ユニットのレベル
    public bool rental;	
}
