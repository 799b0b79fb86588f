/*
 * Backs a field report screen made of two road grids of 40 rows each, two field grids of 5 rows
 * each, and two text entries looked up by name from the view. The constructor builds every row
 * with a position string, finds the entries, and then starts yukle. yukle fetches today's records
 * and writes them into the matching rows and entries. The two save commands post the grids back
 * with today's date and report the outcome in an alert. The same collections are both what the
 * screen shows and what gets posted, so rows filled by the load are sent back unchanged unless the
 * user edits them.
 */
using ERP_app.Helpers;
using ERP_app.Models;
using ERP_app.Services;
using ERP_app.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace ERP_app.ViewModels
{
    public class SahaRaporuViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept only so the constructor can look up the two named entries.
        /// </summary>
        private SahaRaporuView view;
        private INavigation _navigation;
        /// <summary>
        /// Load guard for yukle. It is incremented once the network check passes and is never
        /// reset, so each instance tries the load at most once.
        /// </summary>
        private int async_kontrol;
        /// <summary>
        /// Entries for the upper and lower opened text. The load writes them and the field save
        /// reads them, so they must be found before yukle runs.
        /// </summary>
        private Entry yukari_acilmis_entry;
        private Entry asagi_acilmis_entry;
        private ObservableCollection<yolsolmodel> _yolsol = new ObservableCollection<yolsolmodel>();
        /// <summary>
        /// The setter raises a change only when a different collection instance is assigned. Row
        /// additions notify through ObservableCollection itself.
        /// </summary>
        public ObservableCollection<yolsolmodel> yolsol
        {
            get { return _yolsol; }
            set
            {
                if (_yolsol != value)
                {
                    _yolsol = value;
                    OnPropertyChanged(nameof(yolsol));
                }
            }
        }

        private ObservableCollection<yolsagmodel> _yolsag = new ObservableCollection<yolsagmodel>();
        public ObservableCollection<yolsagmodel> yolsag
        {
            get { return _yolsag; }
            set
            {
                if (_yolsag != value)
                {
                    _yolsag = value;
                    OnPropertyChanged(nameof(yolsag));
                }
            }
        }
        private ObservableCollection<tarlayukarimodel> _tarlayukari = new ObservableCollection<tarlayukarimodel>();
        public ObservableCollection<tarlayukarimodel> tarlayukari
        {
            get { return _tarlayukari; }
            set
            {
                if (_tarlayukari != value)
                {
                    _tarlayukari = value;
                    OnPropertyChanged(nameof(tarlayukari));
                }
            }
        }
        private ObservableCollection<tarlaasagimodel> _tarlaasagi = new ObservableCollection<tarlaasagimodel>();
        public ObservableCollection<tarlaasagimodel> tarlaasagi
        {
            get { return _tarlaasagi; }
            set
            {
                if (_tarlaasagi != value)
                {
                    _tarlaasagi = value;
                    OnPropertyChanged(nameof(tarlaasagi));
                }
            }
        }
        public ICommand yolkaydetclick_command { get; set; }
        public ICommand tarlakaydetclick_command { get; set; }
        public SahaRaporuViewModel(SahaRaporuView vw, INavigation navigation)
        {
            view = vw;
            _navigation = navigation;
            yolkaydetclick_command = new Command(yolkaydetclick_command_function);
            tarlakaydetclick_command = new Command(tarlakaydetclick_command_function);

            // Creates 40 rows on each road side, with sira set from "0" to "39". The load finds
            // rows by this exact string, so the row count limits which server positions can land.
            for (int i = 0; i < 40; i++)
            {
                yolsolmodel sol = new yolsolmodel();
                sol.sira = i.ToString();
                yolsagmodel sag = new yolsagmodel();
                sag.sira = i.ToString();
                yolsol.Add(sol);
                yolsag.Add(sag);
            }
            // Creates five upper and five lower field rows, with sira set from "0" to "4".
            for (int i = 0; i < 5; i++)
            {
                tarlayukarimodel yukari = new tarlayukarimodel();
                yukari.sira = i.ToString();
                tarlayukari.Add(yukari);
                tarlaasagimodel asagi = new tarlaasagimodel();
                asagi.sira = i.ToString();
                tarlaasagi.Add(asagi);
            }
            //açıklama
            yukari_acilmis_entry = (Entry)view.FindByName("yukari_acilmis_entry");
            asagi_acilmis_entry = (Entry)view.FindByName("asagi_acilmis_entry");
            // Runs last because the load writes into the rows and entries created above. It is not
            // awaited, so the constructor returns before any data arrives.
            yukle();
        }
        private async void yukle()
        {
            if (async_kontrol == 0)
            {
                string listeleme = "";
                // With no connection the method returns silently and the guard stays zero, so a
                // later call could still load.
                bool durum = await NetworkAccessCheck.check();
                if (durum == true)
                {
                    // Set before the request, so a failed or rejected request still blocks later
                    // loads on this instance.
                    async_kontrol++;

                    var client = new HttpClient();
                    try
                    {
                        // The request path ends in today's date, written as a two-digit month, a
                        // two-digit day and a four-digit year separated by dots. GetAsync does not
                        // throw on an error status, so an error body is read like any other and
                        // judged by the checks below.
                        listeleme = await (await client.GetAsync(AppSettings.ApiUrl + "saharaporu/yol_getir/" + DateTime.Now.ToString("MM.dd.yyyy"))).Content.ReadAsStringAsync();
                        saharaporumodelrootobject jsonlist = new saharaporumodelrootobject();
                        // Only an empty or invalid body reaches the alert in the else branch. A
                        // valid body whose status is false leaves the screen unchanged with no
                        // message.
                        if (listeleme != "" && ApiServices.isValidJSON(listeleme) == true)
                        {
                            jsonlist = JsonConvert.DeserializeObject<saharaporumodelrootobject>(listeleme);
                            if (jsonlist.status == true)
                            {

                                // Each record is routed by its fabrika_bolumu value. Records with
                                // a value not listed here are ignored.
                                for (int i = 0; i < jsonlist.content.Count; i++)
                                {
                                    if (jsonlist.content[i].fabrika_bolumu == "yol_sol_taraf")
                                    {
                                        // Matching compares strings, so a server sira of "7" finds
                                        // the row built from i = 7, while "07" finds none.
                                        yolsolmodel v = yolsol.FirstOrDefault(x => x.sira == jsonlist.content[i].sira);
                                        v.liste_numarasi = jsonlist.content[i].liste_numarasi;
                                        v.paket = jsonlist.content[i].paket;
                                    }
                                    else if (jsonlist.content[i].fabrika_bolumu == "yol_sag_taraf")
                                    {
                                        yolsagmodel v = yolsag.FirstOrDefault(x => x.sira == jsonlist.content[i].sira);
                                        v.liste_numarasi = jsonlist.content[i].liste_numarasi;
                                        v.paket = jsonlist.content[i].paket;
                                    }
                                    else if (jsonlist.content[i].fabrika_bolumu == "tarla_yukari_acilmis")
                                    {
                                        // If several records target the same entry, the last one
                                        // in the list sets the text.
                                        yukari_acilmis_entry.Text = jsonlist.content[i].aciklama;
                                    }
                                    else if (jsonlist.content[i].fabrika_bolumu == "tarla_asagi_acilmis")
                                    {
                                        asagi_acilmis_entry.Text = jsonlist.content[i].aciklama;
                                    }
                                    else if (jsonlist.content[i].fabrika_bolumu == "tarla_yukari")
                                    {
                                        tarlayukarimodel v = tarlayukari.FirstOrDefault(x => x.sira == jsonlist.content[i].sira);
                                        v.liste_numarasi = jsonlist.content[i].liste_numarasi;
                                        v.paket = jsonlist.content[i].paket;
                                    }
                                    else if (jsonlist.content[i].fabrika_bolumu == "tarla_asagi")
                                    {
                                        tarlaasagimodel v = tarlaasagi.FirstOrDefault(x => x.sira == jsonlist.content[i].sira);
                                        v.liste_numarasi = jsonlist.content[i].liste_numarasi;
                                        v.paket = jsonlist.content[i].paket;
                                    }
                                }
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar Deneyiniz", "Tamam");
                        }

                    }
                    catch (Exception ex)
                    {
                        // Network and parsing exceptions end up here, and the alert shows the full
                        // exception text.
                        await Application.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                    }
                }
            }
        }
        /// <summary>
        /// Saves only the two road grids. The field grids and entries are sent by the other
        /// command.
        /// </summary>
        async void yolkaydetclick_command_function()
        {
            bool durum_internet = await NetworkAccessCheck.check();
            if (durum_internet)
            {
                // The anonymous object's property names become the JSON keys yolsol, yolsag and
                // gun. All 80 rows are sent, including ones the user never filled. The date is
                // taken at save time, not load time.
                var json = JsonConvert.SerializeObject(new { yolsol = yolsol, yolsag = yolsag, gun = DateTime.Now.ToString("MM.dd.yyyy") });
                var client = new HttpClient();
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                try
                {
                    string listeleme = await (await client.PostAsync(AppSettings.ApiUrl + "saharaporu/yolkaydet", content)).Content.ReadAsStringAsync();
                    // The checks short-circuit, so the body is deserialized only when it is
                    // non-empty and valid JSON. A false status shows the same alert as a bad body.
                    if (listeleme != "" && ApiServices.isValidJSON(listeleme) == true && JsonConvert.DeserializeObject<saharaporumodelrootobject>(listeleme).status == true)
                    {
                        await Application.Current.MainPage.DisplayAlert("Başarılı", "Yol Kayıt Edilmiştir", "Tamam");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar deneyiniz.", "Tamam");
                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
            }
        }
        /// <summary>
        /// Saves the two field grids together with the current text of both entries.
        /// </summary>
        async void tarlakaydetclick_command_function()
        {
            bool durum_internet = await NetworkAccessCheck.check();
            if (durum_internet)
            {
                // The entry texts are read at the moment of saving, so unsaved typing is included.
                // The keys asagi_acilmis and yukari_acilmis carry the two texts, next to ten rows
                // and the date.
                var json = JsonConvert.SerializeObject(new { tarlayukari = tarlayukari, tarlaasagi = tarlaasagi, asagi_acilmis = asagi_acilmis_entry.Text, yukari_acilmis = yukari_acilmis_entry.Text, gun = DateTime.Now.ToString("MM.dd.yyyy") });
                var client = new HttpClient();
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                try
                {
                    string listeleme = await (await client.PostAsync(AppSettings.ApiUrl + "saharaporu/tarlakaydet", content)).Content.ReadAsStringAsync();
                    // This uses the same success rule as the road save: a non-empty body that is
                    // valid JSON and has status true.
                    if (listeleme != "" && ApiServices.isValidJSON(listeleme) == true && JsonConvert.DeserializeObject<saharaporumodelrootobject>(listeleme).status == true)
                    {
                        await Application.Current.MainPage.DisplayAlert("Başarılı", "Tarla Kayıt Edilmiştir", "Tamam");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Hata", "Bir Hata Oluştu. Tekrar deneyiniz.", "Tamam");
                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Hata", ex.ToString(), "Tamam");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Hata", "Internet Bağlantınız Bulunmamaktadır", "Tamam");
            }
        }
    }
}
