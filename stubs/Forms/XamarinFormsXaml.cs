// Stand-in for Xamarin.Forms.Xaml (not the real package): the loader that the generated InitializeComponent
// calls. It builds the page from its embedded .xaml: types, attribute values, x:Name, event handlers,
// {Binding}, {StaticResource}, {x:Reference}, property elements and templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is ignored, and every page is parsed from its .xaml at run time. With
        /// Compile, Xamarin.Forms compiles the XAML at build time instead.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public static class Extensions
    {
        public static void LoadFromXaml(object view, string resource)
        {
            using (var akis = view.GetType().Assembly.GetManifestResourceStream(resource))
                new Yukleyici(view, new Dictionary<string, object>()).Doldur(view, XDocument.Load(akis).Root);
        }
    }

    public sealed class ReferenceExtension
    {
        internal Dictionary<string, object> isimler;
        internal string Ad;
        internal object Coz() { return isimler.TryGetValue(Ad, out var o) ? o : null; }
    }

    // A DataTemplate's or ControlTemplate's content, made anew each time; it sees the page's names.
    internal sealed class Sablon
    {
        readonly XElement eleman;
        readonly object kok;
        readonly Dictionary<string, object> isimler;

        public Sablon(XElement eleman, object kok, Dictionary<string, object> isimler)
        {
            this.eleman = eleman;
            this.kok = kok;
            this.isimler = isimler;
        }

        public object Olustur() { return new Yukleyici(kok, new Dictionary<string, object>(isimler)).Olustur(eleman); }
    }

    internal static class Donusturucu
    {
        public static object Donustur(object deger, Type tip)
        {
            if (deger == null) return tip.IsValueType ? Activator.CreateInstance(tip) : null;
            if (tip.IsInstanceOfType(deger)) return deger;
            if (tip == typeof(string)) return Convert.ToString(deger, CultureInfo.InvariantCulture);
            var ortuk = tip.GetMethod("op_Implicit", new[] { deger.GetType() });
            if (ortuk != null) return ortuk.Invoke(null, new[] { deger });
            if (tip.IsEnum) return Enum.Parse(tip, Convert.ToString(deger), true);
            // No TypeConverter is consulted, so text becomes a value only through the steps above.
            // Xamarin.Forms uses type converters for values such as Thickness or LayoutOptions.
            return Convert.ChangeType(deger, tip, CultureInfo.InvariantCulture);
        }
    }

    internal sealed class Yukleyici
    {
        const string FormsAdAlani = "http://xamarin.com/schemas/2014/forms";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<XName, Type> tipler = new Dictionary<XName, Type>();
        readonly object kok;
        readonly Dictionary<string, object> isimler;

        public Yukleyici(object kok, Dictionary<string, object> isimler)
        {
            this.kok = kok;
            this.isimler = isimler;
        }

        public object Olustur(XElement e)
        {
            var tip = Tip(e.Name);
            if (typeof(DataTemplate).IsAssignableFrom(tip))
            {
                var sablon = (DataTemplate)Activator.CreateInstance(tip);
                sablon.Icerik = new Sablon(e.Elements().First(), kok, isimler);
                return sablon;
            }
            if (!e.HasElements && !string.IsNullOrWhiteSpace(e.Value)) return Donusturucu.Donustur(e.Value.Trim(), tip);
            var o = Activator.CreateInstance(tip);
            Doldur(o, e);
            return o;
        }

        public void Doldur(object o, XElement e)
        {
            var ad = (string)e.Attribute(X + "Name");
            if (ad != null) isimler[ad] = o;
            if (o is Element el && el.isimAlani == null) el.isimAlani = isimler;
            // Attributes whose names contain a dot, such as Grid.Row, are dropped here.
            // Xamarin.Forms applies them as attached properties.
            foreach (var a in e.Attributes())
                if (!a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains("."))
                    Ozellik(o, a.Name.LocalName, a.Value);
            foreach (var c in e.Elements())
            {
                var yerel = c.Name.LocalName;
                int nokta = yerel.IndexOf('.');
                if (nokta >= 0)
                    foreach (var d in c.Elements()) Ekle(o, yerel.Substring(nokta + 1), d);
                else if (o is ResourceDictionary sozluk)
                    sozluk[(string)c.Attribute(X + "Key")] = Olustur(c);
                else
                    Ekle(o, o.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)?.Name, c);
            }
        }

        // Sets a property from an element, or adds the element to a collection property.
        void Ekle(object o, string ozellik, XElement c)
        {
            var p = ozellik == null ? null : o.GetType().GetProperty(ozellik);
            if (p == null) return;
            if (!p.CanWrite && p.GetValue(o) is IList liste) liste.Add(Olustur(c));
            else p.SetValue(o, Donusturucu.Donustur(Olustur(c), p.PropertyType));
        }

        void Ozellik(object o, string ad, string metin)
        {
            var olay = o.GetType().GetEvent(ad);
            if (olay != null)
            {
                var yontem = kok.GetType().GetMethod(metin, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                olay.AddEventHandler(o, Delegate.CreateDelegate(olay.EventHandlerType, kok, yontem));
                return;
            }
            var p = o.GetType().GetProperty(ad);
            // An attribute that names no property is silently ignored here, whereas the
            // Xamarin.Forms XAML loader reports an error.
            if (p == null) return;
            var deger = metin.StartsWith("{") ? Isaretleme(metin) : metin;
            if (deger is Binding b && !typeof(BindingBase).IsAssignableFrom(p.PropertyType))
                ((BindableObject)o).SetBinding(ad, b);
            else
                p.SetValue(o, Donusturucu.Donustur(deger, p.PropertyType));
        }

        // {Binding path, Source=..., Mode=..., FallbackValue=...}, {StaticResource key}, {x:Reference name}
        object Isaretleme(string metin)
        {
            metin = metin.Trim();
            metin = metin.Substring(1, metin.Length - 2).Trim();
            int bosluk = metin.IndexOf(' ');
            var tur = bosluk < 0 ? metin : metin.Substring(0, bosluk);
            var parcalar = Bol(bosluk < 0 ? "" : metin.Substring(bosluk + 1));
            // StaticResource looks only in Application.Current.Resources. Xamarin.Forms first
            // searches the element's own Resources and its parents' before the application's.
            if (tur == "StaticResource") return Application.Current.Resources[parcalar[0]];
            if (tur == "x:Reference") return new ReferenceExtension { isimler = isimler, Ad = parcalar[0] };
            // Any other markup extension, such as DynamicResource or x:Static, throws here.
            // Xamarin.Forms supports them.
            if (tur != "Binding") throw new NotSupportedException("XAML: " + metin);
            var binding = new Binding();
            foreach (var parca in parcalar)
            {
                int esit = parca.IndexOf('=');
                if (esit < 0 || parca.IndexOf('{') is int ayrac && ayrac >= 0 && ayrac < esit) { binding.Path = parca; continue; }
                var anahtar = parca.Substring(0, esit).Trim();
                var deger = parca.Substring(esit + 1).Trim();
                if (anahtar == "Path") binding.Path = deger;
                else if (anahtar == "Source") binding.Source = deger.StartsWith("{") ? Isaretleme(deger) : deger;
                else if (anahtar == "Mode") binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), deger);
                else if (anahtar == "FallbackValue") binding.FallbackValue = deger;
            }
            return binding;
        }

        static List<string> Bol(string metin)
        {
            var parcalar = new List<string>();
            int derinlik = 0, bas = 0;
            for (int i = 0; i <= metin.Length; i++)
            {
                if (i == metin.Length || metin[i] == ',' && derinlik == 0)
                {
                    var parca = metin.Substring(bas, i - bas).Trim();
                    if (parca.Length > 0) parcalar.Add(parca);
                    bas = i + 1;
                }
                else if (metin[i] == '{') derinlik++;
                else if (metin[i] == '}') derinlik--;
            }
            return parcalar;
        }

        static Type Tip(XName ad)
        {
            if (tipler.TryGetValue(ad, out var tip)) return tip;
            var adAlani = ad.NamespaceName == FormsAdAlani ? "Xamarin.Forms" : ad.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
            var tamAd = adAlani + "." + ad.LocalName;
            tip = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tamAd)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException("XAML: bilinmeyen tür " + tamAd);
            return tipler[ad] = tip;
        }
    }
}
