// Stand-in for the steel-pole factory's ERP server (NOT the real one): the same API, in-memory data from veri.json.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

namespace ErpServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = Environment.GetEnvironmentVariable("ERP_SERVER_URL");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[i + 1];
                else if (args[i].StartsWith("--urls=")) url = args[i].Substring("--urls=".Length);
            }
            Sunucu.Baslat(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080" : url).WaitForShutdown();
        }
    }

    public static class Sunucu
    {
        static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Starts a server on url (its host is forced to 127.0.0.1; port 0 picks a free one, see app.Urls)
        /// with a fresh copy of veri.json, and returns the running app.</summary>
        public static WebApplication Baslat(string url)
        {
            var u = new Uri(url);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                Args = new[] { "--hostBuilder:reloadConfigOnChange=false" },
            });
            builder.WebHost.UseUrls($"{u.Scheme}://127.0.0.1:{u.Port}");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            new Durum(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "veri.json"))).AsObject()).Esle(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static IResult Cevap(bool status, object content) =>
            Results.Json(new { status, content, error = Array.Empty<object>() }, Json);

        // A body value as text, whether it was sent as a string or a number.
        static string S(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

        static IEnumerable<JsonObject> Dizi(JsonNode n) => (n as JsonArray ?? new JsonArray()).OfType<JsonObject>();

        static bool Icerir(string deger, string aranan) =>
            string.IsNullOrEmpty(aranan) || (deger ?? "").Contains(aranan, StringComparison.OrdinalIgnoreCase);

        static bool Esit(JsonNode n, string s) => string.Equals((string)n, s, StringComparison.OrdinalIgnoreCase);

        static async Task<JsonObject> Govde(HttpRequest req)
        {
            string metin = await new StreamReader(req.Body).ReadToEndAsync();
            return string.IsNullOrWhiteSpace(metin) ? new JsonObject() : JsonNode.Parse(metin) as JsonObject ?? new JsonObject();
        }

        // "MM.dd.yyyy" (the field report's day) → "yyyy-MM-dd".
        static string Gun(string gun) =>
            DateTime.TryParseExact(gun, new[] { "MM.dd.yyyy", "M.d.yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : gun;

        // Any date the client may send (ISO, with or without time/offset, or dd.MM.yyyy) → "yyyy-MM-ddT00:00:00".
        static string Tarih(string s)
        {
            var inv = CultureInfo.InvariantCulture;
            DateTime gun = DateTime.Today;
            if (DateTime.TryParseExact(s, new[] { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yyyy HH:mm:ss", "d.M.yyyy HH:mm:ss" }, inv, DateTimeStyles.None, out var d)) gun = d;
            else if (DateTimeOffset.TryParse(s, inv, DateTimeStyles.None, out var o)) gun = o.DateTime; // the date as written, whatever the offset
            return gun.ToString("yyyy-MM-dd", inv) + "T00:00:00";
        }

        static readonly string[] IrsaliyeAlanlari = { "irsaliye_id", "irsaliye_no", "tarih", "listenumarasi", "Yuklenici", "on_plaka", "gidecegi_il_ilce", "agirlik" };

        static JsonObject Ozet(JsonObject irs)
        {
            var o = new JsonObject();
            foreach (var alan in IrsaliyeAlanlari) o[alan] = irs[alan]?.DeepClone();
            return o;
        }

        // One server's state: a fresh copy of veri.json plus the photo bytes by file name.
        sealed class Durum
        {
            readonly JsonObject db;
            readonly Dictionary<string, byte[]> dosyalar = new();
            readonly object kilit = new();

            public Durum(JsonObject veri)
            {
                db = veri;
                foreach (var irs in Dizi(db["irsaliyeler"]))
                    foreach (var f in Dizi(irs["fotograflar"]))
                    {
                        dosyalar[(string)f["dosya"]] = Convert.FromBase64String((string)f["base64"]);
                        f.Remove("base64");
                    }
            }

            JsonObject Irsaliye(string id) => Dizi(db["irsaliyeler"]).FirstOrDefault(i => (string)i["irsaliye_id"] == id?.Trim());

            static IEnumerable<JsonObject> Kopya(IEnumerable<JsonObject> l) => l.Select(x => x.DeepClone().AsObject()).ToList();

            public void Esle(WebApplication app)
            {
                // Every handler runs under one lock: the state is plain JSON nodes.
                void Get(string yol, Func<HttpContext, IResult> f) => app.MapGet(yol, (HttpContext c) => { lock (kilit) return f(c); });
                void Body(string yontem, string yol, Func<JsonObject, IResult> f) =>
                    app.MapMethods(yol, new[] { yontem }, async (HttpContext c) => { var b = await Govde(c.Request); lock (kilit) return f(b); });
                string Q(HttpContext c, string ad) => c.Request.Query[ad].ToString();
                string R(HttpContext c, string ad) => c.Request.RouteValues[ad]?.ToString();

                app.MapGet("/", () => Results.Text("ERP stand-in server"));

                app.MapGet("/uploads/{file}", (string file) =>
                {
                    byte[] b;
                    lock (kilit) if (!dosyalar.TryGetValue(file, out b)) return Results.NotFound();
                    if (!new FileExtensionContentTypeProvider().TryGetContentType(file, out var tur)) tur = "image/jpeg";
                    return Results.File(b, tur);
                });

                Get("/api/kullanici/tum_kullanicilar", c =>
                    Cevap(true, Dizi(db["kullanicilar"]).Select(k => new JsonObject { ["Kullanici"] = (string)k["Kullanici"] }).ToList()));

                Body("POST", "/api/kullanici/login", b =>
                {
                    var k = Dizi(db["kullanicilar"]).FirstOrDefault(x => (string)x["Kullanici"] == S(b["Kullanici"]) && (string)x["AppSifre"] == S(b["AppSifre"]));
                    return k == null ? Cevap(false, new JsonArray()) : Cevap(true, new[] { k.DeepClone() });
                });

                Get("/api/personel_bilgileri/{sifre}", c =>
                {
                    var p = Dizi(db["personel"]).FirstOrDefault(x => (string)x["sifre"] == R(c, "sifre"));
                    return Cevap(p != null, p?.DeepClone());
                });

                Get("/api/personel_bilgileri/giris_cikis_arsiv/{tc}", c =>
                    Cevap(true, Kopya(Dizi(db["giris_cikis_arsiv"]).Where(x => (string)x["tc_kimlik_no"] == R(c, "tc")))));

                Get("/api/irsaliyeler/tum_irsaliyeler", c =>
                {
                    int.TryParse(Q(c, "page"), out int sayfa);
                    var liste = Dizi(db["irsaliyeler"])
                        .Where(i => Icerir((string)i["listenumarasi"], Q(c, "listenumarasi")) && Icerir((string)i["on_plaka"], Q(c, "on_plaka"))
                                 && Icerir((string)i["Yuklenici"], Q(c, "yuklenici")) && Icerir((string)i["gidecegi_il_ilce"], Q(c, "gidecegi_il_ilce")))
                        .OrderByDescending(i => (string)i["tarih"], StringComparer.Ordinal)
                        .ThenByDescending(i => int.Parse((string)i["irsaliye_id"]))
                        .Skip(Math.Max(sayfa, 0) * 10).Take(10).Select(Ozet).ToList();
                    return Cevap(true, liste);
                });

                Get("/api/irsaliyeler/irsaliye_getir", c =>
                {
                    var irs = Irsaliye(Q(c, "irsaliye_id"));
                    if (irs == null) return Cevap(false, new JsonArray());
                    var satirlar = Dizi(irs["satirlar"]).ToList();
                    if (satirlar.Count == 0) satirlar.Add(new JsonObject());
                    return Cevap(true, satirlar.Select(s =>
                    {
                        var o = Ozet(irs);
                        foreach (var alan in new[] { "direk", "aciklama", "adet" }) o[alan] = s[alan]?.DeepClone();
                        return o;
                    }).ToList());
                });

                Body("PUT", "/api/irsaliyeler/guncelle", b =>
                {
                    var irs = Irsaliye(S(b["irsaliye_id"]));
                    if (irs == null) return Cevap(false, new JsonArray());
                    irs["agirlik"] = S(b["agirlik"]);
                    irs["irsaliye_no"] = S(b["irsaliye_no"]);
                    return Cevap(true, new JsonArray());
                });

                Get("/api/irsaliyeler/fotograflar", c =>
                {
                    var irs = Irsaliye(Q(c, "irsaliye_id"));
                    return Cevap(true, irs == null ? new List<JsonObject>() : Dizi(irs["fotograflar"]).Select(f => new JsonObject
                    {
                        ["irsaliye_id"] = (string)irs["irsaliye_id"],
                        ["url"] = "uploads/" + (string)f["dosya"],
                        ["thumb_url"] = "uploads/" + (string)f["dosya"],
                    }).ToList());
                });

                Body("POST", "/api/irsaliyeler/kaydet", b =>
                {
                    var siparis = Dizi(db["siparisler"]).FirstOrDefault(s => Esit(s["ListeNumarasi"], S(b["listenumarasi"])?.Trim()));
                    if (siparis == null) return Cevap(false, new JsonArray());
                    string id = S(b["irsaliye_id"])?.Trim();
                    JsonObject irs;
                    if (string.IsNullOrEmpty(id) || id == "0")
                    {
                        var hepsi = db["irsaliyeler"].AsArray();
                        int yeni = Dizi(hepsi).Select(i => int.Parse((string)i["irsaliye_id"])).DefaultIfEmpty(0).Max() + 1;
                        irs = new JsonObject { ["irsaliye_id"] = yeni.ToString(), ["irsaliye_no"] = "", ["agirlik"] = "0", ["fotograflar"] = new JsonArray() };
                        hepsi.Add(irs);
                    }
                    else if ((irs = Irsaliye(id)) == null) return Cevap(false, new JsonArray());
                    irs["tarih"] = Tarih(S(b["tarih"]));
                    irs["listenumarasi"] = (string)siparis["ListeNumarasi"];
                    irs["Yuklenici"] = (string)siparis["Yuklenici"];
                    irs["gidecegi_il_ilce"] = S(b["gidecegi_il_ilce"]);
                    irs["on_plaka"] = S(b["on_plaka"]);
                    irs["satirlar"] = new JsonArray(Dizi(b["satirlar"]).Select(s => (JsonNode)new JsonObject
                    {
                        ["direk"] = S(s["direk"]), ["aciklama"] = S(s["aciklama"]), ["adet"] = S(s["adet"]),
                    }).ToArray());
                    var fotolar = irs["fotograflar"] as JsonArray ?? (JsonArray)(irs["fotograflar"] = new JsonArray());
                    foreach (var f in Dizi(b["fotograflar"]))
                    {
                        string b64 = S(f["imageArray"]);
                        if (string.IsNullOrEmpty(b64)) continue; // a photo already stored comes back without its bytes
                        byte[] bayt = Convert.FromBase64String(b64);
                        string uzanti = bayt.Length > 3 && bayt[0] == 0x89 && bayt[1] == 'P' ? ".png" : ".jpg";
                        int n = 1;
                        while (dosyalar.ContainsKey($"irsaliye_{irs["irsaliye_id"]}_{n}.jpg") || dosyalar.ContainsKey($"irsaliye_{irs["irsaliye_id"]}_{n}.png")) n++;
                        string dosya = $"irsaliye_{irs["irsaliye_id"]}_{n}{uzanti}";
                        dosyalar[dosya] = bayt;
                        fotolar.Add(new JsonObject { ["dosya"] = dosya });
                    }
                    return Cevap(true, new[] { Ozet(irs) });
                });

                Get("/api/imalatsirasi/getir", c =>
                    Cevap(true, Kopya(Dizi(db["imalat_sirasi"]).OrderBy(x => int.Parse((string)x["Sira"])))));

                Get("/api/saharaporu/yol_getir/{gun}", c =>
                {
                    string gun = Gun(Uri.UnescapeDataString(R(c, "gun")));
                    return Cevap(true, Kopya(Dizi(db["saha_raporu"]).Where(x => (string)x["tarih"] == gun)));
                });

                Body("POST", "/api/saharaporu/yolkaydet", b =>
                {
                    string gun = Gun(S(b["gun"]));
                    Satirlari_degistir(gun, "yol_sol_taraf", b["yolsol"]);
                    Satirlari_degistir(gun, "yol_sag_taraf", b["yolsag"]);
                    return Cevap(true, new JsonArray());
                });

                Body("POST", "/api/saharaporu/tarlakaydet", b =>
                {
                    string gun = Gun(S(b["gun"]));
                    Satirlari_degistir(gun, "tarla_yukari", b["tarlayukari"]);
                    Satirlari_degistir(gun, "tarla_asagi", b["tarlaasagi"]);
                    Notu_degistir(gun, "tarla_yukari_acilmis", S(b["yukari_acilmis"]));
                    Notu_degistir(gun, "tarla_asagi_acilmis", S(b["asagi_acilmis"]));
                    return Cevap(true, new JsonArray());
                });

                Get("/api/poz/poz_getir", c =>
                {
                    var poz = Dizi(db["pozlar"]).FirstOrDefault(p => Esit(p["direk"], Q(c, "direk").Trim()) && Esit(p["pozno"], Q(c, "pozno").Trim()));
                    if (poz == null) return Cevap(false, null);
                    var bilgi = poz.DeepClone().AsObject();
                    bilgi.Remove("uretilenler");
                    return Cevap(true, new JsonObject { ["poz_bilgisi"] = new JsonArray(bilgi), ["uretilenler"] = poz["uretilenler"]?.DeepClone() ?? new JsonArray() });
                });

                Get("/api/siparisler/siparis_getir", c =>
                {
                    var s = Dizi(db["siparisler"]).FirstOrDefault(x => Esit(x["ListeNumarasi"], Q(c, "listenumarasi").Trim()));
                    return s == null ? Cevap(false, new JsonArray()) : Cevap(true, new[] { s.DeepClone() });
                });
            }

            // Replaces that day's rows of one factory section with the rows that have a list number or a package.
            void Satirlari_degistir(string gun, string bolum, JsonNode satirlar)
            {
                Sil(gun, bolum);
                foreach (var s in Dizi(satirlar).Where(s => !string.IsNullOrEmpty(S(s["liste_numarasi"])) || !string.IsNullOrEmpty(S(s["paket"]))))
                    Ekle(gun, bolum, S(s["sira"]), S(s["liste_numarasi"]), S(s["paket"]), null);
            }

            void Notu_degistir(string gun, string bolum, string not)
            {
                Sil(gun, bolum);
                if (!string.IsNullOrEmpty(not)) Ekle(gun, bolum, null, null, null, not);
            }

            void Sil(string gun, string bolum)
            {
                var rapor = db["saha_raporu"].AsArray();
                foreach (var x in Dizi(rapor).Where(x => (string)x["tarih"] == gun && (string)x["fabrika_bolumu"] == bolum).ToList()) rapor.Remove(x);
            }

            void Ekle(string gun, string bolum, string sira, string liste, string paket, string aciklama) =>
                db["saha_raporu"].AsArray().Add(new JsonObject
                {
                    ["fabrika_bolumu"] = bolum, ["sira"] = sira, ["liste_numarasi"] = liste, ["paket"] = paket, ["aciklama"] = aciklama, ["tarih"] = gun,
                });
        }
    }
}
