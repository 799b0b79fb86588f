/*
 * Code-behind for the main page: loads its XAML, hides the navigation bar, then makes a view
 * model, given this page and its Navigation, the binding source.
 */
using ERP_app.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;

namespace ERP_app
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public ViewModels.MainPageViewModel vm;

        public MainPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            
            vm = new ViewModels.MainPageViewModel(this, Navigation);
            // XAML bindings resolve against vm once this is set.
            BindingContext = vm;
        }
    }
}
