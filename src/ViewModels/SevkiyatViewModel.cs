/*
 * Loads irsaliye records page by page from the API and appends them to an observable collection
 * that the page's ListView shows. The constructor wires three commands and subscribes to the
 * list's ItemAppearing event. When the last loaded row appears, the handler bumps page and calls
 * irsaliyeleri_yukle for the next page. The async_kontrol counter is a shared busy flag that keeps
 * more than one load from running at once. Tapping a row, or the add command, pushes
 * SevkiyatEkleView modally, with or without the tapped record.
 */
using ERP_app.Models;
using ERP_app.Views;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class SevkiyatViewModel : BaseViewModel
    {

        SevkiyatView view;
        Xamarin.Forms.INavigation _navigation;
        /// <summary>
        /// Holds 0 while idle and 1 from the start of irsaliyeleri_yukle until its end. Both the
        /// loader and Handle_ItemAppearing check it, so rows that appear during a load request
        /// nothing.
        /// </summary>
        int async_kontrol = 0;
        Xamarin.Forms.ListView lv;
        /// <summary>
        /// Page index sent as the page query value. It starts at 0, and in this class only
        /// Handle_ItemAppearing advances it.
        /// </summary>
        public int page;
        public string HeadingText { get { return "Sevkiyatlar"; } }
        public System.Windows.Input.ICommand BackCommand { get; set; }
        public System.Windows.Input.ICommand TappedCommand { get; set; }
        public System.Windows.Input.ICommand EkleCommand { get; set; }

        public bool geri_visible { get { return true; } }
        public bool ara_visible { get { return false; } }
        public bool eklesil_visible { get { return true; } }
        private ObservableCollection<irsaliyemodel> _irsaliyeler = new ObservableCollection<irsaliyemodel>();
        public ObservableCollection<irsaliyemodel> irsaliyeler
        {
            get { return _irsaliyeler; }
            set { if (_irsaliyeler != value) { _irsaliyeler = value; OnPropertyChanged("irsaliyeler"); } }
        }

        public SevkiyatViewModel(SevkiyatView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;

            BackCommand = new Command(back_func);
            TappedCommand = new Command(tapped_func);
            EkleCommand = new Command(ekle_func);
            // The view must already contain a ListView named sevkiyatlar_lv when this constructor
            // runs, because its event is subscribed straight away.
            lv = view.FindByName<ListView>("sevkiyatlar_lv");
            lv.ItemAppearing += Handle_ItemAppearing;
        }

        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }

        async void ekle_func()
        {
            await _navigation.PushModalAsync(new SevkiyatEkleView());
        }

        async void tapped_func(object sender)
        {
            // The command parameter is the tapped row. Anything that is not an irsaliyemodel
            // becomes null before it is handed to SevkiyatEkleView.
            var item = sender as irsaliyemodel;
            await _navigation.PushModalAsync(new SevkiyatEkleView(item));
        }

        public async void irsaliyeleri_yukle()
        {
            if (async_kontrol == 0)
            {
                async_kontrol++;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    HttpClient client = new HttpClient();
                    try
                    {
                        var message = await client.GetAsync(AppSettings.ApiUrl + "irsaliyeler/tum_irsaliyeler?page=" + page.ToString());
                        var content = await message.Content.ReadAsStringAsync();
                        var ilk = new irsaliyemodelrootobject();
                        // An empty or non-JSON body shows the generic error alert. A parsed reply
                        // whose status is not true adds nothing and shows no alert.
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                            if (ilk.status == true)
                            {
                                for (int i = 0; i < ilk.content.Count; i++)
                                {
                                    // tarih is parsed with Convert.ToDateTime under the current
                                    // culture and reduced to day.month.year text for display. An
                                    // unparseable string throws and lands in the catch below,
                                    // after the earlier rows of this page were already added.
                                    ilk.content[i].tarih_text = Convert.ToDateTime(ilk.content[i].tarih).ToString("dd.MM.yyyy");
                                    // Rows are appended, never replaced, so the collection grows
                                    // by one page per successful load.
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
                // Cleared only after any alert has been awaited, so the flag stays set while an
                // alert is open.
                async_kontrol = 0;
            }
        }

        void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With ten rows loaded (indices 0 to 9), the appearance of row 9 moves page from 0 to
            // 1 and loads it. The page number stays advanced even if that load fails or returns no
            // rows.
            if (e.ItemIndex == irsaliyeler.Count - 1 && async_kontrol == 0)
            {
                page = page + 1;
                irsaliyeleri_yukle();
            }
        }
    }
}
