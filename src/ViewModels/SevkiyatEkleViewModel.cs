/*
 * Drives an irsaliye form whose controls the constructor looks up by name, so the view must have
 * created them first. With no view.item, the form starts with today's date and ten blank rows.
 * With an item, it loads that irsaliye's header and rows and its photos through two independent
 * async void calls. A nine-character listenumarasi triggers an order lookup that fills
 * yuklenici_lbl, and kaydet_func refuses to save while that label is empty. kaydet_func posts the
 * header, the rows that have a direk and the locally added photos as one JSON body, and closes the
 * page on success.
 */
using ERP_app.Models;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class SevkiyatEkleViewModel : BaseViewModel
    {

        SevkiyatEkleView view;
        Xamarin.Forms.INavigation _navigation;
        DatePicker dtp;
        Entry listenumarasi_entry;
        CachedImage listenumarasi_loading;
        Label yuklenici_lbl;
        Label irsaliyeid_lbl;
        Entry gidecegi_il_ilce_entry;
        Entry onplaka_entry;
        Button kaydet_btn;
        CachedImage kaydet_loading;
        /// <summary>
        /// A photo action panel: ekle_func shows it, and genel_tap_func or any finished camera or
        /// gallery action hides it.
        /// </summary>
        Xamarin.Forms.PancakeView.PancakeView MyDraggableView;
        public string HeadingText { get { return "Sevkiyat"; } }
        public System.Windows.Input.ICommand BackCommand { get; set; }
        public System.Windows.Input.ICommand EkleCommand { get; set; }
        public System.Windows.Input.ICommand genel_TapCommand { get; set; }
        public System.Windows.Input.ICommand listenumarasitextchanged_command { get; set; }
        public System.Windows.Input.ICommand kaydetclick_command { get; set; }
        public System.Windows.Input.ICommand fotocek_Command { get; set; }
        public System.Windows.Input.ICommand fotosec_Command { get; set; }

        /// <summary>
        /// Fixed toolbar flags for this page: back and add are shown and search is not.
        /// </summary>
        public bool geri_visible { get { return true; } }
        public bool ara_visible { get { return false; } }
        public bool eklesil_visible { get { return true; } }

        /// <summary>
        /// Editable rows. The form is padded with blank irsaliyemodel items up to ten, and only
        /// rows whose direk is non-empty are sent on save.
        /// </summary>
        private ObservableCollection<irsaliyemodel> _irsaliyeler = new ObservableCollection<irsaliyemodel>();
        public ObservableCollection<irsaliyemodel> irsaliyeler
        {
            get { return _irsaliyeler; }
            set { if (_irsaliyeler != value) { _irsaliyeler = value; OnPropertyChanged("irsaliyeler"); } }
        }
        /// <summary>
        /// Holds both server photos and device photos; kaydet_func uploads only the items that
        /// carry imageArray.
        /// </summary>
        private ObservableCollection<sevkiyatfotograflarmodel> _fotograflar = new ObservableCollection<sevkiyatfotograflarmodel>();
        public ObservableCollection<sevkiyatfotograflarmodel> fotograflar
        {
            get { return _fotograflar; }
            set { if (_fotograflar != value) { _fotograflar = value; OnPropertyChanged("fotograflar"); } }
        }
        private sevkiyatfotograflarmodel _SelectedFoto;
        public sevkiyatfotograflarmodel SelectedFoto
        {
            get { return _SelectedFoto; }
            set
            {
                _SelectedFoto = value;
                OnPropertyChanged("SelectedFoto");
                if (value != null)
                {
                    // Pushed on the injected _navigation without awaiting, so the selection below
                    // is cleared immediately.
                    _navigation.PushModalAsync(new FotografDetayView(value.url));
                    // Setting null re-enters this setter, raises PropertyChanged again and stops
                    // at the null check, leaving nothing selected.
                    SelectedFoto = null;
                }
            }
        }

        public SevkiyatEkleViewModel(SevkiyatEkleView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            BackCommand = new Command(back_func);
            EkleCommand = new Command(ekle_func);
            genel_TapCommand = new Command(genel_tap_func);
            listenumarasitextchanged_command = new Command(listenumarasi_textchanged_func);
            kaydetclick_command = new Command(kaydet_func);
            fotocek_Command = new Command(fotocek_func);
            fotosec_Command = new Command(fotosec_func);
            dtp = view.FindByName<DatePicker>("dtp");
            listenumarasi_entry = view.FindByName<Entry>("listenumarasi_entry");
            listenumarasi_loading = view.FindByName<CachedImage>("listenumarasi_loading");
            yuklenici_lbl = view.FindByName<Label>("yuklenici_lbl");
            irsaliyeid_lbl = view.FindByName<Label>("irsaliyeid_lbl");
            gidecegi_il_ilce_entry = view.FindByName<Entry>("gidecegi_il_ilce_entry");
            onplaka_entry = view.FindByName<Entry>("onplaka_entry");
            kaydet_btn = view.FindByName<Button>("kaydet_btn");
            kaydet_loading = view.FindByName<CachedImage>("kaydet_loading");
            MyDraggableView = view.FindByName<Xamarin.Forms.PancakeView.PancakeView>("MyDraggableView");

            // No item means a new record. irsaliyeid_lbl keeps whatever text the view gave it, and
            // that text is sent as irsaliye_id on save.
            if (view.item == null)
            {
                dtp.Date = DateTime.Today;
                for (int i = 0; i < 10; i++)
                {
                    irsaliyeler.Add(new irsaliyemodel());
                }
            }
            else
            {
                // The id has to be in the label before the two loaders start, because both read
                // irsaliyeid_lbl.Text to build their queries.
                irsaliyeid_lbl.Text = view.item.irsaliye_id;
                // Neither call is awaited, so the header and rows and the photos can arrive in
                // either order.
                irsaliyeyi_yukle();
                fotograflari_yukle();
            }
        }

        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }

        void ekle_func()
        {
            MyDraggableView.IsVisible = true;
        }

        void genel_tap_func()
        {
            MyDraggableView.IsVisible = false;
        }

        async void fotocek_func()
        {
            // A cancelled capture returns null and adds nothing; the panel closes either way.
            var foto = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());
            if (foto != null)
            {
                foto_ekle(foto.Path);
            }
            MyDraggableView.IsVisible = false;
        }

        async void fotosec_func()
        {
            // Works like the camera path, but picks an existing image from the gallery.
            var foto = await CrossMedia.Current.PickPhotoAsync();
            if (foto != null)
            {
                foto_ekle(foto.Path);
            }
            MyDraggableView.IsVisible = false;
        }

        /// <summary>
        /// A device photo uses its file path as both url and thumb_url, so FotografDetayView opens
        /// the local file, and its bytes go into imageArray for upload.
        /// </summary>
        void foto_ekle(string path)
        {
            fotograflar.Add(new sevkiyatfotograflarmodel
            {
                thumb_url = path,
                url = path,
                imageArray = Services.ApiServices.ConvertImageToByteArray(path)
            });
        }

        /// <summary>
        /// Loads the irsaliye whose id is in irsaliyeid_lbl. The header fields come from the first
        /// returned row, and each row with a non-null direk is added to irsaliyeler.
        /// </summary>
        async void irsaliyeyi_yukle()
        {
            var internetkontrol = await Helpers.NetworkAccessCheck.check();
            if (internetkontrol)
            {
                HttpClient client = new HttpClient();
                try
                {
                    var message = await client.GetAsync(AppSettings.ApiUrl + "irsaliyeler/irsaliye_getir?irsaliye_id=" + irsaliyeid_lbl.Text);
                    var content = await message.Content.ReadAsStringAsync();
                    var ilk = new irsaliyemodelrootobject();
                    if (content != "" && Services.ApiServices.isValidJSON(content))
                    {
                        ilk = JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            // tarih is parsed under the current culture. A string that cannot be
                            // read throws into the catch below, before any row is added.
                            dtp.Date = Convert.ToDateTime(ilk.content[0].tarih);
                            listenumarasi_entry.Text = ilk.content[0].listenumarasi;
                            yuklenici_lbl.Text = ilk.content[0].Yuklenici;
                            gidecegi_il_ilce_entry.Text = ilk.content[0].gidecegi_il_ilce;
                            onplaka_entry.Text = ilk.content[0].on_plaka;
                            for (int i = 0; i < ilk.content.Count; i++)
                            {
                                // A row with a null direk adds no line, although if it comes first
                                // it still supplies the header fields above.
                                if (ilk.content[i].direk != null)
                                {
                                    irsaliyeler.Add(ilk.content[i]);
                                }
                            }
                        }
                        // boş satırlar 10'a kadar
                        while (irsaliyeler.Count < 10)
                        {
                            // Padding runs for any valid JSON body, even when status is false. For
                            // example, three loaded rows get seven blank ones after them, while
                            // twelve loaded rows get none.
                            irsaliyeler.Add(new irsaliyemodel());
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
        /// Appends the irsaliye's server photos after prefixing AppSettings.RootUrl to each url and
        /// thumb_url, so FotografDetayView and the thumbnails receive full addresses.
        /// </summary>
        async void fotograflari_yukle()
        {
            var internetkontrol = await Helpers.NetworkAccessCheck.check();
            if (internetkontrol)
            {
                HttpClient client = new HttpClient();
                try
                {
                    var message = await client.GetAsync(AppSettings.ApiUrl + "irsaliyeler/fotograflar?irsaliye_id=" + irsaliyeid_lbl.Text);
                    var content = await message.Content.ReadAsStringAsync();
                    var ilk = new sevkiyatfotograflarmodelrootobject();
                    if (content != "" && Services.ApiServices.isValidJSON(content))
                    {
                        ilk = JsonConvert.DeserializeObject<sevkiyatfotograflarmodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            for (int i = 0; i < ilk.content.Count; i++)
                            {
                                // The prefix is added once per load. The items are added as
                                // deserialized, so their imageArray is whatever the response
                                // carried.
                                ilk.content[i].url = AppSettings.RootUrl + ilk.content[i].url;
                                ilk.content[i].thumb_url = AppSettings.RootUrl + ilk.content[i].thumb_url;
                                fotograflar.Add(ilk.content[i]);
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

        async void listenumarasi_textchanged_func()
        {
            // The lookup runs on every text change but queries only when the text is exactly nine
            // characters. Null text or any other length clears yuklenici_lbl, so typing a tenth
            // character also blocks saving.
            if (listenumarasi_entry.Text?.Length == 9)
            {
                listenumarasi_loading.IsVisible = true;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    HttpClient client = new HttpClient();
                    try
                    {
                        // The number is escaped with Uri.EscapeDataString before it goes into the
                        // query string.
                        var message = await client.GetAsync(AppSettings.ApiUrl + "siparisler/siparis_getir?listenumarasi=" + Uri.EscapeDataString(listenumarasi_entry.Text));
                        var content = await message.Content.ReadAsStringAsync();
                        var ilk = new siparislermodelrootobject();
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = JsonConvert.DeserializeObject<siparislermodelrootobject>(content);
                            if (ilk.status == true)
                            {
                                // yuklenici_lbl is filled from the first returned order. A
                                // non-empty label is the only listenumarasi check that kaydet_func
                                // makes.
                                yuklenici_lbl.Text = ilk.content[0].Yuklenici;
                            }
                            else
                            {
                                // Clearing the label means a number with no matching order cannot
                                // be saved.
                                yuklenici_lbl.Text = "";
                                await App.Current.MainPage.DisplayAlert("Hata", "Bu Liste Numarasına Ait Sipariş Bulunamadı.", "Tamam");
                            }
                        }
                        else
                        {
                            // On an unusable body, yuklenici_lbl keeps whatever text it had
                            // before.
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
                // Hidden after every nine-character attempt, whatever its outcome.
                listenumarasi_loading.IsVisible = false;
            }
            else
            {
                yuklenici_lbl.Text = "";
            }
        }

        /// <summary>
        /// Checks yuklenici_lbl first and onplaka_entry second, alerting only for the first missing
        /// value, and posts only when both are present.
        /// </summary>
        async void kaydet_func()
        {
            if (string.IsNullOrEmpty(yuklenici_lbl.Text))
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Lütfen geçerli bir liste numarası giriniz.", "Tamam");
            }
            else if (string.IsNullOrEmpty(onplaka_entry.Text))
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Lütfen ön plaka giriniz.", "Tamam");
            }
            else
            {
                kaydet_btn.IsVisible = false;
                kaydet_loading.IsVisible = true;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    // Builds one JSON body: the date as yyyy-MM-dd, rows reduced to direk,
                    // aciklama and adet where direk is non-empty, and photos reduced to
                    // imageArray, which Json.NET writes as a base64 string.
                    var json_for_httpclient = JsonConvert.SerializeObject(
                    new
                    {
                        irsaliye_id = irsaliyeid_lbl.Text,
                        tarih = dtp.Date.ToString("yyyy-MM-dd"),
                        listenumarasi = listenumarasi_entry.Text,
                        gidecegi_il_ilce = gidecegi_il_ilce_entry.Text,
                        on_plaka = onplaka_entry.Text,
                        satirlar = irsaliyeler.Where(x => !string.IsNullOrEmpty(x.direk)).Select(x => new { x.direk, x.aciklama, x.adet }),
                        fotograflar = fotograflar.Where(x => x.imageArray != null).Select(x => new { x.imageArray })
                    });

                    HttpClient client = new HttpClient();
                    try
                    {
                        var httpcontent = new StringContent(json_for_httpclient, Encoding.UTF8, "application/json");
                        // The reply is read as an irsaliyemodelrootobject only to check status.
                        var response = await client.PostAsync(AppSettings.ApiUrl + "irsaliyeler/kaydet", httpcontent);
                        var content = await response.Content.ReadAsStringAsync();
                        var ilk = new irsaliyemodelrootobject();
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                            if (ilk.status == true)
                            {
                                await App.Current.MainPage.DisplayAlert("Başarılı", "Sevkiyat Bilgileri Başarılı Şekilde Kaydedilmiştir.", "Tamam");
                                // The success alert is awaited before the modal page is popped, so
                                // the user sees it first.
                                await App.Current.MainPage.Navigation.PopModalAsync();
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar Deneyiniz", "Tamam");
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
                // Runs after every save attempt, including after the page has been popped on
                // success.
                kaydet_btn.IsVisible = true;
                kaydet_loading.IsVisible = false;
            }
        }
    }
}
