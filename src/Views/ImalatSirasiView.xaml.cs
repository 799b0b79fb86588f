/*
 * Code-behind for a compiled XAML page that creates its view model from the page and its
 * navigation, then binds to it.
 */
using ERP_app.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImalatSirasiView : ContentPage
    {
        public ImalatSirasiViewModel vm;
        public ImalatSirasiView()
        {
            InitializeComponent();
            vm = new ImalatSirasiViewModel(this, Navigation);
            // Set after InitializeComponent, so the XAML-built child elements inherit this view
            // model as their binding context.
            BindingContext = vm;
        }
    }
}
