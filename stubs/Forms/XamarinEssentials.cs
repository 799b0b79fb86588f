// Stand-in for Xamarin.Essentials (not the real package): the network state read from this machine's
// interfaces, and Preferences and SecureStorage kept in files so that they last from one start to the next.
// SecureStorage stands in for the phone's keystore: its file, beside the preferences, is not encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only None and Internet here; Xamarin.Essentials also has Unknown, Local and
    /// ConstrainedInternet.
    /// </summary>
    public enum NetworkAccess { None, Internet }

    /// <summary>
    /// Xamarin.Essentials also has Bluetooth and Cellular; here every other interface type gives
    /// Unknown.
    /// </summary>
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

        internal static Dictionary<string, string> Oku(string dosya)
        {
            return File.Exists(dosya)
                ? File.ReadAllLines(dosya).Select(s => s.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static string Get(string key, string defaultValue)
        {
            return Oku(DosyaYolu).TryGetValue(key, out var deger) ? deger : defaultValue;
        }

        public static void Set(string key, string value) { Yaz(DosyaYolu, key, value); }

        public static void Remove(string key) { Yaz(DosyaYolu, key, null); }

        // Sets the key, or removes it when the value is null.
        internal static void Yaz(string dosya, string key, string value)
        {
            var hepsi = Oku(dosya);
            if (value == null) hepsi.Remove(key); else hepsi[key] = value;
            File.WriteAllLines(dosya, hepsi.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class SecureStorage
    {
        public static string DosyaYolu { get { return Preferences.DosyaYolu + ".guvenli"; } }

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Preferences.Oku(DosyaYolu).TryGetValue(key, out var deger) ? deger : null);
        }

        public static Task SetAsync(string key, string value)
        {
            Preferences.Yaz(DosyaYolu, key, value);
            return Task.CompletedTask;
        }
    }
}
