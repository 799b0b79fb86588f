/*
 * Shows the image at the given url on a page whose bindings resolve to a view model that holds
 * this page and its navigation.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotografDetayView : ContentPage
    {
        FotografDetayViewModel vm;
        public FotografDetayView(string url)
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates the XAML-named resim_image
            // element.
            resim_image.Source = url;

            vm = new FotografDetayViewModel(this, this.Navigation);
            BindingContext = vm;
        }
    }
}
