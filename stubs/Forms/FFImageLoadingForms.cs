// Stand-in for FFImageLoading.Forms (not the real package): CachedImage only keeps its Source; no image is drawn.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image { }
}
