/*
 * Stores the passed irsaliyemodel, builds the page's controls, then binds them to a
 * KantarIrsaliyeViewModel created with this page and its navigation.
 */
using ERP_app.Models;
using ERP_app.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KantarIrsaliyeView : ContentPage
    {
        public irsaliyemodel item;
        KantarIrsaliyeViewModel vm;
        public KantarIrsaliyeView(irsaliyemodel it)
        {
            item = it;
            InitializeComponent();
            // Created after item is assigned, so item is already set when the view model receives
            // this page.
            vm = new KantarIrsaliyeViewModel(this, Navigation);
            BindingContext = vm;
        }
    }
}
