/*
 * Persistent singleton component that saves and loads byte arrays, holding loaded data until a
 * caller collects it.
 */
using UnityEngine;

public class SonyVitaSaveDataManager : SingletonMonoBehaviourBase<SonyVitaSaveDataManager>
{
	private int m_SlotNumber;
	private byte[] m_SaveData;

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

	void Update () {
	}

	public void Initialize()
	{
	}

	public void Save(byte[] data)
	{
	}

	public void Load()
	{
	}

	public void AutoSave(byte[] data)
	{
	}

	public void AutoLoad()
	{
	}

	// hand over loaded data once
	public byte[] GetLoadData()
	{
		byte[] loaded = m_SaveData;
		// Clearing the field makes the hand-over one-shot: a second call returns null until
		// another load fills it.
		m_SaveData = null;
		return loaded;
	}
}
