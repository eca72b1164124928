/*
 * Runs the player name and portrait popup. Show refuses to open without internet or a PlayFab
 * login; otherwise it fills the input with the current name and highlights the holder that matches
 * the stored portrait. ContinueTrigger validates the trimmed name and then either closes, shows an
 * error or sends the name to PlayFab. UpdateName and ShowError let outside code finish the flow.
 * Each of those closing or sending paths marks nameEntered in the save, which also stops the
 * header from appearing on later opens.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class NamePopup : UIWindow
{
    [SerializeField] private TMP_InputField nameInput;
    [SerializeField] private Image potrait;
    [SerializeField] private PotraitHolder[] potraits;
    [SerializeField] private TextMeshProUGUI errorMsg;
    [SerializeField] private RectTransform header;
    [SerializeField] private Button continueButton;
    [SerializeField] Color selectedColor;
    [SerializeField] Color unSelectedColor;

    public delegate void OnNameEntrySuccessfull();
    public OnNameEntrySuccessfull nameEntrySuccessEvent;

    public override void Show()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable ||
                !Singleton<LoginHandler>.Instance.isLoggedInToPlayfab)
        {
            // base.Show is skipped on this path, so the window stays closed and only the
            // no-internet popup appears.
            Singleton<PopUpManager>.Instance.ShowNoInternet();
            return;
        }
        // The header appears only until a name has been entered. It starts transparent and fades
        // in once the open animation completes.
        header.gameObject.SetActive(!Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered);
        header.GetComponent<CanvasGroup>().alpha = 0f;
        errorMsg.text = string.Empty;
        nameInput.text = Singleton<LoginHandler>.Instance.PlayerName;
        potrait.sprite = Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitByIndex(Singleton<LoginHandler>.Instance.PlayerPotrait);
        // The stored portrait index is turned into a sprite, then back into an index from the
        // sprite's name to pick the holder. That index must lie within the potraits array.
        int potraitID = Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitIndex(potrait.sprite.name);
        SelectPotrait(potraits[potraitID]);
        base.Show();
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
        if (!Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered)
        {
            header.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);
            header.DOAnchorPosY(285, 0.2f);
        }
    }

    public override void Hide()
    {
        base.Hide();
        header.GetComponent<CanvasGroup>().DOFade(0f, 0.1f);
    }

    public void SetPotraits(List<Sprite> images)
    {
        for (int i = 0; i < potraits.Length; i++)
        {
            // Holders beyond the number of images are hidden, so three images on five holders
            // leave the last two hidden.
            if (i >= images.Count)
            {
                potraits[i].HidePotrait();
            }
            else
            {
                potraits[i].SetPotrait(images[i]);
                potraits[i].SetBG(unSelectedColor);
            }
        }
    }

    public void SelectPotrait(PotraitHolder holder)
    {
        potrait.sprite = holder.GetPotrait();
        for (int i = 0; i < potraits.Length; i++)
        {
            // Only the passed holder gets the selected color; all others are reset to the
            // unselected color.
            potraits[i].SetBG((potraits[i] == holder) ? selectedColor : unSelectedColor);
        }
    }

    public void UpdateName(string name, bool isFirstTime = false)
    {
        nameInput.text = name;
        // Listeners run before the portrait is saved and the window hides.
        if (nameEntrySuccessEvent != null)
        {
            nameEntrySuccessEvent();
        }
        ChangePotrait();
        Hide();
        Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered = true;
    }

    public void UpdatePotrait()
    {
        potrait.sprite = Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitByIndex(Singleton<LoginHandler>.Instance.PlayerPotrait);
    }

    public void ShowError(string error)
    {
        errorMsg.text = error;
    }

    public void ContinueTrigger()
    {
        string newName = nameInput.text.Trim();
        
        // An unchanged name skips validation and the server call, and saves only a changed
        // portrait.
        if (newName == Singleton<LoginHandler>.Instance.PlayerName)
        {
            ChangePotrait();
            Hide();
            Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered = true;
        }
        else if (string.IsNullOrEmpty(newName) ||
           newName.Length < 3)
        {
            // Length is checked on the trimmed text, so "  Al " counts as 2 characters and fails.
            errorMsg.text = "Name has to have atleast 3 characters";
        }
        else if (Singleton<LanguageManager>.Instance.IsWordAcceptable(newName))
        {
            // This branch sends the name but neither hides the window nor saves the portrait.
            Singleton<LoginHandler>.Instance.SendTextNameToPlayfab(nameInput.text);
            Singleton<SaveManager>.Instance.WorkingGameData.GameSave.nameEntered = true;
        }
        else
        {
            errorMsg.text = "Entered name not acceptable";
        }
    }

    void ChangePotrait()
    {
        // The portrait is stored as the index string derived from the selected sprite's name, and
        // it is sent only when it differs from the stored one.
        string newPotrait = Singleton<GameManager>.Instance.PlayerShipObject.Config.GetPotraitIndex(potrait.sprite.name).ToString();
        if (Singleton<LoginHandler>.Instance.PlayerPotrait != newPotrait)
        {
            Singleton<LoginHandler>.Instance.UpdatePlayerPotrait(newPotrait);
        }
    }
}
