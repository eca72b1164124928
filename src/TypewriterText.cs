using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Types a message into its text a character at a time on real time, so it runs while paused;
/// rich-text tags appear whole.
/// </summary>
public class TypewriterText : MonoBehaviour
{
	public bool isTyping
	{
		get
		{
			return this._typing != null;
		}
	}

	/// <summary>
	/// Counts as typing from the call on, so the delay can be skipped like the typing.
	/// </summary>
	public void DoType(string message, float delay)
	{
		this.StopTyping();
		this._message = message;
		this.text.text = string.Empty;
		this._typing = base.StartCoroutine(this.Type(delay));
	}

	public void ClearText()
	{
		this.StopTyping();
		this.text.text = string.Empty;
	}

	public void ForceCompleteMessage()
	{
		if (this._typing == null)
		{
			return;
		}
		this.StopTyping();
		this.Complete();
	}

	private IEnumerator Type(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSecondsRealtime(delay);
		}
		int shown = 0;
		while (shown < this._message.Length)
		{
			if (this._message[shown] == '<' && this._message.IndexOf('>', shown) > 0)
			{
				shown = this._message.IndexOf('>', shown);
			}
			shown++;
			this.text.text = this._message.Substring(0, shown);
			yield return new WaitForSecondsRealtime(this.charDelay);
		}
		this._typing = null;
		this.Complete();
	}

	private void StopTyping()
	{
		if (this._typing != null)
		{
			base.StopCoroutine(this._typing);
			this._typing = null;
		}
	}

	private void Complete()
	{
		this.text.text = this._message;
		if (this.OnTypingComplete != null)
		{
			this.OnTypingComplete();
		}
	}

	public Action OnTypingComplete;

	[SerializeField]
	private TextMeshProUGUI text;

	[SerializeField]
	private float charDelay = 0.03f;

	private string _message;

	private Coroutine _typing;
}
