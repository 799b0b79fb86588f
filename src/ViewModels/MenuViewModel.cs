/*
 * Turns menu taps into page navigation: each of five bindable commands runs a handler that pushes
 * a new page modally onto the injected INavigation. The shipment and scale handlers first compare
 * a field of App.kullanici with "Yetkili" and show an alert instead of navigating when it does not
 * match.
 */
using ERP_app.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        MenuView view;

        public ICommand sevkiyat_click { get; set; }
        public ICommand kantar_click { get; set; }
        public ICommand poz_click { get; set; }
        public ICommand imalatsirasi_click { get; set; }
        public ICommand saharaporu_click { get; set; }

        INavigation _navigation;
        /// <summary>
        /// The navigation passed in must belong to the page that hosts this menu, because every
        /// handler pushes its modal page onto it.
        /// </summary>
        public MenuViewModel(MenuView vw, INavigation navigation)
        {
            sevkiyat_click = new Command(sevkiyat_click_function);
            kantar_click = new Command(kantar_click_function);
            poz_click = new Command(poz_click_function);
            imalatsirasi_click = new Command(imalatsirasi_click_function);
            saharaporu_click = new Command(saharaporu_click_function);
            view = vw;
            _navigation = navigation;
        }



        /// <summary>
        /// Like the poz and imalat handlers, this opens its page without any permission check.
        /// </summary>
        async void saharaporu_click_function()
        {



            await _navigation.PushModalAsync(new SahaRaporuView());

        }



        async void sevkiyat_click_function()
        {
            // The == comparison is exact and case-sensitive, so any other value, including null,
            // leads to the alert.
            if(App.kullanici.Sevkiyat== "Yetkili")
            {
                await _navigation.PushModalAsync(new SevkiyatView());
            }
           
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Hata", "Buraya girmek için yetkiniz bulunmamaktadır.", "Tamam");
            }
        }

        async void kantar_click_function()
        {
            // The same rule applies here, using the Kantar field instead.
            if (App.kullanici.Kantar == "Yetkili")
            {
                await _navigation.PushModalAsync(new KantarView());
            }

            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Hata", "Buraya girmek için yetkiniz bulunmamaktadır.", "Tamam");
            }
        }


        async void poz_click_function()
        {
           
            await _navigation.PushModalAsync(new PoznoView());
        }


        async void imalatsirasi_click_function()
        {
            await _navigation.PushModalAsync(new ImalatSirasiView());
        }
    }
}
