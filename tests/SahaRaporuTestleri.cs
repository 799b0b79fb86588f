/*
 * Fills both tabs of the field report and saves each one. It then reopens the page to check that
 * the server returns what was saved. Last, it stops the server and checks that saving and
 * reopening end in connection alerts.
 */
using Xunit;

namespace ERP_app.Tests
{
    public class SahaRaporuTestleri
    {
        [Fact]
        public void yol_ve_tarla_kaydedilir_ve_yeniden_acilista_gelir()
        {
            using (var o = new Oturum())
            {
                o.Giris("Ahmet", "1234");
                o.Dokun("(Saha Raporu)");
                // Values are entered by element number: 1 and 2 are the first row's list and count
                // fields, and 81 and 82 are those of row 41. The list field shows the typed number
                // after an L prefix.
                o.Gir("1 12");
                o.Gir("2 3");
                o.Gir("81 7");
                o.Gir("82 2");
                Assert.Equal("- [1] Liste: \"L12\" [2] Adet: \"3\"", o.Satirlar()[0]);
                o.Dokun("(Kaydet)");
                Assert.Equal("Başarılı: Yol Kayıt Edilmiştir", Assert.Single(o.Host.Uyarilar));

                o.Gir("tab 2");
                // On the second tab, element 1 is a text field, 2 and 3 are the first row's list
                // and count fields, and 13 to 15 play the same parts for the sixth row.
                o.Gir("1 2 paket açık");
                o.Gir("2 5");
                o.Gir("3 1");
                o.Gir("13 1 paket açık");
                o.Gir("14 6");
                o.Gir("15 4");
                o.Dokun("(Kaydet)");
                Assert.Equal("Başarılı: Tarla Kayıt Edilmiştir", o.Host.Uyarilar[1]);

                o.Gir("back");
                o.Dokun("(Saha Raporu)");
                var satirlar = o.Satirlar();
                Assert.Equal("- [1] Liste: \"L12\" [2] Adet: \"3\"", satirlar[0]);
                Assert.Equal("- [81] Liste: \"L7\" [82] Adet: \"2\"", satirlar[40]);
                // Only the two rows that were filled in come back with a list number.
                Assert.Equal(2, satirlar.FindAll(s => !s.Contains("Liste: \"\"")).Count);

                o.Gir("tab 2");
                Assert.Contains("[1] Yazınız: \"2 paket açık\"", o.Ekran);
                Assert.Contains("[13] Yazınız: \"1 paket açık\"", o.Ekran);
                Assert.Equal("- [2] Liste: \"L5\" [3] Adet: \"1\"", o.Satirlar()[0]);
                Assert.Equal("- [14] Liste: \"L6\" [15] Adet: \"4\"", o.Satirlar()[5]);

                o.SunucuyuDurdur();
                // With the server stopped, saving either tab and reopening the page each end in a
                // connection alert.
                o.Dokun("(Kaydet)");
                o.BaglantiHatasiGosterildi();
                o.Gir("tab 1");
                o.Dokun("(Kaydet)");
                o.BaglantiHatasiGosterildi();
                o.Gir("back");
                o.Dokun("(Saha Raporu)");
                o.BaglantiHatasiGosterildi();
            }
        }
    }
}
