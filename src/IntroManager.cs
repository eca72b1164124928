using TMPro;
using UnityEngine;

/// <summary>
/// The home screen. When loading is done a first-time player gets the intro comic, which brings
/// the home screen back when it ends; everyone else sees the home screen at once.
/// </summary>
public class IntroManager : MonoBehaviour
{
    public TextMeshProUGUI homeScreenPlayFabIDTxt;
    [SerializeField] private ComicPanel comicPanel;

    public void Ready()
    {
        if (Singleton<SaveManager>.Instance.WorkingGameData.GameSave.comicDone)
        {
            Singleton<GameManager>.Instance.GameUIState = ActualUIState.HomeScreen;
            Show();
        }
        else
        {
            // Comic pages take taps only in the Intro state.
            Singleton<GameManager>.Instance.GameUIState = ActualUIState.Intro;
            comicPanel.StartComic();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
