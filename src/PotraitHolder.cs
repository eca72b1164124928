using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One portrait choice of the name popup: the portrait and its selection background.
/// </summary>
public class PotraitHolder : MonoBehaviour
{
	public void SetPotrait(Sprite potrait)
	{
		base.gameObject.SetActive(true);
		this.potrait.sprite = potrait;
	}

	public Sprite GetPotrait()
	{
		return this.potrait.sprite;
	}

	public void HidePotrait()
	{
		base.gameObject.SetActive(false);
	}

	public void SetBG(Color color)
	{
		this.bg.color = color;
	}

	[SerializeField]
	private Image potrait;

	[SerializeField]
	private Image bg;
}
