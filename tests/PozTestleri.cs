/*
 * Searches a pole part by pole and part number. It checks the part's details and its production
 * rows, then the alerts for a missing number, for a pair with no record and for a stopped server.
 */
using Xunit;

namespace ERP_app.Tests
{
    public class PozTestleri
    {
        [Fact]
        public void poz_arama_bilgileri_ve_uretilenleri_gosterir()
        {
            using (var o = new Oturum())
            {
                o.Giris("Ahmet", "1234");
                o.Dokun("(Poz Arama)");
                o.Dokun("Direk", "12m");
                o.Dokun("(Ara)");
                // Searching with only the pole filled in gives a single alert.
                Assert.Equal("Hata: Lütfen Direk ve Poz Numarası Giriniz.", Assert.Single(o.Host.Uyarilar));

                o.Dokun("Poz", "1");
                o.Dokun("(Ara)");
                foreach (var satir in new[] { "Malzeme Cinsi:  Sac", "Kalite:  S235JR", "Boy(mm):  6000", "Birim Ağırlık(kg):  235.5", "Not:  Gövde sacı, boyuna kaynaklı" })
                    Assert.Contains(satir, o.Ekran);
                Assert.Equal(new[] { "- Imalat Tarihi: 05.01.2026 Liste Numarası: L20260101 Üretilen Adet: 12 Tezgah: Abkant 1",
                                     "- Imalat Tarihi: 08.01.2026 Liste Numarası: L20260103 Üretilen Adet: 6 Tezgah: Abkant 2" }, o.Satirlar());

                o.Dokun("Direk", "10m");
                o.Dokun("Poz", "3");
                o.Dokun("(Ara)");
                Assert.Contains("Not:  Konsol kolu, 15° eğimli", o.Ekran);
                Assert.Equal("- Imalat Tarihi: 09.01.2026 Liste Numarası: L20260102 Üretilen Adet: 16 Tezgah: Kaynak 3", Assert.Single(o.Satirlar()));

                // A pair with no record must clear the previous result as well as raise an alert,
                // so no note and no rows remain.
                o.Dokun("Poz", "2");
                o.Dokun("(Ara)");
                Assert.Equal("Hata: Bu Direk ve Poz Numarasına Ait Kayıt Bulunamadı.", o.Host.Uyarilar[1]);
                Assert.DoesNotContain("Konsol", o.Ekran);
                Assert.Empty(o.Satirlar());

                o.SunucuyuDurdur();
                o.Dokun("(Ara)");
                o.BaglantiHatasiGosterildi();
                // After the connection alert, the search button is still shown.
                Assert.Contains("(Ara)", o.Ekran);
            }
        }
    }
}
