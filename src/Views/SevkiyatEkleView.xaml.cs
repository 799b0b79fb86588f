/*
 * Builds a page that keeps the optional irsaliyemodel it is given and binds to a
 * SevkiyatEkleViewModel created from the page and its navigation.
 */
using FFImageLoading.Forms;
using ERP_app.Models;
using ERP_app.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SevkiyatEkleView : ContentPage
    {
        private SevkiyatEkleViewModel vm;
        public irsaliyemodel item;
        public SevkiyatEkleView(irsaliyemodel it = null)
        {
            InitializeComponent();
            item = it;
            // item is set first, so the page passed here already holds the caller's value, or null
            // when none was given.
            vm = new SevkiyatEkleViewModel(this, Navigation);
            this.BindingContext = vm;
        }
    }
}
