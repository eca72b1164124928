/*
 * How a panel is hidden: None 0, CanvasGroup 1, or GameobjectActivation 2.
 */
using UnityEngine;

public enum PanelDeactivationMode
{
    None = 0,
    CanvasGroup,
    GameobjectActivation
}
