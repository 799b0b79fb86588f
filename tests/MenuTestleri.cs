/*
 * Checks the menu after login: which users may open the weighbridge, the production order list
 * with its server failure, and the back button that closes an opened page.
 */
using Xunit;

namespace ERP_app.Tests
{
    public class MenuTestleri
    {
        [Fact]
        public void kantara_yalnizca_yetkili_girer()
        {
            using (var o = new Oturum())
            {
                o.Giris("Mehmet", "5678");
                o.Dokun("(Kantar)");
                // A user without the permission gets one alert and stays on the menu, yet can
                // still open shipments.
                Assert.Equal("Hata: Buraya girmek için yetkiniz bulunmamaktadır.", Assert.Single(o.Host.Uyarilar));
                Assert.Contains("==== MenuView", o.Ekran);

                o.Dokun("(Sevkiyat)");
                Assert.Contains("==== SevkiyatView", o.Ekran);
            }
        }

        [Fact]
        public void imalat_sirasi_sirayla_ve_uzun_yuklenici_kisaltilmis()
        {
            using (var o = new Oturum())
            {
                o.Giris("Ahmet", "1234");
                var ekran = o.Dokun("(Imalat Sırası)");

                Assert.Contains("Imalat Sırası", ekran);
                // Rows run in rising order of their number, and the row after 5 is 10.
                Assert.Matches(@"\n- 1 .*\n- 2 .*\n- 3 .*\n- 4 .*\n- 5 .*\n- 10 ", ekran);
                Assert.Contains("L20260101  (  Anadolu Enerji A.Ş.  )", ekran);
                // A long customer name is cut short and ends in three dots.
                Assert.Contains("L20260103  (  Karadeniz Aydınlatma ve E...  )", ekran);

                o.Dokun("(Geri)");
                o.SunucuyuDurdur();
                // With the server stopped, opening the list again ends in a connection alert.
                o.Dokun("(Imalat Sırası)");
                o.BaglantiHatasiGosterildi();
            }
        }

        [Fact]
        public void geri_dugmesi_acilan_ekrani_kapatir()
        {
            using (var o = new Oturum())
            {
                o.Giris("Ahmet", "1234");
                o.Dokun("(Imalat Sırası)");
                o.Dokun("(Geri)");
                Assert.Contains("==== MenuView", o.Ekran);
            }
        }
    }
}
