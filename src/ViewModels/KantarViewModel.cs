/*
 * Shows the shipment waybill list with paging and optional filters. Filter values are read from
 * labels on the view, and the search command opens a filter popup that is handed the view. Each
 * load appends one page of results to irsaliyeler. When the last loaded row scrolls into view and
 * no load is running, the next page is requested. Tapping a row opens that waybill's detail page
 * modally.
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
    public class KantarViewModel : BaseViewModel
    {

        KantarView view;
        Xamarin.Forms.INavigation _navigation;
        /// <summary>
        /// Nonzero while irsaliyeleri_yukle is running. It blocks overlapping loads and also stops
        /// Handle_ItemAppearing from requesting another page in the meantime.
        /// </summary>
        int async_kontrol = 0;
        Xamarin.Forms.ListView lv;
        /// <summary>
        /// Zero-based page number sent to the API. It starts at 0, and within this class only
        /// Handle_ItemAppearing advances it. It is public, so code outside this class can also set
        /// it.
        /// </summary>
        public int page;
        Label listenumarasi_ara_lbl;
        Label onplaka_ara_lbl;
        Label yuklenici_ara_lbl;
        Label gidecegiililce_ara_lbl;
        public string HeadingText { get { return "Sevkiyatlar"; } }
        public System.Windows.Input.ICommand BackCommand { get; set;}
        public System.Windows.Input.ICommand TappedCommand { get; set;}
        public System.Windows.Input.ICommand AraCommand { get; set;}

        public bool geri_visible { get { return true; } }
        public bool ara_visible { get { return true; } }
        public bool onay_visible { get { return false; } }
        public bool eklesil_visible { get { return false; } }
        private ObservableCollection<irsaliyemodel> _irsaliyeler = new ObservableCollection<irsaliyemodel>();
        public ObservableCollection<irsaliyemodel> irsaliyeler
        {
            get { return _irsaliyeler; }
            set { if (_irsaliyeler != value) { _irsaliyeler = value; OnPropertyChanged("irsaliyeler"); } }
        }

        public KantarViewModel(KantarView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;


            BackCommand = new Command(back_func);
            TappedCommand = new Command(tapped_func);
            AraCommand = new Command(ara_func);
            lv = view.FindByName<ListView>("sevkiyatlar_lv");
            lv.ItemAppearing += Handle_ItemAppearing;
            listenumarasi_ara_lbl = view.FindByName<Label>("listenumarasi_ara_lbl");
            onplaka_ara_lbl = view.FindByName<Label>("onplaka_ara_lbl");
            yuklenici_ara_lbl = view.FindByName<Label>("yuklenici_ara_lbl");
            gidecegiililce_ara_lbl = view.FindByName<Label>("gidecegiililce_ara_lbl");
            irsaliyeleri_yukle();
        }

        void ara_func()
        {
            PopupNavigation.Instance.PushAsync(new PopupViews.SevkiyatFiltrePopup(view), true);
        }
        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }


        /// <summary>
        /// The tapped row arrives as the command parameter and is passed to the detail view, whose
        /// view model reads the waybill from it.
        /// </summary>
        async void tapped_func(object sender)
        {
            var item = sender as irsaliyemodel;
            await _navigation.PushModalAsync(new KantarIrsaliyeView(item));
        }

        /// <summary>
        /// Public, so it can be called from outside the class. The guard is set before the
        /// connectivity check, so a second call made during any part of the load returns without
        /// doing anything.
        /// </summary>
        public async void irsaliyeleri_yukle()
        {
            if (async_kontrol == 0)
            {
                async_kontrol++;
                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    // Each filter label whose text is not the empty string adds an escaped query
                    // parameter after the page parameter. For example, a plate filter of "A B"
                    // adds &on_plaka=A%20B.
                    string filtre = "";
                    if (listenumarasi_ara_lbl.Text != "")
                    {
                        filtre = filtre + "&listenumarasi=" + Uri.EscapeDataString(listenumarasi_ara_lbl.Text);
                    }
                    if (onplaka_ara_lbl.Text != "")
                    {
                        filtre = filtre + "&on_plaka=" + Uri.EscapeDataString(onplaka_ara_lbl.Text);
                    }
                    if (yuklenici_ara_lbl.Text != "")
                    {
                        filtre = filtre + "&yuklenici=" + Uri.EscapeDataString(yuklenici_ara_lbl.Text);
                    }
                    if (gidecegiililce_ara_lbl.Text != "")
                    {
                        filtre = filtre + "&gidecegi_il_ilce=" + Uri.EscapeDataString(gidecegiililce_ara_lbl.Text);
                    }



                    HttpClient client = new HttpClient();
                    try
                    {
                        var message = await client.GetAsync(AppSettings.ApiUrl + "irsaliyeler/tum_irsaliyeler?page=" + page.ToString() + filtre);
                        var content = await message.Content.ReadAsStringAsync();
                        var ilk = new irsaliyemodelrootobject();
                        
                        if (content != "" && Services.ApiServices.isValidJSON(content))
                        {
                            ilk = Newtonsoft.Json.JsonConvert.DeserializeObject<irsaliyemodelrootobject>(content);
                            if (ilk.status == true)
                            {
                                // Each row's date string is parsed and stored in tarih_text in the
                                // dd.MM.yyyy pattern. The row is then appended, so rows from
                                // earlier pages stay in the list.
                                for (int i = 0; i < ilk.content.Count; i++)
                                {
                                    ilk.content[i].tarih_text = Convert.ToDateTime(ilk.content[i].tarih).ToString("dd.MM.yyyy");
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
                async_kontrol = 0;
            }

        }

        /// <summary>
        /// Drives endless scrolling. For example, with 20 rows loaded, the row at index 19
        /// appearing moves page from 0 to 1 and loads the next batch. Nothing happens while a load
        /// is running.
        /// </summary>
        void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.ItemIndex == irsaliyeler.Count - 1 && async_kontrol == 0)
            {
                page = page + 1;
                irsaliyeleri_yukle();
            }

        }
    }
}
