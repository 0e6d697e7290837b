/*
 * Plain holder for hero fields, all kept as strings with no parsing here.
 */
using UnityEngine;

public class ServerHeroData{

	public string pid;
	public string id;
	public string lv;
	public string cost;
	public string cost2;
}
