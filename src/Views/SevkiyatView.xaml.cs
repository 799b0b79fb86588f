/*
 * Creates a SevkiyatViewModel from the page and its Navigation and binds the page to it. Each time
 * the page appears, vm.irsaliyeler is emptied and page is reset to 0 before irsaliyeleri_yukle
 * runs.
 */
using ERP_app.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SevkiyatView : ContentPage
	{
		public SevkiyatViewModel vm;
		public SevkiyatView()
		{
			InitializeComponent();

			vm = new SevkiyatViewModel(this, this.Navigation);
			this.BindingContext = vm;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// geri dönüldüğünde liste baştan yüklenir
			vm.irsaliyeler.Clear();
			vm.page = 0;
			vm.irsaliyeleri_yukle();
		}
	}
}
