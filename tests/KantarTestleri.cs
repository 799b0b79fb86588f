/*
 * Tests the weighbridge list and its weighing form, which KantarOturumu reaches as a user allowed
 * into it. The list test gathers the whole record set and then narrows it with the plate filter
 * popup. The form test saves a weight and a waybill number and checks that both come back when the
 * row is reopened. It then repeats the steps with the server stopped, so that each call ends in an
 * alert.
 */
using System.Linq;
using Xunit;

namespace ERP_app.Tests
{
    public class KantarTestleri
    {
        /// <summary>
        /// The caller owns the returned session and disposes it through using, which stops the
        /// server and deletes the files.
        /// </summary>
        static Oturum KantarOturumu()
        {
            var o = new Oturum();
            o.Giris("Ahmet", "1234");
            o.Dokun("(Kantar)");
            return o;
        }

        [Fact]
        public void liste_sayfalanir_ve_plakaya_gore_suzulur()
        {
            using (var o = KantarOturumu())
            {
                var satirlar = o.Satirlar();
                // The list ends with 24 rows, ordered from the latest date in the first row to the
                // earliest in the last.
                Assert.Equal(24, satirlar.Count);
                Assert.StartsWith("- [", satirlar[0]);
                Assert.Contains("20.01.2026", satirlar[0]);
                Assert.Contains("05.01.2026", satirlar[23]);

                o.Dokun("(Ara)");
                Assert.Contains("==== SevkiyatFiltrePopup", o.Ekran);
                o.Dokun("Ön Plaka", "34 ABC 123");
                o.Dokun("(Filtrele)");
                Assert.Contains("==== KantarView", o.Ekran);
                // Exactly two rows carry the filtered plate, and no other rows remain.
                Assert.Equal(2, o.Satirlar().Count(s => s.Contains("34 ABC 123")));
                Assert.Equal(2, o.Satirlar().Count);

                o.Dokun("(Ara)");
                // The popup reopens holding the previous filter, and clearing the field brings
                // back all 24 rows.
                Assert.Contains("Ön Plaka: \"34 ABC 123\"", o.Ekran);
                o.Dokun("Ön Plaka", "");
                o.Dokun("(Filtrele)");
                Assert.Equal(24, o.Satirlar().Count);
            }
        }

        [Fact]
        public void tarti_kaydedilir_ve_irsaliye_no_bos_gecilemez()
        {
            using (var o = KantarOturumu())
            {
                o.DokunSatir("20.01.2026", "06 TRK 406");
                foreach (var deger in new[] { "L20260101", "Anadolu Enerji A.Ş.", "20.01.2026", "06 TRK 406", "Ankara / Polatlı" })
                    Assert.Contains(deger, o.Ekran);
                // The form lists the shipment's items as numbered rows.
                Assert.Equal(new[] { "- 1 12m Sekizgen galvanizli direk 4", "- 2 Kol Çift kollu konsol 8" }, o.Satirlar());

                o.Dokun("Ağırlık (kg.)", "15000");
                o.Dokun("(KAYDET)");
                // A weight without a waybill number is refused with a single alert.
                Assert.Equal("Hata: Lütfen İrsaliye Numarası (son 4 rakam) ve Ağırlık Giriniz.", Assert.Single(o.Host.Uyarilar));

                o.Dokun("İrsaliye No", "0424");
                o.Dokun("(KAYDET)");
                Assert.Equal("Başarılı: İrsaliye Bilgileri Başarılı Şekilde Güncellenmiştir.", o.Host.Uyarilar[1]);

                o.Dokun("(Geri)");
                Assert.Equal(24, o.Satirlar().Count);
                // After going back, the first row shows the saved weight, so the list was read
                // again from the server.
                Assert.Contains("15000", o.Satirlar()[0]);
                o.DokunSatir("20.01.2026", "06 TRK 406");
                Assert.Contains("Ağırlık (kg.): \"15000\"", o.Ekran);
                Assert.Contains("İrsaliye No: \"0424\"", o.Ekran);

                o.Dokun("(Geri)");
                // From here every server call fails: opening the row, saving and going back each
                // leave a connection alert, and the save button stays on screen.
                o.SunucuyuDurdur();
                o.DokunSatir("20.01.2026", "06 TRK 406");
                o.BaglantiHatasiGosterildi();
                o.Dokun("Ağırlık (kg.)", "15000");
                o.Dokun("İrsaliye No", "0424");
                o.Dokun("(KAYDET)");
                o.BaglantiHatasiGosterildi();
                Assert.Contains("(KAYDET)", o.Ekran);
                o.Dokun("(Geri)");
                o.BaglantiHatasiGosterildi();
            }
        }
    }
}
