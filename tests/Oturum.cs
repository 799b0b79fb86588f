using System;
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
            sunucu = ErpServer.Sunucu.Baslat("http://127.0.0.1:0");
            AppSettings.YerelSunucu = AppSettings.GenelSunucu = sunucu.Urls.First() + "/";
            Preferences.DosyaYolu = Path.GetTempFileName();
            Yeniden();
        }

        public string Ekran => Host.Ekran;

        public void Yeniden() { Host = new KonsolHost(() => new App()); }

        public string Gir(string satir) => Host.Gir(satir);

        // Taps (or types into) the element whose text follows its number on the screen.
        public string Dokun(string etiket, string metin = null)
        {
            var m = Regex.Match(Ekran, @"\[(\d+)\] " + Regex.Escape(etiket));
            Assert.True(m.Success, etiket + " ekranda yok:\n" + Ekran);
            return Gir(m.Groups[1].Value + (metin == null ? "" : " " + metin));
        }

        public string Giris(string kullanici, string sifre)
        {
            Dokun("Kullanıcı Seç", kullanici);
            Dokun(": \"", sifre);
            return Dokun("(Giriş)");
        }

        public void Dispose()
        {
            sunucu.StopAsync().GetAwaiter().GetResult();
            File.Delete(Preferences.DosyaYolu);
        }
    }
}
