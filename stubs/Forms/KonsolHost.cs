// The console host, in the phone's place (part of the Xamarin.Forms stand-in, not of the real package).
// One UI thread: after each input it runs the app's queued work until no async operation is still going,
// then shows the top screen as text (popup, else top modal page, else the main page). Each element a user
// can act on gets a number. Input: "N" taps element N, "N text" types into an entry, picks a picker item
// or sets a date (dd.MM.yyyy), "tab K", "back" (the phone's back button), "q".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Services;

namespace Xamarin.Forms
{
    public class KonsolHost
    {
        public static KonsolHost Current { get; private set; }

        public Func<string, string> Sor = soru => { Console.Write(soru + ": "); return Console.ReadLine(); };
        public Action<string> Yaz = Console.WriteLine;
        public List<string> Uyarilar { get; } = new List<string>();
        public string Ekran { get; private set; }

        readonly UiBaglami baglam = new UiBaglami();
        readonly List<Action<string>> eylemler = new List<Action<string>>();

        public KonsolHost(Func<Application> uygulama)
        {
            Current = this;
            Gezinti.Ortak.Temizle();
            while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
            Calistir(() => uygulama());
        }

        internal static void Uyari(string baslik, string mesaj, string dugme)
        {
            Current.Uyarilar.Add(baslik + ": " + mesaj);
            Current.Yaz("!! " + baslik + ": " + mesaj + " [" + dugme + "]");
        }

        public void Baslat()
        {
            Yaz(Ekran);
            string satir;
            while ((satir = Console.ReadLine()) != null && satir.Trim() != "q")
                Yaz(Gir(satir));
        }

