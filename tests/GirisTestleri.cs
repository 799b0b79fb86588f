/*
 * Drives the login page through Oturum, which gives each test its own server and its own
 * preferences file. Each test picks a user, types a password and taps login. It then checks the
 * alerts the host collected, which page heads the screen and what the preferences file holds.
 * Yeniden builds a new App on the same files to show what survives a restart. SunucuyuDurdur then
 * shows that a refused connection ends as an alert, not as an escaped exception.
 */
using System.IO;
using Xamarin.Essentials;
using Xunit;

namespace ERP_app.Tests
{
    public class GirisTestleri
    {
        [Fact]
        public void kullanicilar_listelenir_ve_son_giris_hatirlanir()
        {
            using (var o = new Oturum())
            {
                // The picker lists every user in braces, and the empty value before the braces
                // shows that no login is remembered yet.
                Assert.Contains("{Ahmet | Mehmet | Ayse | PersonelGenel}", o.Ekran);
                Assert.Contains("Kullanıcı Seç:  {", o.Ekran);

                // A plain-text password is written under this key before logging in, and the next
                // assertion requires the login to remove it from the file.
                Preferences.Set("ralvenor.13_sifre", "1111"); // left in plain text by an older build
                o.Giris("Mehmet", "5678");
                Assert.DoesNotContain("ralvenor.13_sifre", File.ReadAllText(Preferences.DosyaYolu));
                // The restart keeps the preferences file, so the new App must preselect the last
                // user and show the password field as four asterisks.
                o.Yeniden();

                Assert.Contains("Kullanıcı Seç: Mehmet {", o.Ekran);
                Assert.Contains(": \"****\"", o.Ekran);
                o.Dokun("(Giriş)");
                Assert.Contains("==== MenuView", o.Ekran);

                o.SunucuyuDurdur();
                // The new App contacts the server when it starts, so with the server stopped the
                // last alert is the connection error and the login button stays.
                o.Yeniden();
                o.BaglantiHatasiGosterildi();
                Assert.Contains("(Giriş)", o.Ekran);
            }
        }

        [Fact]
        public void personel_olmayan_giris_ve_uyarilari()
        {
            using (var o = new Oturum())
            {
                o.Dokun("(Giriş)");
                // Tapping login before choosing a user gives exactly one alert.
                Assert.Equal("Hata: Lütfen Bir Kullanıcı Seçiniz.", Assert.Single(o.Host.Uyarilar));

                o.Giris("Ahmet", "9999");
                // A wrong password adds a second alert and leaves MainPage on screen.
                Assert.Equal("Hata: Kullanıcı Şifreniz Yanlıştır.", o.Host.Uyarilar[1]);
                Assert.Contains("==== MainPage", o.Ekran);

                o.Giris("Ahmet", "1234");
                Assert.Contains("==== MenuView", o.Ekran);
                Assert.Equal("Yetkili", App.kullanici.Kantar);
                // The count staying at two shows that the successful login added no alert.
                Assert.Equal(2, o.Host.Uyarilar.Count);

                o.Yeniden();
                o.SunucuyuDurdur();
                o.Dokun("(Giriş)");
                o.BaglantiHatasiGosterildi();
                Assert.Contains("(Giriş)", o.Ekran);
            }
        }

        [Fact]
        public void personel_girisi_ve_yanlis_sifre()
        {
            using (var o = new Oturum())
            {
                o.Giris("PersonelGenel", "0000");
                // The staff user's wrong password has its own message.
                Assert.Equal("Hata: Personel Şifreniz Yanlıştır.", Assert.Single(o.Host.Uyarilar));

                o.Giris("PersonelGenel", "4321");
                Assert.Contains("==== PersonelView", o.Ekran);
                Assert.Single(o.Host.Uyarilar);
                // After a successful staff login, the staff password must not appear in the
                // preferences file.
                Assert.DoesNotContain("4321", File.ReadAllText(Preferences.DosyaYolu));

                o.Yeniden();
                o.SunucuyuDurdur();
                o.Dokun("(Giriş)");
                o.BaglantiHatasiGosterildi();
            }
        }
    }
}
