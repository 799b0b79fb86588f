// Stand-in for Xamarin.Forms.PinchZoomImage (not the real package): a plain ContentView; zooming is a renderer's part.
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView { }
}
