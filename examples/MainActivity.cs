// The host's part, as an Android MainActivity does it: point the app at the ERP server and load App,
// here into the console host that stands in for the phone.
using System;
using Xamarin.Forms;

namespace ERP_app.Droid
{
    public class MainActivity
    {
        public static void Main()
        {
            // Trailing slashes are trimmed and exactly one is added back, so paths appended later
            // never produce a double slash.
            var sunucu = (Environment.GetEnvironmentVariable("ERP_SERVER_URL") ?? "http://127.0.0.1:5080").TrimEnd('/') + "/";
            AppSettings.YerelSunucu = sunucu;
            AppSettings.GenelSunucu = sunucu;
            new KonsolHost(() => new App()).Baslat();
        }
    }
}
