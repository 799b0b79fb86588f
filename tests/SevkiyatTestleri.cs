/*
 * Covers the shipment list and its add-or-edit page. The tests check the list order, opening a
 * shipment with its items and photos, adding a shipment with a photo, editing a count and the
 * full-size photo view. Each test starts from SevkiyatOturumu. Where a test stops the server, it
 * then checks that every failed call shows as an alert and leaves the page usable. A photo is
 * supplied through Host.Sor, which answers the host's prompt with a file path.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ERP_app.Tests
{
    public class SevkiyatTestleri
    {
        static Oturum SevkiyatOturumu()
        {
            var o = new Oturum();
            o.Giris("Ahmet", "1234");
            o.Dokun("(Sevkiyat)");
            return o;
        }

        [Fact]
        public void liste_tum_sayfalari_yeniden_eskiye_gosterir_ve_acar()
        {
            using (var o = SevkiyatOturumu())
            {
                // The fourth space-separated field of each row is its date, and the dates must
                // already run from newest to oldest.
                var tarihler = o.Satirlar().Select(s => DateTime.ParseExact(s.Split(' ')[3], "dd.MM.yyyy", null)).ToList();
                Assert.Equal(24, tarihler.Count);
                Assert.Equal(tarihler.OrderByDescending(t => t), tarihler);

                o.DokunSatir("06.01.2026", "34 ABC 123");
                Assert.Contains("==== SevkiyatEkleView", o.Ekran);
                Assert.Contains("Liste Numarası Seç: \"L20260101\"  Anadolu Enerji A.Ş.", o.Ekran);
                Assert.Contains("Ön Plaka: \"34 ABC 123\"", o.Ekran);
                Assert.Contains("Tarih: 06.01.2026", o.Ekran);
                // The page shows ten item rows, and only two of them are filled.
                Assert.Equal(10, o.Satirlar().Count);
                Assert.Equal(2, o.Satirlar().Count(s => !s.Contains("Direk: \"\"")));
                // Both photos of the shipment appear as URLs under AppSettings.RootUrl.
                Assert.Contains("(resim: " + AppSettings.RootUrl + "uploads/irsaliye_3_1.jpg)", o.Ekran);
                Assert.Contains("(resim: " + AppSettings.RootUrl + "uploads/irsaliye_3_2.png)", o.Ekran);

                o.Dokun("(Geri)");
                o.SunucuyuDurdur();
                o.DokunSatir("06.01.2026", "34 ABC 123");
                o.BaglantiHatasiGosterildi();
                o.Dokun("(Geri)");
                o.BaglantiHatasiGosterildi();
            }
        }

        [Fact]
        public void yeni_sevkiyat_fotografiyla_kaydedilir()
        {
            using (var o = SevkiyatOturumu())
            {
                var foto = Path.GetTempFileName();
                File.WriteAllBytes(foto, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                // Host.Sor answers every prompt with this path, so taking a photo attaches this
                // file.
                o.Host.Sor = _ => foto;
                o.Dokun("(Ekle)");
                // A new shipment starts on today's date, with a list field that holds only the L
                // prefix and ten empty item rows.
                Assert.Contains("Tarih: " + DateTime.Today.ToString("dd.MM.yyyy"), o.Ekran);
                Assert.Contains("Liste Numarası Seç: \"L\"", o.Ekran);
                Assert.Equal(10, o.Satirlar().Count);

                o.Dokun("Liste Numarası Seç", "L20269999");
                // An unknown list number raises an alert when it is entered and another when
                // saving, while a known number fills in the customer name.
                Assert.Equal("Hata: Bu Liste Numarasına Ait Sipariş Bulunamadı.", Assert.Single(o.Host.Uyarilar));
                o.Dokun("(KAYDET)");
                Assert.Equal("Hata: Lütfen geçerli bir liste numarası giriniz.", o.Host.Uyarilar[1]);
                o.Dokun("Liste Numarası Seç", "L20260104");
                Assert.Contains("\"L20260104\"  Marmara Altyapı", o.Ekran);
                o.Dokun("(KAYDET)");
                // The plate is checked only after the list number is valid.
                Assert.Equal("Hata: Lütfen ön plaka giriniz.", o.Host.Uyarilar[2]);

                o.Dokun("Ön Plaka", "07 NW 007");
                o.Dokun("Gideceği İl/İlçe", "Antalya / Kemer");
                o.Dokun("Direk", "12m");
                o.Dokun("Adet", "5");
                // This label matches the first empty item row, here the second row.
                o.Dokun("Direk: \"\"", "9m");
                o.Dokun("(Ekle)");
                // Taking a photo goes through TakePhotoAsync, which asks the host and gets back
                // the temporary file's path.
                o.Dokun("Fotoğraf Çek");
                Assert.Contains("(resim: " + foto + ")", o.Ekran);
                o.Dokun("(KAYDET)");
                Assert.Equal("Başarılı: Sevkiyat Bilgileri Başarılı Şekilde Kaydedilmiştir.", o.Host.Uyarilar[3]);

                Assert.Contains("==== SevkiyatView", o.Ekran);
                // The saved shipment adds a 25th row and heads the list.
                Assert.Equal(25, o.Satirlar().Count);
                Assert.Contains("07 NW 007", o.Satirlar()[0]);
                o.DokunSatir("07 NW 007");
                Assert.Contains("Gideceği İl/İlçe: \"Antalya / Kemer\"", o.Ekran);
                Assert.Contains("Direk: \"12m\"", o.Satirlar()[0]);
                Assert.Contains("Adet: \"5\"", o.Satirlar()[0]);
                Assert.Contains("Direk: \"9m\"", o.Satirlar()[1]);
                // Once saved, the uploaded photo has a server URL under uploads.
                Assert.Contains("uploads/irsaliye_25_1.jpg)", o.Ekran);
                File.Delete(foto);
            }
        }

        [Fact]
        public void duzenlenen_satir_kaydedilir()
        {
            using (var o = SevkiyatOturumu())
            {
                o.DokunSatir("06.01.2026", "34 ABC 123");
                // Changing one count and saving keeps the other filled row, as the later count of
                // two shows.
                o.Dokun("Adet", "11");
                o.Dokun("(KAYDET)");
                Assert.Equal("Başarılı: Sevkiyat Bilgileri Başarılı Şekilde Kaydedilmiştir.", Assert.Single(o.Host.Uyarilar));

                o.DokunSatir("06.01.2026", "34 ABC 123");
                Assert.Contains("Adet: \"11\"", o.Satirlar()[0]);
                Assert.Equal(2, o.Satirlar().Count(s => !s.Contains("Direk: \"\"")));

                o.SunucuyuDurdur();
                o.Dokun("(KAYDET)");
                o.BaglantiHatasiGosterildi();
                Assert.Contains("(KAYDET)", o.Ekran);
                // Changing the list number also calls the server, and after that call fails no
                // loading indicator may be left on screen.
                o.Dokun("Liste Numarası Seç", "L20260102");
                o.BaglantiHatasiGosterildi();
                Assert.DoesNotContain("loading", o.Ekran);
            }
        }

        [Fact]
        public void fotograf_buyuk_acilir_ve_geri_doner()
        {
            using (var o = SevkiyatOturumu())
            {
                o.DokunSatir("06.01.2026", "34 ABC 123");
                // The photo element's text starts with its URL, so the label leaves out the
                // closing parenthesis.
                o.Dokun("(resim: " + AppSettings.RootUrl + "uploads/irsaliye_3_1.jpg");
                Assert.Contains("==== FotografDetayView", o.Ekran);
                Assert.Contains("Fotoğraf", o.Ekran);
                Assert.Contains("(resim: " + AppSettings.RootUrl + "uploads/irsaliye_3_1.jpg)", o.Ekran);

                // Back returns to the shipment page, not to the list.
                o.Dokun("(Geri)");
                Assert.Contains("==== SevkiyatEkleView", o.Ekran);
            }
        }
    }
}
