/*
 * Decides whether the device can reach the internet and, as a side effect, points
 * AppSettings.ApiUrl and AppSettings.RootUrl at either YerelSunucu or GenelSunucu. On Wi-Fi it
 * first probes YerelSunucu. It falls back to GenelSunucu if that probe fails. Off Wi-Fi it goes
 * straight to GenelSunucu. ApiUrl is always RootUrl followed by "api/".
 */
using ERP_app.Helpers;
using System.Linq;
using Xamarin.Essentials;
namespace ERP_app.Helpers
{
    public class NetworkAccessCheck
    {
        /// <summary>
        /// Returns false without touching either URL when NetworkAccess is anything other than
        /// Internet. Otherwise it returns true whichever server was chosen.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> check()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // A device that reports both Wi-Fi and cellular profiles still takes this branch.
                if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
                {
                    AppSettings.ApiUrl = AppSettings.YerelSunucu + "api/";
                    AppSettings.RootUrl = AppSettings.YerelSunucu;

                    try
                    {
                        // Only a 2xx reply keeps YerelSunucu. A timeout after two seconds throws
                        // and lands in the catch.
                        var result = await new System.Net.Http.HttpClient() { Timeout = System.TimeSpan.FromSeconds(2) }.GetAsync(AppSettings.RootUrl);

                        if (!result.IsSuccessStatusCode)
                        {
                            AppSettings.ApiUrl = AppSettings.GenelSunucu + "api/";
                            AppSettings.RootUrl = AppSettings.GenelSunucu;
                        }

                    }
                    catch
                    {
                        AppSettings.ApiUrl = AppSettings.GenelSunucu + "api/";
                        AppSettings.RootUrl = AppSettings.GenelSunucu;
                    }

                }

                else
                {
                    AppSettings.ApiUrl = AppSettings.GenelSunucu + "api/";
                    AppSettings.RootUrl = AppSettings.GenelSunucu;
                }
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
