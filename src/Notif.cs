/*
 * Shows one alert badge on a UI element. Show maps an AlretType onto two flags: red covers both
 * Red and Numbered, green covers only Green. It then toggles the red dot, the green "new" marker,
 * the counter and the star to match. SetCounter only writes the number, and the counter is visible
 * only after Show(Numbered).
 */
using UnityEngine;
using TMPro;

public class Notif : MonoBehaviour
{

    public enum AlretType
    {
        None=-1,
        Red=0,
        Green=1,
        Numbered=2,
        Total=3
        
    }

    [SerializeField]
    GameObject redDot;
    [SerializeField]
    GameObject greenNew;
    [SerializeField]
    GameObject star;
    [SerializeField]
    TextMeshProUGUI counter;

    bool _isRed;
    bool _isGreen;

    public bool isShown
    {
        get
        {
            return (_isRed || _isGreen);
        }
    }

    public bool isRed
    {
        get
        {
           return _isRed;
        }
    }

    public bool isGreen
    {
        get
        {
            return _isGreen;
        }
    }

    public AlretType currentState
    {
        get
        {
            // Numbered reports Red, because it also sets _isRed.
            return _isRed ? AlretType.Red : (isGreen?AlretType.Green:AlretType.None);
        }
    }

    public void Show(AlretType type)
    {
        bool c = _isRed;
        bool d = _isGreen;

        // None and Total clear both flags.
        _isRed = type == AlretType.Red || type==AlretType.Numbered;

        _isGreen = type == AlretType.Green;

        // The dots are toggled only when a flag changes. Both flags start false, so the dots stay
        // in step only if they begin inactive.
        if (_isRed != c)
        {
            redDot.SetActive(_isRed);
        }

        
        if (_isGreen != d)
        {
            greenNew.SetActive(_isGreen);
        }

        counter.gameObject.SetActive(type == AlretType.Numbered);
        star.SetActive(type == AlretType.Red);

    }

    public void SetCounter(int val)
    {
        counter.text = val.ToString();
    }

}
