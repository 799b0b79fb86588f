// Stand-in for MagicGradients (not the real package): the gradient is a renderer's part, so GradientView draws nothing.
namespace MagicGradients
{
    public class GradientView : Xamarin.Forms.View { }
}
