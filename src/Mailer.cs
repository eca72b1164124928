using System;
using UnityEngine;

/// <summary>
/// Opens the device's mail app addressed to support, with the game version in the subject.
/// </summary>
public class Mailer : MonoBehaviour
{
	public void ShowDefaultMailWindow()
	{
		Application.OpenURL("mailto:" + this.address + "?subject=" + Uri.EscapeDataString(this.subject + " " + Application.version));
	}

	[SerializeField]
	private string address;

	[SerializeField]
	private string subject;
}
