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
            var i = sender as Entry;
            if (i.Text.Length == 1 && i.Text.Substring(0, 1) != "L")
            {
                i.Text = "L" + i.Text;
            }
            
        }
    }
}
