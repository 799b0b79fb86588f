/*
 * View model for the photo detail modal: it exposes a fixed heading and a back command, and keeps
 * the view and navigation it was given. Going back pops the top modal page from the application's
 * main page.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace ERP_app.ViewModels
{
    public class FotografDetayViewModel : BaseViewModel
    {

        FotografDetayView view;
        Xamarin.Forms.INavigation _navigation;
        public string HeadingText { get { return "Fotoğraf"; } }
        public System.Windows.Input.ICommand BackCommand { get; set;}
        public FotografDetayViewModel(FotografDetayView vw, Xamarin.Forms.INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            BackCommand = new Command(back_func);
        }

        void back_func()
        {
            App.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
