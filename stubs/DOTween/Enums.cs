// Stand-in for DOTween's enums and callback delegates.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, and its RotateMode also has FastBeyond360 and
    /// WorldAxisAdd; they are absent here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D, TopDown2D, Sidescroller2D }

    public enum RotateMode { Fast, LocalAxisAdd }

    public enum LogBehaviour { ErrorsOnly }
}
