/*
 * Holds references to one distance row's rect, fade group, line images, marker icon and label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DistanceMarker : MonoBehaviour
{
    public RectTransform selfRect;
    public CanvasGroup canvGrp;
    public Image topLine;
    public Image bottomLine;
    public Image marker;
    public TextMeshProUGUI ly;
    public CanvasGroup lyBG;
}
