/*
 * Loads the production order list from the API once, when the view model is built, and exposes it
 * as an observable collection for the view to bind to. The constructor wires the back command and
 * starts the load without awaiting it, so items arrive in the collection after construction. Fixed
 * visibility flags tell the shared header which buttons to show, and only back is visible.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace ERP_app.ViewModels
{
    public class ImalatSirasiViewModel : BaseViewModel
    {

        ImalatSirasiView view;
        Xamarin.Forms.INavigation _navigation;
        Xamarin.Forms.ListView lv;
        /// <summary>
        /// Nonzero while a load is under way. imalatsirasini_yukle does nothing if it is set, and
        /// clears it when finished.
        /// </summary>
        int async_kontrol = 0;
        public string HeadingText { get { return "Imalat Sırası"; } }
        public System.Windows.Input.ICommand BackCommand { get; set; }
        public System.Windows.Input.ICommand TappedCommand { get; set; }

        public bool geri_visible { get { return true; } }
        public bool ara_visible { get { return false; } }
        public bool onay_visible { get { return false; } }
        public bool eklesil_visible { get { return false; } }
        private ObservableCollection<imalatsirasimodel> _imalatsirasi = new ObservableCollection<imalatsirasimodel>();
        public ObservableCollection<imalatsirasimodel> imalatsirasi
        {
            get { return _imalatsirasi; }
            set { if (_imalatsirasi != value) { _imalatsirasi = value; OnPropertyChanged("imalatsirasi"); } }
        }

        public ImalatSirasiViewModel(ImalatSirasiView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;


            BackCommand = new Command(back_func);
            imalatsirasini_yukle();
        }

        /// <summary>
        /// Checks connectivity, fetches the list and appends each entry to imalatsirasi. An empty
        /// or invalid response, a thrown exception or a missing connection is shown to the user in
        /// an alert. A response whose status is false adds nothing and shows no alert.
        /// </summary>
        async void imalatsirasini_yukle()
        {
            if (async_kontrol == 0)
            {
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    async_kontrol++;
                    HttpClient client = new HttpClient();
                    try
                    {
                        var message = await client.GetAsync(AppSettings.ApiUrl + "imalatsirasi/getir");
                        var content = await message.Content.ReadAsStringAsync();
                        var ilk = new imalatsirasimodelrootobject();
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = Newtonsoft.Json.JsonConvert.DeserializeObject<imalatsirasimodelrootobject>(content);
                            if (ilk.status == true)
                            {
                                for (int i = 0; i < ilk.content.Count; i++)
                                {
                                    // Contractor names longer than 25 characters are cut to their
                                    // first 25 and get an ellipsis, so a 30-character name becomes
                                    // 28 characters. A name of exactly 25 characters is kept as
                                    // is.
                                    if (ilk.content[i].Yuklenici.Length > 25)
                                    {
                                        ilk.content[i].Yuklenici = ilk.content[i].Yuklenici.Substring(0, 25) + "...";
                                    }
                                    imalatsirasi.Add(ilk.content[i]);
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
                // Cleared on both the connected and the offline path, so a later call can load
                // again.
                async_kontrol = 0;
            }

        }
        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
