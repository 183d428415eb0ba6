// Zaślepka: stoi w miejscu Allegro REST API (api.allegro.pl), którego tu nie ma.
// Dane czyta z allegro.json, zmiany trzyma w pamięci; każdą odpowiedź liczy z danych i z żądania.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public class SerwerAllegro : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject dane;
        private readonly object blokada = new object();

        public string Url { get; private set; }

        public SerwerAllegro(string plikDanych, int port)
        {
            dane = JObject.Parse(File.ReadAllText(plikDanych));
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Obsluz(ctx));
                    }
                    catch
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        #region Obsługa żądań

        private void Obsluz(HttpListenerContext ctx)
        {
            int status = 200;
            JToken odpowiedz;
            try
            {
                lock (blokada)
                {
                    odpowiedz = Odpowiedz(ctx.Request, ref status);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                odpowiedz = Bledy("INTERNAL_ERROR", ex.Message, "");
            }
            byte[] tresc = Encoding.UTF8.GetBytes(odpowiedz.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/vnd.allegro.public.v1+json";
            ctx.Response.ContentLength64 = tresc.Length;
            ctx.Response.OutputStream.Write(tresc, 0, tresc.Length);
            ctx.Response.Close();
        }

        private JToken Odpowiedz(HttpListenerRequest req, ref int status)
        {
            string auth = req.Headers["Authorization"] ?? "";
            // Only tokens listed in allegro.json are accepted, and they never expire, unlike
            // Allegro's OAuth access tokens.
            if (!auth.StartsWith("Bearer ") || !dane["tokens"].Any(t => (string)t == auth.Substring(7)))
            {
                status = 401;
                return new JObject(new JProperty("error", "invalid_token"),
                    new JProperty("error_description", "Invalid access token: " + auth));
            }

            string sciezka = req.Url.AbsolutePath.TrimEnd('/');
            string metoda = req.HttpMethod;
            Match m = null;

            if (metoda == "GET" && sciezka == "/sale/products")
            {
                return new JObject(new JProperty("products",
                    new JArray(dane["products"].Where(p => (string)p["ean"] == req.QueryString["ean"]))));
            }
            if (metoda == "GET" && (m = Regex.Match(sciezka, @"^/sale/categories/([^/]+)/parameters$")).Success)
            {
                // Only categories present in allegro.json exist here; any other id gets 404.
                JToken parametry = dane["categories"][m.Groups[1].Value];
                if (parametry == null)
                {
                    status = 404;
                    return Bledy("NotFoundException", "Category " + m.Groups[1].Value + " not found", "categoryId");
                }
                return new JObject(new JProperty("parameters", parametry));
            }
            if (metoda == "GET" && (m = Regex.Match(sciezka, @"^/sale/offers/([^/]+)$")).Success)
            {
                JObject oferta = Oferta(m.Groups[1].Value);
                if (oferta == null)
                {
                    status = 404;
                    return Bledy("NotFoundException", "Offer " + m.Groups[1].Value + " not found", "offerId");
                }
                oferta = (JObject)oferta.DeepClone();
                oferta.Remove("saleInfo");
                oferta.Remove("stats");
                return oferta;
            }
            if (metoda == "GET" && sciezka == "/sale/offers")
            {
                return ListaOfert(req.QueryString["publication.status"], req.QueryString["offer.id"],
                    req.QueryString["limit"], req.QueryString["offset"]);
            }
            if ((metoda == "POST" && sciezka == "/sale/shipping-rates") ||
                (metoda == "PUT" && (m = Regex.Match(sciezka, @"^/sale/shipping-rates/([^/]+)$")).Success))
            {
                string tresc = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                return ZapiszCennik(JObject.Parse(tresc), metoda == "PUT" ? m.Groups[1].Value : null, ref status);
            }

            status = 404;
            return Bledy("NotFoundException", metoda + " " + sciezka + " not found", "");
        }

        private JObject Oferta(string id)
        {
            return (JObject)dane["offers"].FirstOrDefault(o => (string)o["id"] == id);
        }

        private JObject ListaOfert(string statusy, string idOferty, string limit, string offset)
        {
            var pasujace = dane["offers"].Where(o =>
                (statusy == null || statusy.Split(',').Contains((string)o["publication"]["status"])) &&
                (idOferty == null || idOferty == (string)o["id"])).ToList();

            int od = offset == null ? 0 : int.Parse(offset);
            int ile = limit == null ? 20 : int.Parse(limit);
            var strona = pasujace.Skip(od).Take(ile).Select(o => new JObject(
                new JProperty("id", o["id"]),
                new JProperty("name", o["name"]),
                new JProperty("category", o["category"]),
                new JProperty("primaryImage", o["images"] != null && o["images"].Any() ? o["images"][0] : null),
                new JProperty("sellingMode", o["sellingMode"]),
                new JProperty("saleInfo", o["saleInfo"]),
                new JProperty("stock", new JObject(new JProperty("available", o["stock"]["available"]),
                    new JProperty("sold", o["stock"]["sold"]))),
                new JProperty("stats", o["stats"]),
                new JProperty("publication", new JObject(o["publication"].Children<JProperty>()
                    .Where(p => p.Name != "duration"))),
                new JProperty("afterSalesServices", o["afterSalesServices"]),
                new JProperty("additionalServices", o["additionalServices"]),
                new JProperty("external", o["external"]))).ToList();

            return new JObject(new JProperty("offers", new JArray(strona)),
                new JProperty("count", strona.Count), new JProperty("totalCount", pasujace.Count));
        }

        private JToken ZapiszCennik(JObject cennik, string id, ref int status)
        {
            var bledy = new JArray();
            if (string.IsNullOrEmpty((string)cennik["name"]))
            {
                bledy.Add(Blad("name", "Nazwa cennika jest wymagana."));
            }
            JArray stawki = cennik["rates"] as JArray ?? new JArray();
            for (int i = 0; i < stawki.Count; i++)
            {
                string sciezka = "rates[" + i + "].";
                // Only delivery-method ids, package quantity and the two amounts are validated;
                // currency, shipping times and all other fields are stored unchecked.
                if (!dane["deliveryMethods"].Any(d => (string)d["id"] == (string)stawki[i]["deliveryMethod"]?["id"]))
                {
                    bledy.Add(Blad(sciezka + "deliveryMethod.id", "Nieznana metoda dostawy."));
                }
                if (((int?)stawki[i]["maxQuantityPerPackage"] ?? 0) < 1)
                {
                    bledy.Add(Blad(sciezka + "maxQuantityPerPackage", "Liczba sztuk w paczce musi wynosić co najmniej 1."));
                }
                foreach (string pole in new[] { "firstItemRate", "nextItemRate" })
                {
                    decimal kwota;
                    if (!decimal.TryParse((string)stawki[i][pole]?["amount"], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out kwota))
                    {
                        bledy.Add(Blad(sciezka + pole + ".amount", "Kwota musi być liczbą."));
                    }
                }
            }
            if (bledy.Count > 0)
            {
                status = 422;
                return new JObject(new JProperty("errors", bledy));
            }

            JArray cenniki = (JArray)(dane["shippingRates"] ?? (dane["shippingRates"] = new JArray()));
            if (id != null)
            {
                JToken stary = cenniki.FirstOrDefault(c => (string)c["id"] == id);
                if (stary == null)
                {
                    status = 404;
                    return Bledy("NotFoundException", "Shipping rates " + id + " not found", "id");
                }
                stary.Remove();
            }
            var zapisany = new JObject(new JProperty("id", id ?? Guid.NewGuid().ToString()),
                new JProperty("name", cennik["name"]), new JProperty("rates", stawki),
                new JProperty("lastModified", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")));
            cenniki.Add(zapisany);
            return zapisany;
        }

        private static JObject Blad(string sciezka, string komunikat)
        {
            return new JObject(new JProperty("code", "VALIDATION_ERROR"), new JProperty("message", komunikat),
                new JProperty("path", sciezka), new JProperty("userMessage", komunikat));
        }

        private static JObject Bledy(string kod, string komunikat, string sciezka)
        {
            JObject blad = Blad(sciezka, komunikat);
            blad["code"] = kod;
            return new JObject(new JProperty("errors", new JArray(blad)));
        }

        #endregion
    }
}
