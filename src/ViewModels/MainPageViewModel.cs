/*
 * Drives the login screen. On construction it fills the user picker from the API and restores the
 * last saved user and password. Login either posts the selected user and password, or, for the
 * special user "PersonelGenel", requests staff information with the entered text in the path;
 * success replaces the application's main page. Two separate credential pairs are kept, one for
 * ordinary users and one for "PersonelGenel", with names in Preferences and passwords in
 * SecureStorage. Picking a user refills the password field from the pair that matches its kind.
 */
using ERP_app.Models;
using ERP_app.ViewModels;
using ERP_app.Views;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace ERP_app.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {

        MainPage view;
        Xamarin.Forms.INavigation _navigation;
        Xamarin.Forms.Picker kullanici_picker;
        Xamarin.Forms.Entry sifre_entry;
        public System.Windows.Input.ICommand giris_click { get; set; }
        public MainPageViewModel(MainPage vw, Xamarin.Forms.INavigation navigation)
        {
            giris_click = new Command(giris_click_function);
            view = vw;
            _navigation = navigation;
            // Started without awaiting. It finds the picker, button and loading image by name
            // itself, instead of using the fields assigned below.
            kullanicilari_yukle();
            kullanici_picker = view.FindByName<Picker>("kullanici_picker");
            kullanici_picker.SelectedIndexChanged += selected_index_changed;
            sifre_entry = view.FindByName<Entry>("sifre_entry");
        }

        /// <summary>
        /// Shows the loading image in place of the login button while user names are fetched, adds
        /// each name to the picker, then restores the saved credentials. The button comes back at
        /// the end on every outcome, and errors are reported in alerts.
        /// </summary>
        async void kullanicilari_yukle()
        {
            var loadingcachedimage = view.FindByName<CachedImage>("loading_cachedimage");
            Button girisbtn = view.FindByName<Button>("giris_btn");
            Picker kullanici_picker = view.FindByName<Picker>("kullanici_picker");
            girisbtn.IsVisible = false;
            loadingcachedimage.IsVisible = true;
            var internetkontrol = await Helpers.NetworkAccessCheck.check();
            if (internetkontrol)
            {
                HttpClient client = new HttpClient();
                try
                {
                    var message = await client.GetAsync(AppSettings.ApiUrl + "kullanici/tum_kullanicilar");
                    var content = await message.Content.ReadAsStringAsync();
                    var ilk = new kullanicilarmodelrootobject();
                    
                    if (content != "" && Services.ApiServices.isValidJSON(content))
                    {
                        ilk = JsonConvert.DeserializeObject<kullanicilarmodelrootobject>(content);
                        if (ilk.status == true)
                        {
                            loadingcachedimage.IsVisible = true;
                            girisbtn.IsVisible = false;

                            for (int i = 0; i < ilk.content.Count; i++)
                            {
                                kullanici_picker.Items.Add(ilk.content[i].Kullanici);
                            }

                            // Missing SecureStorage values become empty strings through ??, so the
                            // checks below only need to compare against the empty string.
                            string before_kullanici = Preferences.Get("ralvenor.13_kullanici", "");
                            string before_sifre = await SecureStorage.GetAsync("ralvenor.13_sifre") ?? "";
                            string before_kullanici_personel = Preferences.Get("ralvenor.13_kullanici_personel", "");
                            string before_sifre_personel = await SecureStorage.GetAsync("ralvenor.13_sifre_personel") ?? "";
                            // The two pairs are applied by kind. The staff pair is used only when
                            // its saved name is "PersonelGenel", and the ordinary pair only when
                            // its saved name is something else. If both are set, the ordinary pair
                            // is applied last and wins.
                            if (before_kullanici_personel != "" && before_kullanici_personel == "PersonelGenel")
                            {
                                kullanici_picker.SelectedItem = before_kullanici_personel;
                            }
                            if (before_sifre_personel != "" && before_kullanici_personel == "PersonelGenel")
                            {
                                sifre_entry.Text = before_sifre_personel;
                            }
                            if (before_kullanici != "" && before_kullanici != "PersonelGenel")
                            {
                                // Setting SelectedItem raises the picker's SelectedIndexChanged
                                // event, so selected_index_changed also runs and fills the
                                // password.
                                kullanici_picker.SelectedItem = before_kullanici;
                            }
                            if (before_sifre != "" && before_kullanici != "PersonelGenel")
                            {
                                sifre_entry.Text = before_sifre;
                            }

                        }
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar Deneyiniz", "Tamam");
                    }
                }
                catch (Exception ex)
                {
                    await App.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
            }
            loadingcachedimage.IsVisible = false;
            girisbtn.IsVisible = true;

        }

        /// <summary>
        /// Hides the button behind the loading image, requires a picked user, and branches on
        /// whether that user is "PersonelGenel". The button is shown again at the end, even after a
        /// successful login has already swapped the main page.
        /// </summary>
        async void giris_click_function()
        {
            var loadingcachedimage = view.FindByName<CachedImage>("loading_cachedimage");
            Button girisbtn = view.FindByName<Button>("giris_btn");
            Entry sifre_entry = view.FindByName<Entry>("sifre_entry");
            girisbtn.IsVisible = false;
            loadingcachedimage.IsVisible = true;
            // Both checks guard against having no selection, where SelectedIndex is -1 and
            // SelectedItem is null.
            if (kullanici_picker.SelectedItem != null && kullanici_picker.SelectedIndex != -1)
            {

                var internetkontrol = await Helpers.NetworkAccessCheck.check();
                if (internetkontrol)
                {
                    var kull = new kullanicilarmodel();
                    kull.Kullanici = Convert.ToString(kullanici_picker.SelectedItem);
                    kull.AppSifre = sifre_entry.Text;
                    HttpClient client = new HttpClient();
                    // The serialized user and password are sent only in the ordinary-user branch.
                    // The staff branch puts the entered text in the request path instead.
                    var json = JsonConvert.SerializeObject(kull);

                    if(Convert.ToString(kullanici_picker.SelectedItem) != "PersonelGenel")
                    {
                        try
                        {
                            var content = new StringContent(json, Encoding.UTF8, "application/json");
                            var message = await client.PostAsync(AppSettings.ApiUrl + "kullanici/login", content);
                            var contentread = await message.Content.ReadAsStringAsync();
                            var ilk = new kullanicilarmodelrootobject();
                            if (contentread != "" && Services.ApiServices.isValidJSON(contentread))
                            {
                                ilk = JsonConvert.DeserializeObject<kullanicilarmodelrootobject>(contentread);
                                // On success the first returned user becomes App.kullanici and the
                                // menu replaces the login page. The credentials are then saved for
                                // the next start: the name in Preferences and the password in
                                // SecureStorage. Removing the Preferences entry under the password
                                // key clears any copy of the password held there.
                                if (ilk.status == true)
                                {
                                    App.kullanici = ilk.content[0];
                                    App.Current.MainPage = new MenuView();
                                    Preferences.Set("ralvenor.13_kullanici", App.kullanici.Kullanici);
                                    await SecureStorage.SetAsync("ralvenor.13_sifre", App.kullanici.AppSifre);
                                    Preferences.Remove("ralvenor.13_sifre");
                                }
                                else
                                {
                                    // A false status is reported as a wrong password, while an
                                    // empty or invalid body gets the generic error.
                                    await App.Current.MainPage.DisplayAlert("Hata", "Kullanıcı Şifreniz Yanlıştır.", "Tamam");
                                }
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar deneyiniz.", "Tamam");
                            }
                        }
                        catch (Exception ex)
                        {
                            await App.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                        }
                    } else if (Convert.ToString(kullanici_picker.SelectedItem) == "PersonelGenel")
                    {
                        try
                        {
                            var message = await client.GetAsync(AppSettings.ApiUrl + "personel_bilgileri/"+sifre_entry.Text);
                            var content = await message.Content.ReadAsStringAsync();
                            var ilk = new personelmodelrootobject();
                            if (content != "" && Services.ApiServices.isValidJSON(content))
                            {
                                ilk = JsonConvert.DeserializeObject<personelmodelrootobject>(content);
                                // A true status saves "PersonelGenel" and the entered text as the
                                // staff pair, then opens the staff page. The response content
                                // itself is not kept.
                                if (ilk.status == true)
                                {
                                    Preferences.Set("ralvenor.13_kullanici_personel", Convert.ToString(kullanici_picker.SelectedItem));
                                    await SecureStorage.SetAsync("ralvenor.13_sifre_personel", sifre_entry.Text);
                                    Preferences.Remove("ralvenor.13_sifre_personel");
                                    App.Current.MainPage = new PersonelView();
                                }
                                else
                                {
                                    await App.Current.MainPage.DisplayAlert("Hata", "Personel Şifreniz Yanlıştır.", "Tamam");
                                }
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar deneyiniz.", "Tamam");
                            }
                        }
                        catch (Exception ex)
                        {
                            await App.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                        }
                    }

                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Hata", "Lütfen Bir Kullanıcı Seçiniz.", "Tamam");
            }
            girisbtn.IsVisible = true;
            loadingcachedimage.IsVisible = false;

        }

        /// <summary>
        /// Runs on each picker change and fills the password field from the saved pair that matches
        /// the selected user's kind. If that pair has no saved password, the field keeps its
        /// current text. So switching from an ordinary user to "PersonelGenel" without a saved
        /// staff password leaves the ordinary password in place.
        /// </summary>
        private async void selected_index_changed(object obj, EventArgs e)
        {
            string secilen = Convert.ToString(kullanici_picker.SelectedItem);
            string before_sifre = await SecureStorage.GetAsync("ralvenor.13_sifre") ?? "";
            string before_sifre_personel = await SecureStorage.GetAsync("ralvenor.13_sifre_personel") ?? "";
            if (before_sifre != "" && secilen != "PersonelGenel")
            {
                sifre_entry.Text = before_sifre;
            }
            if(before_sifre_personel != "" && secilen == "PersonelGenel")
            {
                sifre_entry.Text = before_sifre_personel;
            }
           }
    }
}
