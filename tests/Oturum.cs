using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ERP_app;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ERP_app.Tests
{
    // The ERP server's replacement on a free 127.0.0.1 port and App in the console host, as the phone runs it.
    public sealed class Oturum : IDisposable
    {
        readonly WebApplication sunucu;
        public KonsolHost Host { get; private set; }

        public Oturum()
        {
            // Port 0 lets the system pick a free port, and the address in use is read back from
            // Urls.
            sunucu = ErpServer.Sunucu.Baslat("http://127.0.0.1:0");
            // AppSettings and Preferences.DosyaYolu are static, so each session overwrites them,
            // and the tests run one at a time.
            AppSettings.YerelSunucu = AppSettings.GenelSunucu = sunucu.Urls.First() + "/";
            // Each session gets its own empty temp file, and SecureStorage's file is this path
            // plus ".guvenli". Dispose deletes both.
            Preferences.DosyaYolu = Path.GetTempFileName();
            Yeniden();
        }

        public string Ekran => Host.Ekran;

        /// <summary>
        /// This works like restarting the phone app: a new host and App on the same stored files.
        /// The host clears earlier navigation and popups.
        /// </summary>
        public void Yeniden() { Host = new KonsolHost(() => new App()); }

        public string Gir(string satir) => Host.Gir(satir);

        // Taps (or types into) the element whose text follows its number on the screen.
        public string Dokun(string etiket, string metin = null)
        {
            // The label must follow its number directly, and the first match on the screen wins.
            var m = Regex.Match(Ekran, @"\[(\d+)\] " + Regex.Escape(etiket));
            Assert.True(m.Success, etiket + " ekranda yok:\n" + Ekran);
            return Gir(m.Groups[1].Value + (metin == null ? "" : " " + metin));
        }

        // The list rows on the screen, spaces folded.
        public List<string> Satirlar() =>
            Ekran.Split('\n').Where(s => s.StartsWith("- ")).Select(s => Regex.Replace(s, @"\s+", " ")).ToList();

        // Taps the first numbered element on the line that holds every part.
        public string DokunSatir(params string[] parcalar)
        {
            var satir = Ekran.Split('\n').FirstOrDefault(s => parcalar.All(s.Contains));
            Assert.True(satir != null, string.Join(", ", parcalar) + " ekranda yok:\n" + Ekran);
            // The line must hold a "[n]". Without one, an empty input goes to the host, which
            // answers "Anlaşılmadı".
            return Gir(Regex.Match(satir, @"\[(\d+)\]").Groups[1].Value);
        }

        // The server goes away: the connection is refused from now on.
        public void SunucuyuDurdur() => sunucu.StopAsync().GetAwaiter().GetResult();

        // The last alert tells of the refused connection, and no exception escaped the app.
        public void BaglantiHatasiGosterildi()
        {
            // The alert's message starts with the exception's type name.
            Assert.StartsWith("Hata: System.Net.Http.HttpRequestException", Host.Uyarilar.Last());
            // An exception that escapes the app's queued work is logged by the host with the
            // "İstisna" prefix.
            Assert.DoesNotContain(Host.Uyarilar, u => u.StartsWith("İstisna"));
        }

        public string Giris(string kullanici, string sifre)
        {
            Dokun("Kullanıcı Seç", kullanici);
            // This is the first entry drawn on the screen, shown as ': "…"'. On the login screen
            // it is the password, shown as stars.
            Dokun(": \"", sifre);
            return Dokun("(Giriş)");
        }

        public void Dispose()
        {
            // Tests may already have stopped the server, and then it is stopped a second time
            // here.
            SunucuyuDurdur();
            File.Delete(Preferences.DosyaYolu);
            File.Delete(SecureStorage.DosyaYolu);
        }
    }
}
