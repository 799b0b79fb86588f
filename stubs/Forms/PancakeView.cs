// Stand-in for Xamarin.Forms.PancakeView (not the real package): a plain ContentView; corners and shadows are a renderer's part.
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView { }
}
