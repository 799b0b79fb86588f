/*
 * Tabbed page bound to a view model built with the page and its navigation, and forcing an "L"
 * prefix on entry text.
 */
namespace ERP_app.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class SahaRaporuView : global::Xamarin.Forms.TabbedPage {
        
        private ERP_app.ViewModels.SahaRaporuViewModel vm;
        
        public SahaRaporuView() {
            this.InitializeComponent();
            vm = new ViewModels.SahaRaporuViewModel(this, this.Navigation);
            this.BindingContext = vm;
        }
        
        private void Entry_TextChanged(object sender, TextChangedEventArgs e) {
            var entry = sender as Entry;
            // Typing "5" into an empty entry becomes "L5". That assignment raises TextChanged
            // again, but the length is then 2, so the handler does not loop.
            if (entry.Text.Length == 1 && entry.Text.Substring(0, 1) != "L")
            {
                entry.Text = "L" + entry.Text;
            }
            
        }
    }
}
