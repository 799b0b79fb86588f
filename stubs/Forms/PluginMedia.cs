// Stand-in for Plugin.Media (not the real package): there is no camera or gallery here, so taking or picking
// a photo asks the console host for the path of a photo file; an empty answer cancels.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions { }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Ortam();

        sealed class Ortam : IMedia
        {
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) { return Sor("Kameranın çektiği fotoğrafın dosyası"); }
            public Task<MediaFile> PickPhotoAsync() { return Sor("Galeriden seçilen fotoğrafın dosyası"); }

            static Task<MediaFile> Sor(string soru)
            {
                var yol = Xamarin.Forms.KonsolHost.Current.Sor(soru);
                return Task.FromResult(string.IsNullOrWhiteSpace(yol) ? null : new MediaFile(yol.Trim()));
            }
        }
    }
}
