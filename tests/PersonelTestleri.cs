/*
 * Logs in as the staff user and checks the three tabs of PersonelView: the staff record on the
 * first tab, attendance on the second and overtime on the third. On the second and third tabs a
 * month is chosen from a picker. Changing the picker must reload the rows. The attendance test
 * also reads the view model bound to the main page to check the row colours.
 */
using ERP_app.ViewModels;
using System.Drawing;
using Xunit;

namespace ERP_app.Tests
{
    public class PersonelTestleri
    {
        static Oturum PersonelOturumu()
        {
            var o = new Oturum();
            o.Giris("PersonelGenel", "4321");
            return o;
        }

        [Fact]
        public void bilgilerim_kaydi_gosterir()
        {
            using (var o = PersonelOturumu())
            {
                // Each field of the staff record must appear somewhere on the first tab.
                foreach (var deger in new[] { "Ali Yılmaz", "12345678901", "Kaynakçı", "0532 111 22 33", "A Rh+", "15.04.1988", "01.03.2019", "35000" })
                    Assert.Contains(deger, o.Ekran);
            }
        }

        [Fact]
        public void puantaj_secilen_ayin_gunlerini_listeler()
        {
            using (var o = PersonelOturumu())
            {
                // The host switches tabs by this command, and the picker starts on the first month
                // of its list.
                o.Gir("tab 2");
                Assert.Contains("Tarih Seçiniz: 12.2026 {12.2026 | 11.2026}", o.Ekran);
                Assert.Equal(new[] { "- 01.12.2026 - Geldi", "- 02.12.2026 - Geldi", "- 03.12.2026 - Gelmedi", "- 04.12.2026 - Geldi" }, o.Satirlar());

                o.Dokun("Tarih Seçiniz", "11.2026");
                Assert.Equal(new[] { "- 02.11.2026 - Geldi", "- 03.11.2026 - Geldi", "- 04.11.2026 - Gelmedi", "- 05.11.2026 - Geldi", "- 06.11.2026 - Gelmedi", "- 09.11.2026 - Geldi" }, o.Satirlar());
                // The binding context of App.Current.MainPage is the PersonelViewModel, and the
                // rows marked as attended come out green while the missed rows come out red.
                var vm = (PersonelViewModel)App.Current.MainPage.BindingContext;
                Assert.Equal(Color.Green, vm.arsiv_puantaj[0].renk);
                Assert.Equal(Color.Red, vm.arsiv_puantaj[2].renk);
            }
        }

        [Fact]
        public void mesai_secilen_ayin_mesailerini_ve_toplamini_gosterir()
        {
            using (var o = PersonelOturumu())
            {
                o.Gir("tab 3");
                // The total is the sum of the rows shown: 4 + 2 + 4 = 10 hours.
                Assert.Contains("Toplam Mesai:  10 saat", o.Ekran);
                Assert.Equal(new[] { "- 01.12.2026 - 4 saat", "- 02.12.2026 - 2 saat", "- 04.12.2026 - 4 saat" }, o.Satirlar());

                o.Dokun("Tarih Seçiniz", "11.2026");
                Assert.Contains("Toplam Mesai:  6 saat", o.Ekran);
                Assert.Equal(3, o.Satirlar().Count);
            }
        }
    }
}
