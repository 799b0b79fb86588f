using ERP_app.Helpers;
using System.Linq;
using Xamarin.Essentials;
namespace ERP_app.Helpers
{
    public class NetworkAccessCheck
    {
        public static async System.Threading.Tasks.Task<bool> check()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
                {
                    AppSettings.ApiUrl = "http://192.168.1.2/api/";
                    AppSettings.RootUrl = "http://192.168.1.2/";

                    try
                    {
                        var result = await new System.Net.Http.HttpClient() { Timeout = System.TimeSpan.FromSeconds(2) }.GetAsync(AppSettings.RootUrl);

                        if (!result.IsSuccessStatusCode)
                        {
                            AppSettings.ApiUrl = "http://panel.factory-erp.example:22551/api/";
                            AppSettings.RootUrl = "http://panel.factory-erp.example:22551/";
                        }

                    }
                    catch
                    {
                        AppSettings.ApiUrl = "http://panel.factory-erp.example:22551/api/";
                        AppSettings.RootUrl = "http://panel.factory-erp.example:22551/";
                    }

                }

                else
                {
                    AppSettings.ApiUrl = "http://panel.factory-erp.example:22551/api/";
                    AppSettings.RootUrl = "http://panel.factory-erp.example:22551/";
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
