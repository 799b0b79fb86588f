using ERP_app.Helpers;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ERP_app.Services;
using System.Net.Http.Headers;
using ERP_app.ViewModels;
using Newtonsoft.Json;

namespace ERP_app.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class KantarView : ContentPage
	{
		public KantarViewModel vm;
		public KantarView()
		{
			InitializeComponent();

			// The view model gets this page and its Navigation, and becomes the binding context so
			// the XAML bindings resolve against it.
			vm = new KantarViewModel(this, this.Navigation);
			this.BindingContext = vm;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if(vm != null)
            {
				// On every appearance the list is emptied and the page counter reset to 0 before
				// loading, so earlier items are dropped and loading restarts from the first page.
				vm.irsaliyeler.Clear();
				vm.page = 0;
				vm.irsaliyeleri_yukle();
			}
		}
	}
}
