/*
 * Builds a PoznoViewModel from the page and its Navigation, then makes it the binding source for
 * the page's XAML.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoznoView : ContentPage
    {
        PoznoViewModel vm;
        public PoznoView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the view model gets a page whose XAML-declared
            // elements already exist.
            vm = new PoznoViewModel(this, Navigation);
            BindingContext = vm;
        }
    }
}