        public string Gir(string satir)
        {
            var parcalar = satir.Trim().Split(new[] { ' ' }, 2);
            var metin = parcalar.Length > 1 ? parcalar[1] : null;
            if (parcalar[0] == "back")
                Calistir(() => { if (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync(); else Gezinti.Ortak.PopModalAsync(); });
            else if (parcalar[0] == "tab" && UstSayfa() is TabbedPage sekmeli && int.TryParse(metin, out var k) && k >= 1 && k <= sekmeli.Children.Count)
                Calistir(() => sekmeli.CurrentPage = sekmeli.Children[k - 1]);
            else if (int.TryParse(parcalar[0], out var n) && n >= 1 && n <= eylemler.Count)
            {
                var eylem = eylemler[n - 1];
                Calistir(() => eylem(metin));
            }
            else
                Yaz("Anlaşılmadı: " + satir);
            return Ekran;
        }

        void Calistir(Action eylem)
        {
            var onceki = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(baglam);
            try
            {
                baglam.Post(_ => eylem(), null);
                do baglam.Bosalt(Istisna); while (Ciz());
            }
            finally { SynchronizationContext.SetSynchronizationContext(onceki); }
        }

        void Istisna(Exception ex)
        {
            Uyarilar.Add("İstisna: " + ex.Message);
            Yaz("!! İstisna: " + ex);
        }

        static Page UstSayfa()
        {
            var sayfa = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Gezinti.Ortak.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;
            return sayfa is NavigationPage gezinti ? gezinti.RootPage : sayfa;
        }

        // Draws the top screen; the list rows it shows for the first time raise ItemAppearing, as scrolling does.
        bool Ciz()
        {
            eylemler.Clear();
            var gorunen = new List<KeyValuePair<ListView, int>>();
            var sayfa = UstSayfa();
            var satirlar = new List<string> { "==== " + sayfa?.GetType().Name + " ====" };
            if (sayfa is TabbedPage sekmeli)
            {
                satirlar.Add("Sekmeler: " + string.Join("  ", sekmeli.Children.Select((c, i) => c == sekmeli.CurrentPage ? "<" + (i + 1) + " " + c.Title + ">" : (i + 1) + " " + c.Title)));
                sayfa = sekmeli.CurrentPage;
            }
            if (sayfa is ContentPage icerikli) satirlar.AddRange(Goster(icerikli.SablonKoku ?? icerikli.Content, icerikli, gorunen));
            Ekran = string.Join("\n", satirlar);
            bool yeni = false;
            foreach (var g in gorunen) yeni |= g.Key.Gorundu(g.Value);
            return yeni;
        }

        string Numara(Action<string> eylem)
        {
            eylemler.Add(eylem);
            return "[" + eylemler.Count + "] ";
        }

        List<string> Goster(View v, ContentPage sayfa, List<KeyValuePair<ListView, int>> gorunen)
        {
            var l = new List<string>();
            if (v == null || !v.IsVisible) return l;
            var dokunmalar = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var dokun = dokunmalar.Count > 0 ? Numara(_ => dokunmalar.ForEach(t => t.Command?.Execute(t.CommandParameter))) : null;
            switch (v)
            {
                case ContentPresenter _:
                    return Goster(sayfa.Content, sayfa, gorunen);
                case Label etiket:
                    if (!string.IsNullOrEmpty(etiket.Text)) l.Add(etiket.Text);
                    break;
                case Button dugme:
                    l.Add(Numara(_ => dugme.Tikla()) + "(" + dugme.Text + ")");
                    break;
                case Entry giris:
                    var yazi = giris.IsPassword ? new string('*', (giris.Text ?? "").Length) : giris.Text;
                    l.Add(Numara(m => Yazdir(giris, m)) + giris.Placeholder + ": \"" + yazi + "\"");
                    break;
                case Picker secici:
                    l.Add(Numara(m => secici.SelectedIndex = secici.Ogeler().FindIndex(o => secici.Goster(o) == m)) + secici.Title + ": "
                        + secici.Goster(secici.SelectedItem) + " {" + string.Join(" | ", secici.Ogeler().Select(secici.Goster)) + "}");
                    break;
                case DatePicker tarih:
                    l.Add(Numara(m => tarih.Date = DateTime.ParseExact(m, "dd.MM.yyyy", CultureInfo.InvariantCulture)) + "Tarih: " + tarih.Date.ToString("dd.MM.yyyy"));
                    break;
                case Image resim:
                    if (resim.Source != null) l.Add("(resim: " + resim.Source + ")");
                    break;
                case ListView liste:
                    // Every row of the list is drawn and queued as visible, whereas a
                    // Xamarin.Forms ListView on a device raises ItemAppearing only for rows
                    // scrolled into view. So after each draw the last row counts as appearing, and
                    // Calistir keeps draining and redrawing while a newly seen row is reported.
                    for (int i = 0; i < liste.satirlar.Count; i++)
                    {
                        gorunen.Add(new KeyValuePair<ListView, int>(liste, i));
                        l.Add("- " + string.Join("  ", Goster(liste.satirlar[i].Value, sayfa, gorunen)));
                    }
                    break;
                case CollectionView koleksiyon:
                    foreach (var satir in koleksiyon.satirlar)
                        l.Add(Numara(_ => koleksiyon.SelectedItem = satir.Key) + string.Join("  ", Goster(satir.Value, sayfa, gorunen)));
                    break;
                case ContentView kap:
                    l.AddRange(Goster(kap.Content, sayfa, gorunen));
                    break;
                case Layout yerlesim:
                    var ic = yerlesim.Children.SelectMany(c => Goster(c, sayfa, gorunen)).ToList();
                    if (yerlesim is StackLayout yigin && yigin.Orientation == StackOrientation.Horizontal && ic.Count > 0)
                        ic = new List<string> { string.Join("  ", ic) };
                    l.AddRange(ic);
                    break;
            }
            if (dokun != null)
            {
                if (l.Count == 1) l[0] = dokun + l[0];
                else l.Insert(0, dokun + "(dokun)");
            }
            return l;
        }

        // Types as a keyboard does: the entry is emptied, then each character comes on its own.
        static void Yazdir(Entry giris, string metin)
        {
            giris.Text = "";
            foreach (var c in metin ?? "")
                if ((giris.Text ?? "").Length < giris.MaxLength) giris.Text = giris.Text + c;
        }

        sealed class UiBaglami : SynchronizationContext
        {
            readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> kuyruk = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
            int bekleyen;

            public override void Post(SendOrPostCallback d, object state) { kuyruk.Add(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override void OperationStarted() { Interlocked.Increment(ref bekleyen); }
            public override void OperationCompleted() { Interlocked.Decrement(ref bekleyen); }
            public override SynchronizationContext CreateCopy() { return this; }

            public void Bosalt(Action<Exception> istisna)
            {
                var sinir = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < sinir)
                {
                    if (kuyruk.TryTake(out var is_, 20))
                    {
                        try { is_.Key(is_.Value); }
                        catch (Exception ex) { istisna(ex); }
                    }
                    else if (Volatile.Read(ref bekleyen) == 0) return;
                }
                istisna(new TimeoutException("Uygulamanın işi 60 saniyede bitmedi."));
            }
        }
    }
}
