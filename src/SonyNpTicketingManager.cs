/*
 * Persistent singleton component for NP ticket requests and ticket data; Awake removes any
 * component that is not Instance and keeps the survivor's GameObject across scene loads.
 */
using UnityEngine;

public class SonyNpTicketingManager : SingletonMonoBehaviourBase<SonyNpTicketingManager>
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

	void Start () {
	}

	public void Initialize()
	{
	}

	void Update () {
	}

	public bool IsGotTicket()
	{
		return true;
	}

	public bool IsError()
	{
		return false;
	}

	public byte[] GetTicketData()
	{
		return null;
	}

	public void RequestTicket()
	{
	}

	private void OnGotTicket(Sony.NP.Messages.PluginMessage msg)
	{
	}

	private void OnError(Sony.NP.Messages.PluginMessage msg)
	{
	}
}
