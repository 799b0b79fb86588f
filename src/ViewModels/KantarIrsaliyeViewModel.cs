/*
 * Shows and edits one waybill chosen on the shipment list. The constructor finds the labels,
 * entries, save button and loading image by name, fills the header labels from the item the view
 * carries, and starts loading the waybill's details from the API. The waybill id placed in its
 * label is what both the load request and the save request read back, so that label is state
 * shared between them. Saving sends the edited weight and waybill number with a PUT and reports
 * the result in an alert.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;
using System.Net.Http;

namespace ERP_app.ViewModels
{
    public class KantarIrsaliyeViewModel : BaseViewModel
    {

        KantarIrsaliyeView view;
        Xamarin.Forms.INavigation _navigation;
        Label listenumarasi_lbl;
        Label irsaliyeid_lbl;
        Label sevktarihi_lbl;
        Label yuklenici_lbl;
        Label onplaka_lbl;
        Label gidecegi_il_ilce_lbl;
        Entry agirlik_entry;
        Entry irsaliyeno_entry;
        Button kaydet_btn;
        CachedImage kaydet_loading;
        public System.Windows.Input.ICommand BackCommand { get; set;}
        /// <summary>
        /// Waybill rows returned by the detail request, each numbered from 1 in index_text.
        /// </summary>
        public ObservableCollection<irsaliyemodel> irsaliyeler
        {
            get { return _irsaliyeler; }
            set { if (_irsaliyeler != value) { _irsaliyeler = value; OnPropertyChanged("irsaliyeler"); } }
        }
        private ObservableCollection<irsaliyemodel> _irsaliyeler = new ObservableCollection<irsaliyemodel>();
        public string HeadingText { get { return "İrsaliye"; } }

        public bool ara_visible { get { return false; } }

        public System.Windows.Input.ICommand kaydetclick_command { get; set; }

        public KantarIrsaliyeViewModel(KantarIrsaliyeView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            BackCommand = new Command(back_func);
            kaydetclick_command = new Command(kaydet_func);
            listenumarasi_lbl = view.FindByName<Label>("listenumarasi_lbl");
            irsaliyeid_lbl = view.FindByName<Label>("irsaliyeid_lbl");
            sevktarihi_lbl = view.FindByName<Label>("sevktarihi_lbl");
            yuklenici_lbl = view.FindByName<Label>("yuklenici_lbl");
            onplaka_lbl = view.FindByName<Label>("onplaka_lbl");
            gidecegi_il_ilce_lbl = view.FindByName<Label>("gidecegi_il_ilce_lbl");
            agirlik_entry = view.FindByName<Entry>("agirlik_entry");
            irsaliyeno_entry = view.FindByName<Entry>("irsaliyeno_entry");

            // These assignments must come before irsaliyeyi_yukle, which builds its query from
            // irsaliyeid_lbl.Text.
            yuklenici_lbl.Text = view.item.Yuklenici;
            irsaliyeid_lbl.Text = view.item.irsaliye_id;
            onplaka_lbl.Text = view.item.on_plaka;
            gidecegi_il_ilce_lbl.Text = view.item.gidecegi_il_ilce;

            kaydet_btn = view.FindByName<Button>("kaydet_btn");
            kaydet_loading = view.FindByName<CachedImage>("kaydet_loading");
            irsaliyeyi_yukle();
        }



        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Fetches the waybill by the id shown in its label. On success the first returned row
        /// fills the list number, date, weight and waybill number fields, and every row is added to
        /// irsaliyeler. An invalid response, a thrown exception or a missing connection ends in an
        /// alert rather than escaping.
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
                        ilk = Newtonsoft.Json.JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            // The header and editable fields come from the first row only; its
                            // date string is parsed with Convert.ToDateTime and shown in the
                            // dd.MM.yyyy pattern.
                            listenumarasi_lbl.Text = ilk.content[0].listenumarasi;
                            irsaliyeid_lbl.Text = ilk.content[0].irsaliye_id;
                            sevktarihi_lbl.Text = Convert.ToDateTime(ilk.content[0].tarih).ToString("dd.MM.yyyy");
                            agirlik_entry.Text = ilk.content[0].agirlik;
                            irsaliyeno_entry.Text = ilk.content[0].irsaliye_no;

                            for (int i = 0; i < ilk.content.Count; i++)
                            {
                                // Rows are numbered from 1, so the third row gets index_text 3.
                                ilk.content[i].index_text = (i + 1);
                                irsaliyeler.Add(ilk.content[i]);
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
        /// Validates the inputs, then hides the save button and shows the loading image while the
        /// update is sent, and restores both once the request path inside this branch ends.
        /// </summary>
        async void kaydet_func()
        {
            // The weight must be non-empty and not exactly "0", and the waybill number must be
            // non-empty. A weight such as "00" still passes, because only the literal "0" is
            // rejected.
            if(!string.IsNullOrEmpty(agirlik_entry.Text) && agirlik_entry.Text != "0" && !string.IsNullOrEmpty(irsaliyeno_entry.Text))
            {
                kaydet_btn.IsVisible = false;
                kaydet_loading.IsVisible = true;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    // The body carries the waybill id read from its label together with the two
                    // edited entry values, serialized as JSON.
                    var json_for_httpclient = Newtonsoft.Json.JsonConvert.SerializeObject(
                   new
                   {
                       irsaliye_id = irsaliyeid_lbl.Text,
                       agirlik = agirlik_entry.Text,
                       irsaliye_no = irsaliyeno_entry.Text
                   });

                    HttpClient client = new HttpClient();
                    try
                    {
                        var httpcontent = new StringContent(json_for_httpclient, Encoding.UTF8, "application/json");
                        var response = await client.PutAsync(AppSettings.ApiUrl + "irsaliyeler/guncelle", httpcontent);
                        var content = await response.Content.ReadAsStringAsync();
                        var ilk = new irsaliyemodelrootobject();
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = Newtonsoft.Json.JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                            // Success is judged by the status field in the response body, not by
                            // the HTTP status code. A false status shows the same generic error as
                            // an unreadable response.
                            if (ilk.status == true)
                            {
                                await App.Current.MainPage.DisplayAlert("Başarılı", "İrsaliye Bilgileri Başarılı Şekilde Güncellenmiştir.", "Tamam");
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
                // Reached after success, a false status, a caught exception or a missing
                // connection, so the button comes back for another try.
                kaydet_btn.IsVisible = true;
                kaydet_loading.IsVisible = false;
            }else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Lütfen İrsaliye Numarası (son 4 rakam) ve Ağırlık Giriniz.", "Tamam");
            }
        }
    }
}
