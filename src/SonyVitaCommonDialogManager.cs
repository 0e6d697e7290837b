/*
 * Persistent singleton component that opens common dialogs (message dialogs with differing
 * buttons, wait dialogs, a chat-restriction notice and an IME text-entry dialog) and reports
 * whether one is open. Awake removes any component that is not Instance and keeps the survivor's
 * GameObject across scene loads.
 */
using UnityEngine;

public class SonyVitaCommonDialogManager : SingletonMonoBehaviourBase<SonyVitaCommonDialogManager>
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

	void Update () {
	}

	public void Initialize()
	{
	}

	public void OpenYesNoDialog(string message)
	{
	}

	public void OpenOkDialog(string message)
	{
	}

	public void OpenOkCancelDialog(string message)
	{
	}

	public void OpenCancelDialog(string message)
	{
	}

	public void OpenWaitDialog()
	{
	}

	public void OpenWaitSmallDialog()
	{
	}

	public void OpenWaitCancelDialog()
	{
	}

	public void OpenChatRestrictDialog()
	{
	}

	public void CloseDialog()
	{
	}

	public bool IsDialogOpen()
	{
		return false;
	}

	public void OpenImeDialog(string title, string initialText, int maxTextLength)
	{
	}

	public bool IsImeDialogOpen()
	{
		return false;
	}

	public string GetImeText()
	{
		return null;
	}
}
