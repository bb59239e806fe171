// Stands in for DOTween's plugin options (DG.Tweening.Plugins.Options): type tags only.
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions
    {
    }

    public struct FloatOptions : IPlugOptions
    {
    }

    public struct ColorOptions : IPlugOptions
    {
    }

    public struct VectorOptions : IPlugOptions
    {
    }
}
