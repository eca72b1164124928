using System;
using UnityEngine;

/// <summary>
/// Opens the device's mail app addressed to the title data's support mail, with the game version in the subject.
/// </summary>
public class Mailer : MonoBehaviour
{
	public void ShowDefaultMailWindow()
	{
		Application.OpenURL("mailto:" + Singleton<LoginHandler>.Instance.supportID + "?subject=" + Uri.EscapeDataString(this.subject + " " + Application.version));
	}

	[SerializeField]
	private string subject;
}
