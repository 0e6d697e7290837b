/*
 * Persistent singleton component for trophy info requests and for checking and awarding trophies
 * by int index; Awake removes any component that is not Instance and keeps the survivor's
 * GameObject across scene loads.
 */
using UnityEngine;

public class SonyNpTrophyManager : SingletonMonoBehaviourBase<SonyNpTrophyManager>
{
	public void Awake()
	{
		if (this != Instance)
		{
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	private void _SetAchievementNum()
	{
	}

	void Start () {
	}

	void Update () {
	}

	public void Initialize()
	{
	}

	public void RequestGroupInfo()
	{
	}

	public void RequestTrophyInfo()
	{
	}

	public void RequestTrophyProgress()
	{
	}

	public bool IsAchievement(int index, int value)
	{
		return false;
	}

	public void AwardTrophy(int index)
	{
	}

	public void GetCrystal(int index)
	{
	}

	public bool IsAwardTrophy(int index)
	{
		return true;
	}
}
