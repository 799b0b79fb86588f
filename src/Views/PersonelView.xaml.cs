/*
 * Builds a tabbed page bound to a view model that receives the page and its navigation.
 */
using ERP_app.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonelView : TabbedPage
    {
        PersonelViewModel vm;
        public PersonelView()
        {
            // Runs first, so XAML-defined elements exist before the page is passed to the view
            // model.
            InitializeComponent();
            vm = new PersonelViewModel(this,Navigation);
            BindingContext = vm;
        }
      
    }
}
