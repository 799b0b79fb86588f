/*
 * Edits the list filter of a KantarView, whose four labels listenumarasi_ara_lbl, onplaka_ara_lbl,
 * yuklenici_ara_lbl and gidecegiililce_ara_lbl hold the filter text. The constructor copies those
 * labels into the popup's entries. filtrele_func writes the entries back, empties vm.irsaliyeler,
 * sets vm.page to 0, calls irsaliyeleri_yukle and then pops the popup. The labels are therefore
 * the filter state that the popup and the view share.
 */
using ERP_app.Views;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ERP_app.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SevkiyatFiltrePopup : PopupPage
    {
        KantarView view;
        public SevkiyatFiltrePopup(KantarView vw)
        {
            InitializeComponent();
            view = vw;
            listenumarasi_entry.Text = view.FindByName<Label>("listenumarasi_ara_lbl").Text;
            onplaka_entry.Text = view.FindByName<Label>("onplaka_ara_lbl").Text;
            yuklenici_entry.Text = view.FindByName<Label>("yuklenici_ara_lbl").Text;
            gidecegiililce_entry.Text = view.FindByName<Label>("gidecegiililce_ara_lbl").Text;
        }

        private async void filtrele_func(object sender, EventArgs e)
        {
            // The ?? "" writes an empty string rather than null for an entry that was left empty.
            view.FindByName<Label>("listenumarasi_ara_lbl").Text = listenumarasi_entry.Text ?? "";
            view.FindByName<Label>("onplaka_ara_lbl").Text = onplaka_entry.Text ?? "";
            view.FindByName<Label>("yuklenici_ara_lbl").Text = yuklenici_entry.Text ?? "";
            view.FindByName<Label>("gidecegiililce_ara_lbl").Text = gidecegiililce_entry.Text ?? "";
            view.vm.irsaliyeler.Clear();
            view.vm.page = 0;
            view.vm.irsaliyeleri_yukle();
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
