// Stand-in for Xamarin.Forms (not the real package): the pages, controls, bindings and navigation that
// ERP_app calls, with no renderer. KonsolHost shows the screen as text in the phone's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    // Forms makes bindings on a property so marked two-way unless the binding says otherwise.
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class IkiYonluAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        readonly Dictionary<string, object> degerler = new Dictionary<string, object>();
        internal readonly List<Baglanti> baglantilar = new List<Baglanti>();
        object baglam;
        bool baglamAtandi;

        public object BindingContext
        {
            get { return baglam; }
            set { baglamAtandi = true; BaglamDegisti(value); }
        }

        internal void BaglamiMirasAl(object deger)
        {
            if (!baglamAtandi) BaglamDegisti(deger);
        }

        void BaglamDegisti(object deger)
        {
            if (ReferenceEquals(baglam, deger)) return;
            baglam = deger;
            OnPropertyChanged(nameof(BindingContext));
            foreach (var b in baglantilar.ToList()) b.Uygula();
            foreach (var c in Cocuklar()) c?.BaglamiMirasAl(deger);
        }

        internal virtual IEnumerable<BindableObject> Cocuklar() { return Enumerable.Empty<BindableObject>(); }

        internal void Cocuk(BindableObject c)
        {
            c?.BaglamiMirasAl(baglam);
        }

        protected T Al<T>(T varsayilan = default, [CallerMemberName] string ad = null)
        {
            return degerler.TryGetValue(ad, out var d) ? (T)d : varsayilan;
        }

        protected bool Ata<T>(T deger, [CallerMemberName] string ad = null)
        {
            if (degerler.TryGetValue(ad, out var d) && Equals(d, deger)) return false;
            degerler[ad] = deger;
            OnPropertyChanged(ad);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SetBinding(string property, Binding binding)
        {
            var b = new Baglanti(this, GetType().GetProperty(property), binding);
            baglantilar.Add(b);
            b.Uygula();
        }
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public object FallbackValue { get; set; }
    }

    public enum BindingMode { Default, OneWay, TwoWay }

    public sealed class Binding : BindingBase
    {
        public string Path { get; set; } = ".";
        public object Source { get; set; }

        internal static object Oku(object kaynak, string yol)
        {
            foreach (var parca in Parcalar(yol))
                kaynak = kaynak?.GetType().GetProperty(parca)?.GetValue(kaynak);
            return kaynak;
        }

        internal static string[] Parcalar(string yol)
        {
            return string.IsNullOrEmpty(yol) || yol == "." ? new string[0] : yol.Split('.');
        }
    }

    // One binding of a target property: follows every object on its path and, two-way, writes back.
    internal sealed class Baglanti
    {
        readonly BindableObject hedef;
        readonly System.Reflection.PropertyInfo ozellik;
        readonly Binding binding;
        readonly List<Action> abonelikler = new List<Action>();
        object sonNesne;
        string sonAd;
        bool yaziliyor;

        public Baglanti(BindableObject hedef, System.Reflection.PropertyInfo ozellik, Binding binding)
        {
            this.hedef = hedef;
            this.ozellik = ozellik;
            this.binding = binding;
            if (binding.Mode == BindingMode.TwoWay || binding.Mode == BindingMode.Default && ozellik.IsDefined(typeof(IkiYonluAttribute), true))
                hedef.PropertyChanged += HedefDegisti;
        }

        public void Uygula()
        {
            foreach (var birak in abonelikler) birak();
            abonelikler.Clear();
            object deger = binding.Source is Xaml.ReferenceExtension r ? r.Coz() : binding.Source ?? hedef.BindingContext;
            var parcalar = Binding.Parcalar(binding.Path);
            bool bulundu = deger != null;
            for (int i = 0; i < parcalar.Length && bulundu; i++)
            {
                var ad = parcalar[i];
                if (deger is INotifyPropertyChanged n)
                {
                    PropertyChangedEventHandler h = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == ad) Uygula(); };
                    n.PropertyChanged += h;
                    abonelikler.Add(() => n.PropertyChanged -= h);
                }
                var p = deger.GetType().GetProperty(ad);
                sonNesne = deger;
                sonAd = ad;
                deger = p?.GetValue(deger);
                bulundu = p != null && (deger != null || i == parcalar.Length - 1);
            }
            if (!bulundu)
            {
                sonNesne = null;
                if (binding.FallbackValue == null) return;
                deger = binding.FallbackValue;
            }
            yaziliyor = true;
            try { ozellik.SetValue(hedef, Xaml.Donusturucu.Donustur(deger, ozellik.PropertyType)); }
            finally { yaziliyor = false; }
        }

        void HedefDegisti(object s, PropertyChangedEventArgs e)
        {
            if (yaziliyor || e.PropertyName != ozellik.Name || sonNesne == null) return;
            var p = sonNesne.GetType().GetProperty(sonAd);
            if (p != null && p.CanWrite)
                p.SetValue(sonNesne, Xaml.Donusturucu.Donustur(ozellik.GetValue(hedef), p.PropertyType));
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> eylem;
        public Command(Action execute) { eylem = _ => execute(); }
        public Command(Action<object> execute) { eylem = execute; }
#pragma warning disable CS0067
        public event EventHandler CanExecuteChanged;
#pragma warning restore CS0067
        public bool CanExecute(object parameter) { return true; }
        public void Execute(object parameter) { eylem(parameter); }
    }

    /// <summary>
    /// Color here is a class that keeps only the text it was made from. In Xamarin.Forms, Color is
    /// a struct of colour components that a type converter parses from XAML, not an implicit
    /// conversion from string.
    /// </summary>
    public class Color
    {
        public string Deger { get; private set; }
        public static implicit operator Color(string deger) { return new Color { Deger = deger }; }
    }

    public class ImageSource
    {
        public string Yol { get; private set; }
        /// <summary>
        /// This conversion keeps only the text. Xamarin.Forms turns an absolute non-file URI into a
        /// UriImageSource and any other text into a FileImageSource.
        /// </summary>
        public static implicit operator ImageSource(string yol) { return yol == null ? null : new ImageSource { Yol = yol }; }
        public override string ToString() { return Yol; }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class Element : BindableObject
    {
        internal Dictionary<string, object> isimAlani;

        public object FindByName(string name)
        {
            return isimAlani != null && isimAlani.TryGetValue(name, out var o) ? o : null;
        }

        public T FindByName<T>(string name) { return (T)FindByName(name); }
    }

    public class Behavior : BindableObject
    {
        internal virtual void Bagla(View view) { }
    }

    public class Behavior<T> : Behavior where T : View
    {
        internal override void Bagla(View view) { OnAttachedTo((T)view); }
        protected virtual void OnAttachedTo(T bindable) { }
    }

    public interface IGestureRecognizer { }

    public class TapGestureRecognizer : BindableObject, IGestureRecognizer
    {
        public ICommand Command { get { return Al<ICommand>(); } set { Ata(value); } }
        public object CommandParameter { get { return Al<object>(); } set { Ata(value); } }
    }

    // Adds to its owner's children as they are added.
    internal sealed class CocukListesi<T> : Collection<T>
    {
        readonly Action<T> eklendi;
        public CocukListesi(Action<T> eklendi) { this.eklendi = eklendi; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); eklendi(item); }
    }

    public class View : Element
    {
        public View()
        {
            GestureRecognizers = new CocukListesi<IGestureRecognizer>(g => Cocuk(g as BindableObject));
            Behaviors = new CocukListesi<Behavior>(b => b.Bagla(this));
        }

        public bool IsVisible { get { return Al(true); } set { Ata(value); } }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
        public IList<Behavior> Behaviors { get; }

        internal override IEnumerable<BindableObject> Cocuklar() { return GestureRecognizers.OfType<BindableObject>(); }
    }

    [ContentProperty("Children")]
    public class Layout : View
    {
        public Layout() { Children = new CocukListesi<View>(Cocuk); }
        public IList<View> Children { get; }
        internal override IEnumerable<BindableObject> Cocuklar() { return base.Cocuklar().Concat(Children); }
    }

    public enum StackOrientation { Vertical, Horizontal }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
    }

    public class Grid : Layout { }
    public class AbsoluteLayout : Layout { }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        public View Content { get { return Al<View>(); } set { Ata(value); Cocuk(value); } }
        internal override IEnumerable<BindableObject> Cocuklar() { return base.Cocuklar().Concat(new[] { Content }); }
    }

    /// <summary>
    /// ContentPresenter has an empty body here. In Xamarin.Forms it hosts the templated page's
    /// Content inside the ControlTemplate.
    /// </summary>
    public class ContentPresenter : View { }
    public class BoxView : View { }

    public class Label : View
    {
        public string Text { get { return Al<string>(); } set { Ata(value); } }
    }

    public class Button : View
    {
        public string Text { get { return Al<string>(); } set { Ata(value); } }
        public ICommand Command { get { return Al<ICommand>(); } set { Ata(value); } }
        public object CommandParameter { get { return Al<object>(); } set { Ata(value); } }
        public event EventHandler Clicked;

        internal void Tikla()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class Entry : View
    {
        public event EventHandler<TextChangedEventArgs> TextChanged;

        [IkiYonlu]
        public string Text
        {
            get { return Al<string>(); }
            set
            {
                var eski = Text;
                if (eski == value) return;
                Ata(value);
                TextChanged?.Invoke(this, new TextChangedEventArgs(eski, value));
            }
        }
        /// <summary>
        /// Placeholder, MaxLength and IsPassword are plain properties here and raise no
        /// PropertyChanged. In Xamarin.Forms they are bindable properties.
        /// </summary>
        public string Placeholder { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public bool IsPassword { get; set; }
    }

    public class DatePicker : View
    {
        [IkiYonlu]
        public DateTime Date { get { return Al(DateTime.Today); } set { Ata(value); } }
    }

    public class Picker : View
    {
        public Picker() { Items = new List<string>(); }

        public string Title { get; set; }
        public IList<string> Items { get; }
        public IEnumerable ItemsSource { get { return Al<IEnumerable>(); } set { Ata(value); } }
        public BindingBase ItemDisplayBinding { get; set; }
        public event EventHandler SelectedIndexChanged;

        [IkiYonlu]
        public object SelectedItem
        {
            get { return Al<object>(); }
            set { Ata(value); SelectedIndex = Ogeler().IndexOf(value); }
        }

        public int SelectedIndex
        {
            get { return Al(-1); }
            set
            {
                if (!Ata(value)) return;
                var ogeler = Ogeler();
                SelectedItem = value >= 0 && value < ogeler.Count ? ogeler[value] : null;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal List<object> Ogeler()
        {
            return (ItemsSource ?? (IEnumerable)Items).Cast<object>().ToList();
        }

        internal string Goster(object oge)
        {
            return Convert.ToString(ItemDisplayBinding is Binding b ? Binding.Oku(oge, b.Path) : oge);
        }
    }

    public class Image : View
    {
        public ImageSource Source { get { return Al<ImageSource>(); } set { Ata(value); } }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    // A list made from its items through its template, made anew when the items change.
    public abstract class ItemsView : View
    {
        internal readonly List<KeyValuePair<object, View>> satirlar = new List<KeyValuePair<object, View>>();
        INotifyCollectionChanged izlenen;

        public IEnumerable ItemsSource
        {
            get { return Al<IEnumerable>(); }
            set
            {
                if (izlenen != null) izlenen.CollectionChanged -= Degisti;
                Ata(value);
                izlenen = value as INotifyCollectionChanged;
                if (izlenen != null) izlenen.CollectionChanged += Degisti;
                Olustur();
            }
        }

        public DataTemplate ItemTemplate { get { return Al<DataTemplate>(); } set { Ata(value); Olustur(); } }

        void Degisti(object s, NotifyCollectionChangedEventArgs e) { Olustur(); }

        /// <summary>
        /// Any change to the items rebuilds every row from the template. Xamarin.Forms adds or
        /// removes only the cells for the items that changed.
        /// </summary>
        void Olustur()
        {
            satirlar.Clear();
            if (ItemsSource == null) return;
            foreach (var oge in ItemsSource)
            {
                var icerik = ItemTemplate?.CreateContent();
                var gorunum = icerik is ViewCell h ? h.View : icerik as View ?? new Label { Text = Convert.ToString(oge) };
                gorunum.BindingContext = oge;
                satirlar.Add(new KeyValuePair<object, View>(oge, gorunum));
            }
        }

    }

    public class ListView : ItemsView
    {
        internal readonly HashSet<object> gorunenler = new HashSet<object>();
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;

        /// <summary>
        /// ItemAppearing fires at most once for each item object here, because gorunenler remembers
        /// it. Xamarin.Forms raises it again each time a cell comes back into view.
        /// </summary>
        internal bool Gorundu(int index)
        {
            var oge = satirlar[index].Key;
            if (oge == null || !gorunenler.Add(oge)) return false;
            ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(oge, index));
            return true;
        }
    }

    public class CollectionView : ItemsView
    {
        [IkiYonlu]
        public object SelectedItem { get { return Al<object>(); } set { Ata(value); } }
    }

    [ContentProperty("View")]
    public class ViewCell : BindableObject
    {
        public View View { get; set; }
    }

    public class DataTemplate
    {
        internal Xaml.Sablon Icerik { get; set; }
        public object CreateContent() { return Icerik.Olustur(); }
    }

    public class ControlTemplate : DataTemplate { }

    public interface INavigation
    {
        /// <summary>
        /// This INavigation has only the two modal calls. Xamarin.Forms's interface also has
        /// PushAsync, PopAsync, NavigationStack and more.
        /// </summary>
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    // One modal stack for the whole app, as on the phone.
    internal sealed class Gezinti : INavigation
    {
        internal static readonly Gezinti Ortak = new Gezinti();
        readonly List<Page> yigin = new List<Page>();

        public IReadOnlyList<Page> ModalStack { get { return yigin; } }

        public Task PushModalAsync(Page page)
        {
            yigin.Add(page);
            page.Gorundu();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            if (yigin.Count == 0) return Task.FromResult<Page>(null);
            var sayfa = yigin[yigin.Count - 1];
            yigin.RemoveAt(yigin.Count - 1);
            (yigin.Count > 0 ? yigin[yigin.Count - 1] : Application.Current.MainPage)?.Gorundu();
            return Task.FromResult(sayfa);
        }

        internal void Temizle() { yigin.Clear(); }
    }

    public class Page : Element
    {
        public string Title { get; set; }
        public INavigation Navigation { get { return Gezinti.Ortak; } }

        /// <summary>
        /// The returned task is already complete. In Xamarin.Forms the task finishes only when the
        /// alert is dismissed.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            KonsolHost.Uyari(title, message, cancel);
            return Task.CompletedTask;
        }

        protected virtual void OnAppearing() { }
        internal virtual void Gorundu() { OnAppearing(); }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get { return Al<View>(); } set { Ata(value); Cocuk(value); } }

        public ControlTemplate ControlTemplate
        {
            get { return Al<ControlTemplate>(); }
            set { Ata(value); SablonKoku = value?.CreateContent() as View; Cocuk(SablonKoku); }
        }

        internal View SablonKoku { get; private set; }
        internal override IEnumerable<BindableObject> Cocuklar() { return new[] { Content, SablonKoku }; }
    }

    [ContentProperty("Children")]
    public class TabbedPage : Page
    {
        public TabbedPage() { Children = new CocukListesi<Page>(Cocuk); }
        public IList<Page> Children { get; }
        public Page CurrentPage { get { return Al<Page>() ?? Children.FirstOrDefault(); } set { Ata(value); } }
        internal override IEnumerable<BindableObject> Cocuklar() { return Children; }
    }

    public class NavigationPage : Page
    {
        public NavigationPage(Page root) { RootPage = root; }
        public Page RootPage { get; }
        /// <summary>
        /// Empty here. Xamarin.Forms stores the value as an attached property that shows or hides
        /// the navigation bar.
        /// </summary>
        public static void SetHasNavigationBar(BindableObject page, bool value) { }
        internal override void Gorundu() { RootPage.Gorundu(); }
    }

    public class Application
    {
        Page anaSayfa;

        public Application() { Current = this; }

        public static Application Current { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get { return anaSayfa; }
            // Setting MainPage runs the page's OnAppearing at once, inside the setter. In
            // Xamarin.Forms the platform calls OnAppearing when the page is actually shown.
            set { anaSayfa = value; value?.Gorundu(); }
        }
    }
}
