// Stand-in for Xamarin.Essentials (not the real package): the network state read from this machine's
// interfaces, and Preferences kept in a file so that they last from one start to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None, Internet }

    public enum ConnectionProfile { Unknown, Ethernet, WiFi }

    public static class Connectivity
    {
        static IEnumerable<NetworkInterface> Acik()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }

        public static NetworkAccess NetworkAccess { get { return Acik().Any() ? NetworkAccess.Internet : NetworkAccess.None; } }

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                return Acik().Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi
                    : n.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? ConnectionProfile.Ethernet : ConnectionProfile.Unknown).Distinct();
            }
        }
    }

    public static class Preferences
    {
        // The file that stands for the phone's preference store; ERP_APP_PREFERENCES chooses another.
        public static string DosyaYolu = Environment.GetEnvironmentVariable("ERP_APP_PREFERENCES")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".erp_app_preferences");

        static Dictionary<string, string> Oku()
        {
            return File.Exists(DosyaYolu)
                ? File.ReadAllLines(DosyaYolu).Select(s => s.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static string Get(string key, string defaultValue)
        {
            return Oku().TryGetValue(key, out var deger) ? deger : defaultValue;
        }

        public static void Set(string key, string value)
        {
            var hepsi = Oku();
            hepsi[key] = value ?? "";
            File.WriteAllLines(DosyaYolu, hepsi.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
