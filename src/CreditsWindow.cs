/*
 * Credits window that keeps its scroll list at the top while tweening.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsWindow : UIWindow
{
   [SerializeField]
   private ScrollRect scroller;

   protected override void TweenUpdate()
   {
      scroller.verticalNormalizedPosition = 1;
   }
}
