/*
 * Builds the XAML, opens MainPage inside a NavigationPage and keeps one static kullanici shared
 * across the app.
 */
using ERP_app.Models;
using Xamarin.Forms;

namespace ERP_app
{
    public partial class App : Application
    {
        public static kullanicilarmodel kullanici;

        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new MainPage());
        }
    }
}
