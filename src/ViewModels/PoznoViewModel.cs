/*
 * Looks up one poz by direk and pozno through the API and shows its detail fields and its
 * uretilenler rows. The constructor wires BackCommand and ara_click and looks up the entries, the
 * search button and the loading image by name just once. The view must therefore have created
 * those named elements before it constructs this view model. ara_func checks both inputs and swaps
 * the button for the loading image during the request. It then fills or blanks the bound fields
 * from the response and reports each failure through an alert on the main page.
 */
using ERP_app.Models;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class PoznoViewModel : BaseViewModel
    {
        PoznoView view;
        Xamarin.Forms.INavigation _navigation;
        Entry direk_entry;
        Entry poz_entry;
        Button ara_btn;
        CachedImage ara_loading;
        public string HeadingText { get { return "Poz Arama"; } }
        public System.Windows.Input.ICommand BackCommand { get; set; }
        public System.Windows.Input.ICommand ara_click { get; set; }

        private string _malzcins;
        public string malzcins { get { return _malzcins; } set { _malzcins = value; OnPropertyChanged("malzcins"); } }
        private string _kalite;
        public string kalite { get { return _kalite; } set { _kalite = value; OnPropertyChanged("kalite"); } }
        private string _boy;
        public string boy { get { return _boy; } set { _boy = value; OnPropertyChanged("boy"); } }
        private string _birimag;
        public string birimag { get { return _birimag; } set { _birimag = value; OnPropertyChanged("birimag"); } }
        private string _note;
        public string note { get { return _note; } set { _note = value; OnPropertyChanged("note"); } }

        /// <summary>
        /// Rows from the last search. ara_func clears this same instance on every usable response
        /// and adds the new rows to it.
        /// </summary>
        private ObservableCollection<uretilenlermodel> _uretilenler = new ObservableCollection<uretilenlermodel>();
        public ObservableCollection<uretilenlermodel> uretilenler
        {
            get { return _uretilenler; }
            set { if (_uretilenler != value) { _uretilenler = value; OnPropertyChanged("uretilenler"); } }
        }

        public PoznoViewModel(PoznoView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            BackCommand = new Command(back_func);
            ara_click = new Command(ara_func);
            direk_entry = view.FindByName<Entry>("direk_entry");
            poz_entry = view.FindByName<Entry>("poz_entry");
            ara_btn = view.FindByName<Button>("ara_btn");
            ara_loading = view.FindByName<CachedImage>("ara_loading");
        }

        /// <summary>
        /// Closes the top modal page through App.Current.MainPage's navigation, not the stored
        /// _navigation. The returned task is not awaited.
        /// </summary>
        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }

        async void ara_func()
        {
            // Both entries must be non-empty. Otherwise only the reminder alert appears and the
            // button and loading image are left alone.
            if (!string.IsNullOrEmpty(direk_entry.Text) && !string.IsNullOrEmpty(poz_entry.Text))
            {
                // The button is hidden for the duration of the request and restored below once the
                // online or offline branch has finished.
                ara_btn.IsVisible = false;
                ara_loading.IsVisible = true;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    HttpClient client = new HttpClient();
                    try
                    {
                        // Both values go through Uri.EscapeDataString, so characters such as & or
                        // spaces in an entry stay inside their own query parameter.
                        var message = await client.GetAsync(AppSettings.ApiUrl + "poz/poz_getir?direk=" + Uri.EscapeDataString(direk_entry.Text) + "&pozno=" + Uri.EscapeDataString(poz_entry.Text));
                        var content = await message.Content.ReadAsStringAsync();
                        var ilk = new pozmodelrootobject();
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = JsonConvert.DeserializeObject<pozmodelrootobject>(content);
                            // The list is cleared before status is checked, so a not-found answer
                            // also removes the previous search's rows.
                            uretilenler.Clear();
                            if (ilk.status == true)
                            {
                                // The detail fields come only from the first poz_bilgisi entry.
                                malzcins = ilk.content.poz_bilgisi[0].malzcins;
                                kalite = ilk.content.poz_bilgisi[0].kalite;
                                boy = ilk.content.poz_bilgisi[0].boy;
                                birimag = ilk.content.poz_bilgisi[0].birimag;
                                note = ilk.content.poz_bilgisi[0].note;
                                for (int i = 0; i < ilk.content.uretilenler.Count; i++)
                                {
                                    // Each row gets its report date as dd.MM.yyyy text, and adet
                                    // is parsed from UretilenAdet with the invariant culture, so
                                    // "12.5" becomes 12.5 on any device locale.
                                    ilk.content.uretilenler[i].tarih_text = Convert.ToDateTime(ilk.content.uretilenler[i].ImalatRaporuTarihi).ToString("dd.MM.yyyy");
                                    ilk.content.uretilenler[i].adet = Convert.ToDouble(ilk.content.uretilenler[i].UretilenAdet, CultureInfo.InvariantCulture);
                                    uretilenler.Add(ilk.content.uretilenler[i]);
                                }
                            }
                            else
                            {
                                // The detail fields are blanked so that a failed search does not
                                // keep showing the previous poz.
                                malzcins = "";
                                kalite = "";
                                boy = "";
                                birimag = "";
                                note = "";
                                await App.Current.MainPage.DisplayAlert("Hata", "Bu Direk ve Poz Numarasına Ait Kayıt Bulunamadı.", "Tamam");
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
                // This runs after the success, not-found, error and offline paths alike, so the
                // button always comes back once a request has been tried.
                ara_btn.IsVisible = true;
                ara_loading.IsVisible = false;
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Lütfen Direk ve Poz Numarası Giriniz.", "Tamam");
            }
        }
    }
}
