// Stand-in for DOTween (DG.Tweening): the ease, loop and rotation-mode enums.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InCirc,
        InCubic,
        InQuint,
        OutBounce,
        OutCirc,
        OutCubic,
        OutQuad,
        OutQuart
    }

    public enum LoopType
    {
        Restart,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }
}
