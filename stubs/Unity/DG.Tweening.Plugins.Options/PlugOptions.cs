// Stand-in for DG.Tweening.Plugins.Options: the option structs that name TweenerCore's third type argument.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct NoOptions
    {
    }
}
