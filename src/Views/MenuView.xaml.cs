using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ERP_app.ViewModels;

namespace ERP_app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentPage
    {
        private MenuViewModel vm; //sayfa da bir viewmodel tanımlıyoruz. İçine Mevcut sayfayı ve Navigasyonu gönderiyoruz.
        public MenuView()
        {
            InitializeComponent();
            vm = new MenuViewModel(this, Navigation); //viewmodel class ından bir new oluşturuyoruz parametre olarak mevcut sayfayı ve Navigasyonu giriyoruz.
            // Set after InitializeComponent, so the bindings declared in XAML resolve against this
            // view model once it exists.
            this.BindingContext = vm; //viewmodeli bu sayfaya basıyoruz.
        }
    }
}
