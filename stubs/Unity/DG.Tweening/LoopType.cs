// Stand-in for DG.Tweening's option enums: LoopType, RotateMode, PathType, PathMode (the values the game names).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }
}
