// Stand-in for DOTween's inspector components: DOTweenPath (waypoints and settings) and DOTweenAnimation.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public PathType pathType = PathType.CatmullRom;
        public PathMode pathMode = PathMode.Full3D;
        public Ease easeType = Ease.OutQuad;
        public int pathResolution = 10;
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        // Its tween is set up in the inspector, which the scene would supply; with none set up there is nothing to play.
        public void DOPlay()
        {
        }
    }
}
