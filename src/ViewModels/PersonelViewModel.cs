/*
 * Loads one personel profile, keyed by a value read from SecureStorage, and then that person's
 * puantaj and mesai archive from the API, exposing both for binding. The constructor starts
 * personel_bilgileri_yukle. When that succeeds, it fills the profile fields and calls arsiv_yukle
 * with the returned tc_kimlik_no. arsiv_yukle keeps the whole archive in arsiv, builds one month
 * list per record kind and selects the newest month of each. Selecting a month, from code or from
 * the view, runs puantaj_doldur or mesai_doldur, which rebuild the shown rows for that month from
 * arsiv. Both loaders are async void, so the constructor returns before any data arrives; bindings
 * update as each property is set, and failures appear only as alerts on the main page.
 */
using ERP_app.Models;
using ERP_app.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class PersonelViewModel : BaseViewModel
    {
        PersonelView view;
        Xamarin.Forms.INavigation _navigation;
        /// <summary>
        /// The full archive, sorted oldest first by arsiv_yukle. aylar and ayin_kayitlari query it
        /// on every month change, and the shown collections get copies built from it.
        /// </summary>
        List<personelgiriscikisarsivmodel> arsiv = new List<personelgiriscikisarsivmodel>();

        private string _adi;
        public string adi { get { return _adi; } set { _adi = value; OnPropertyChanged("adi"); } }
        private string _tc;
        public string tc { get { return _tc; } set { _tc = value; OnPropertyChanged("tc"); } }
        private string _gorevi;
        public string gorevi { get { return _gorevi; } set { _gorevi = value; OnPropertyChanged("gorevi"); } }
        private string _telefon;
        public string telefon { get { return _telefon; } set { _telefon = value; OnPropertyChanged("telefon"); } }
        private string _kan_grubu;
        public string kan_grubu { get { return _kan_grubu; } set { _kan_grubu = value; OnPropertyChanged("kan_grubu"); } }
        private string _dogum_tarihi;
        public string dogum_tarihi { get { return _dogum_tarihi; } set { _dogum_tarihi = value; OnPropertyChanged("dogum_tarihi"); } }
        private string _ise_giris_tarihi;
        public string ise_giris_tarihi { get { return _ise_giris_tarihi; } set { _ise_giris_tarihi = value; OnPropertyChanged("ise_giris_tarihi"); } }
        private string _maas;
        public string maas { get { return _maas; } set { _maas = value; OnPropertyChanged("maas"); } }
        /// <summary>
        /// The total for the selected mesai month, written by mesai_doldur as invariant-culture
        /// text followed by " saat".
        /// </summary>
        private string _toplam_mesai_txt;
        public string toplam_mesai_txt { get { return _toplam_mesai_txt; } set { _toplam_mesai_txt = value; OnPropertyChanged("toplam_mesai_txt"); } }

        /// <summary>
        /// Month keys in MM.yyyy form, appended by arsiv_yukle. The entry at index 0 is selected
        /// after loading.
        /// </summary>
        private ObservableCollection<aylarmodel> _aylar_puantaj = new ObservableCollection<aylarmodel>();
        public ObservableCollection<aylarmodel> aylar_puantaj
        {
            get { return _aylar_puantaj; }
            set { if (_aylar_puantaj != value) { _aylar_puantaj = value; OnPropertyChanged("aylar_puantaj"); } }
        }
        private ObservableCollection<aylarmodel> _aylar_mesai = new ObservableCollection<aylarmodel>();
        public ObservableCollection<aylarmodel> aylar_mesai
        {
            get { return _aylar_mesai; }
            set { if (_aylar_mesai != value) { _aylar_mesai = value; OnPropertyChanged("aylar_mesai"); } }
        }
        /// <summary>
        /// Rows for the selected puantaj month. puantaj_doldur clears and refills this same
        /// instance, so the view updates through the collection's own change events and not through
        /// this setter.
        /// </summary>
        private ObservableCollection<personelgiriscikisarsivmodel> _arsiv_puantaj = new ObservableCollection<personelgiriscikisarsivmodel>();
        public ObservableCollection<personelgiriscikisarsivmodel> arsiv_puantaj
        {
            get { return _arsiv_puantaj; }
            set { if (_arsiv_puantaj != value) { _arsiv_puantaj = value; OnPropertyChanged("arsiv_puantaj"); } }
        }
        private ObservableCollection<personelgiriscikisarsivmodel> _arsiv_mesai = new ObservableCollection<personelgiriscikisarsivmodel>();
        public ObservableCollection<personelgiriscikisarsivmodel> arsiv_mesai
        {
            get { return _arsiv_mesai; }
            set { if (_arsiv_mesai != value) { _arsiv_mesai = value; OnPropertyChanged("arsiv_mesai"); } }
        }

        private aylarmodel _selectedAylarpuantaj;
        /// <summary>
        /// Setting a non-null month reloads arsiv_puantaj for that month. Setting null only clears
        /// the selection and leaves the shown rows as they are.
        /// </summary>
        public aylarmodel selectedAylarpuantaj
        {
            get { return _selectedAylarpuantaj; }
            set
            {
                _selectedAylarpuantaj = value;
                OnPropertyChanged("selectedAylarpuantaj");
                if (value != null)
                {
                    puantaj_doldur(value.ay);
                }
            }
        }
        private aylarmodel _selectedAylarmesai;
        /// <summary>
        /// Works the same way for mesai: a non-null month also recomputes toplam_mesai_txt through
        /// mesai_doldur.
        /// </summary>
        public aylarmodel selectedAylarmesai
        {
            get { return _selectedAylarmesai; }
            set
            {
                _selectedAylarmesai = value;
                OnPropertyChanged("selectedAylarmesai");
                if (value != null)
                {
                    mesai_doldur(value.ay);
                }
            }
        }

        /// <summary>
        /// Loading starts here. The call is not awaited, so construction finishes before any
        /// request completes.
        /// </summary>
        public PersonelViewModel(PersonelView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            personel_bilgileri_yukle();
        }

        /// <summary>
        /// Fetches the profile for the stored key. On status true it sets every bound profile field
        /// and then chains the archive load.
        /// </summary>
        async void personel_bilgileri_yukle()
        {
            // The network check comes before any request; without access, only the connection
            // alert is shown.
            var internetkontrol = await Helpers.NetworkAccessCheck.check();
            if (internetkontrol)
            {
                HttpClient client = new HttpClient();
                try
                {
                    // The SecureStorage read is awaited first, and its result is appended directly
                    // as the last path segment.
                    var message = await client.GetAsync(AppSettings.ApiUrl + "personel_bilgileri/" + await SecureStorage.GetAsync("ralvenor.13_sifre_personel"));
                    var content = await message.Content.ReadAsStringAsync();
                    var ilk = new personelmodelrootobject();
                    // The body is deserialized only if it is non-empty and passes isValidJSON;
                    // otherwise the generic retry alert appears.
                    if (content != "" && Services.ApiServices.isValidJSON(content))
                    {
                        ilk = JsonConvert.DeserializeObject<personelmodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            adi = ilk.content.adi + " " + ilk.content.soyadi;
                            tc = ilk.content.tc_kimlik_no;
                            gorevi = ilk.content.gorevi;
                            telefon = ilk.content.telefon;
                            kan_grubu = ilk.content.kan_grubu;
                            // Both dates are turned into day.month.year display text with the
                            // fixed dd.MM.yyyy pattern.
                            dogum_tarihi = ilk.content.dogum_tarihi.ToString("dd.MM.yyyy");
                            ise_giris_tarihi = ilk.content.ise_giris_tarihi.ToString("dd.MM.yyyy");
                            maas = ilk.content.maas;
                            // The archive request has to come after this response because it is
                            // keyed by the tc_kimlik_no returned here. The call is not awaited.
                            arsiv_yukle(ilk.content.tc_kimlik_no);
                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar Deneyiniz", "Tamam");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the request, the read or deserialization is shown in full
                    // in the alert.
                    await App.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
            }
        }

        /// <summary>
        /// Loads every archive record for tc_kimlik_no, stores them in arsiv, fills both month
        /// lists and selects the newest month of each.
        /// </summary>
        async void arsiv_yukle(string tc_kimlik_no)
        {
            var internetkontrol = await Helpers.NetworkAccessCheck.check();
            if (internetkontrol)
            {
                HttpClient client = new HttpClient();
                try
                {
                    var message = await client.GetAsync(AppSettings.ApiUrl + "personel_bilgileri/giris_cikis_arsiv/" + tc_kimlik_no);
                    var content = await message.Content.ReadAsStringAsync();
                    var ilk = new personelgiriscikisarsivmodelrootobject();
                    if (content != "" && Services.ApiServices.isValidJSON(content))
                    {
                        ilk = JsonConvert.DeserializeObject<personelgiriscikisarsivmodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            // Each tarih is parsed with Convert.ToDateTime under the current
                            // culture. A string it cannot read throws and lands in the catch
                            // below.
                            arsiv = ilk.content.OrderBy(x => Convert.ToDateTime(x.tarih)).ToList();
                            // aylar en yeniden eskiye
                            foreach (var ay in aylar("puantaj"))
                            {
                                // Each key becomes an aylarmodel whose ay is later passed back to
                                // puantaj_doldur when that month is selected.
                                aylar_puantaj.Add(new aylarmodel { ay = ay });
                            }
                            foreach (var ay in aylar("mesai"))
                            {
                                aylar_mesai.Add(new aylarmodel { ay = ay });
                            }
                            // This guards index 0: with no puantaj records the list is empty,
                            // nothing is selected and arsiv_puantaj stays empty.
                            if (aylar_puantaj.Count > 0)
                            {
                                // Assigning through the property rather than the field is what
                                // runs puantaj_doldur for the first month in the list.
                                selectedAylarpuantaj = aylar_puantaj[0];
                            }
                            if (aylar_mesai.Count > 0)
                            {
                                selectedAylarmesai = aylar_mesai[0];
                            }
                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar Deneyiniz", "Tamam");
                    }
                }
                catch (Exception ex)
                {
                    await App.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
            }
        }

        /// <summary>
        /// Returns distinct MM.yyyy keys for records of the given tur, taken from dates sorted
        /// newest first. For example, three records spread over two months give two keys.
        /// </summary>
        List<string> aylar(string tur)
        {
            return arsiv.Where(x => x.tur == tur).Select(x => Convert.ToDateTime(x.tarih))
                .OrderByDescending(x => x).Select(x => x.ToString("MM.yyyy")).Distinct().ToList();
        }

        /// <summary>
        /// Formats each record's date with the same MM.yyyy pattern that aylar uses, so a key
        /// produced by aylar selects exactly that month's records of the given tur.
        /// </summary>
        List<personelgiriscikisarsivmodel> ayin_kayitlari(string tur, string ay)
        {
            return arsiv.Where(x => x.tur == tur && Convert.ToDateTime(x.tarih).ToString("MM.yyyy") == ay).ToList();
        }

        /// <summary>
        /// Rebuilds arsiv_puantaj for one month from new objects. This leaves the original tarih
        /// strings in arsiv unchanged, so they can be parsed again on later month changes.
        /// </summary>
        void puantaj_doldur(string ay)
        {
            arsiv_puantaj.Clear();
            foreach (var kayit in ayin_kayitlari("puantaj", ay))
            {
                // A deger of "1" shows as Geldi in green. Any other value, including null or "0",
                // shows as Gelmedi in red.
                arsiv_puantaj.Add(new personelgiriscikisarsivmodel
                {
                    tc_kimlik_no = kayit.tc_kimlik_no,
                    tur = kayit.tur,
                    deger = kayit.deger,
                    tarih = Convert.ToDateTime(kayit.tarih).ToString("dd.MM.yyyy"),
                    deger_txt = kayit.deger == "1" ? "Geldi" : "Gelmedi",
                    renk = kayit.deger == "1" ? System.Drawing.Color.Green : System.Drawing.Color.Red
                });
            }
        }

        /// <summary>
        /// Rebuilds arsiv_mesai for one month and adds its deger values into toplam_mesai_txt.
        /// </summary>
        void mesai_doldur(string ay)
        {
            arsiv_mesai.Clear();
            double toplam = 0;
            foreach (var kayit in ayin_kayitlari("mesai", ay))
            {
                // deger is parsed with the invariant culture, so "7.5" means seven and a half.
                // Values 7.5 and 2 give 9.5, shown as "9.5 saat". A non-numeric deger throws a
                // FormatException out of this method.
                toplam = toplam + double.Parse(kayit.deger, CultureInfo.InvariantCulture);
                arsiv_mesai.Add(new personelgiriscikisarsivmodel
                {
                    tc_kimlik_no = kayit.tc_kimlik_no,
                    tur = kayit.tur,
                    deger = kayit.deger,
                    tarih = Convert.ToDateTime(kayit.tarih).ToString("dd.MM.yyyy"),
                    deger_txt = kayit.deger + " saat",
                    renk = System.Drawing.Color.Blue
                });
            }
            // The total is set once, after every row for the month has been added.
            toplam_mesai_txt = toplam.ToString(CultureInfo.InvariantCulture) + " saat";
        }
    }
}
