/*
 * Talks to the Allegro REST API through RestSharp and moves the results into SQL Server through
 * the ProcedurySQL helpers. Most request methods read the base URL from the database, add the
 * vnd.allegro.public.v1+json headers and an Authorization value, execute synchronously and parse
 * the reply with Json.NET. Offer lists are paged into an in-memory DataTable built by
 * CreateOfferTable and bulk-copied into AUK_ALL_OFERTY_POBRANE_TMP in one step. Single-offer
 * details are split into numbered dynamic fields by ZapiszPolaStatyczne and KonwertujFidy.
 * Shipping-rate creation and edits return a string dictionary holding either id and lastModified
 * or error and error_description, the latter filled by ParsBlad, while the static trybDebug flag
 * decides whether request and reply text go to the debug log.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;



namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
    public static class RequesyRest
    {
        /// <summary>
        /// Selects which publication statuses the paged PobierzAukcje overload asks for: ALL sends
        /// ACTIVE,ENDED, and ACTIVE and ENDED send one status each. Only ACTIVE also re-fetches
        /// offers that the database still lists but the API did not return.
        /// </summary>
        public enum TrybPobieraniaAukcji
        {
            ALL,
            ACTIVE,
            ENDED
        }

        /// <summary>
        /// Shared by every call in the process. DodajCennik, PobierzSzczegolyAukcji and
        /// ZwrocJsonOfert reload it from the database on entry, so it holds whatever the last of
        /// them read, and no other method reads it.
        /// </summary>
        private static bool trybDebug;

        #region Procedury prywatne

        /// <summary>
        /// Returned as-is by all three PobierzAukcje overloads when the stored token check fails,
        /// and by the paged overload when ZwrocJsonOfert reports invalid_token, so callers see one
        /// fixed message for both cases.
        /// </summary>
        private const string ErrorTokenInfo = "Sesja aplikacji wygasła lub aplikacja nie została zautoryzowana!\r\nUruchom autoryzację aplikacji i wprowadź ponownie dane do logowania Allegro.";
        

        /// <summary>
        /// Builds the request half of a debug log entry. For example, method POST, url U and path
        /// /sale/shipping-rates give "Metoda: POST U/sale/shipping-rates", then a new line and
        /// "body: " followed by the JSON; GET callers pass an empty body. The catch returns
        /// whatever was built so far, the empty string, so preparing the log cannot stop a request.
        /// </summary>
        private static string PrzygotujDaneDoZapisuLog(string url, string sciezka, Method method, string body)
        {
            string requestLog = "";
            try
            {
                requestLog = $"Metoda: {method} {url}{sciezka}\r\nbody: {body}";
                return requestLog;
            }
            catch
            {
                return requestLog;
            }
        }

        /// <summary>
        /// Wraps ProcedurySQL.ZapiszDebugLog so that a failed log write only shows a message box
        /// and the API call being logged carries on. requestInfo comes from
        /// PrzygotujDaneDoZapisuLog; error is empty for a successful call and holds the exception
        /// text otherwise.
        /// </summary>
        private static void ZapiszDoDebugLog(string connectionString, string requestInfo, DateTime requestDate, string responseInfo, DateTime responseDate, string error)
        {
            try
            {
                ProcedurySQL.ZapiszDebugLog(connectionString, requestInfo, requestDate, responseInfo, responseDate, error);
            }
            catch (Exception e)
            {
                TestBox("Błąd zapisu do debug log\r\n"+e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Shows a modal message box, so the calling thread waits until the user closes it; the
        /// bulk-copy catch blocks in PobierzAukcje call it before returning their error text.
        /// </summary>
        public static void TestBox(string s)
        {
            MessageBox.Show(s, "Info Box");
        }

        #region Procedury publiczne
        
        /// <summary>
        /// True when a dictionary returned by DodajCennik or EdytujCennik carries the error key
        /// that ParsBlad adds; a dictionary from a clean success holds only id and lastModified.
        /// </summary>
        public static bool CzyBlad(Dictionary<string, string> dic)
        {
            return dic.ContainsKey("error");
        }


        /// <summary>
        /// Reads the message stored by ParsBlad; the indexer throws KeyNotFoundException on a
        /// dictionary without error_description, so check CzyBlad first.
        /// </summary>
        public static string KomunikatBledu(Dictionary<string, string> dic)
        {
            return dic["error_description"];
        }

        /// <summary>
        /// Fills dic with error and error_description from a failed shipping-rate reply in json2
        /// and uses sr to name the rate an error points at. A top-level error field gives the token
        /// message for invalid_token and a generic message for any other value. When that field is
        /// absent, reading it throws, and the catch turns the errors array into one message per
        /// entry. If that also throws, the dictionary is cleared and the generic message is stored;
        /// the same dic is returned.
        /// </summary>
        public static Dictionary<string, string> ParsBlad(Dictionary<string, string> dic, JObject json2, CennikDostawy sr, string connectionString)
        {
            string error = "";
            string error_description = "";

            try
            {
                // On a JObject without an error property the indexer yields null and ToString
                // throws, which is how control reaches the errors-array branch below.
                error = json2["error"].ToString();
                if(error== "invalid_token")
                {
                    dic.Add("error", error);
                    dic.Add("error_description", "Token Allegro jest nieaktualny. Proszę przeprowadzić autoryzację.");
                }else
                {
                    error = "niezanany";
                    error_description = "Wystąpił błąd w trakcie tworzenia cennika. Cennik wysyłki nie został utworzony.";

                    dic.Add("error", error);
                    dic.Add("error_description", error_description);
                }

            }
            catch
            {
                error = "";
                error_description = "Wystąpił bład:";

                try
                {
                    // An absent errors property gives a null JArray, and the foreach over it
                    // throws into the inner catch, so an empty or unparsed json2 ends in the
                    // generic message.
                    JArray jt = (JArray)json2["errors"];

                    foreach (JToken err in jt)
                    {
                        error = err["code"].ToString();
                        // Picks the first bracketed index from the error path. For a path such as
                        // rates[2].deliveryMethod the match is "2]"; the bracket is cut off and
                        // rate 2 of sr is looked up so its delivery method name can be appended.
                        // Paths without a bracketed number add nothing.
                        string tmp = Regex.Match(err["path"].ToString(), @"\d+]").Value;
                        if (string.IsNullOrEmpty(tmp))
                        {
                            tmp = "";
                        }
                        else
                        {
                            tmp = tmp.Remove(tmp.Length - 1);
                            int i = Int32.Parse(tmp);
                            tmp = sr.rates[i].deliveryMethod.id.ToString();
                            // The delivery method id of that rate is turned into a display name
                            // through the database. An index beyond sr.rates throws and drops to
                            // the generic message in the inner catch.
                            tmp = ProcedurySQL.PobierzNazweSposobuDostawy(connectionString, tmp);
                            tmp = Environment.NewLine + "nazwa cennika: " + tmp;
                        }
                        // Messages accumulate after the "Wystąpił bład:" header, each preceded by
                        // a blank line, with the rate name line when one was found.
                        error_description = error_description + Environment.NewLine + Environment.NewLine + err["userMessage"].ToString()+tmp;

                    }
                    // The keys are added only after the loop, so a failure inside the loop has not
                    // yet touched dic.
                    dic.Add("error", "error");
                    dic.Add("error_description", error_description);
                }
                catch(Exception ex)
                {
                    // Clearing first keeps Add from failing on a key left by an earlier ParsBlad
                    // call on the same dictionary, which happens when DodajCennik or EdytujCennik
                    // call it twice.
                    dic.Clear();
                    error = "niezanany";
                    error_description = "Wystąpił błąd w trakcie tworzenia cennika. Cennik wysyłki nie został utworzony.";

                    dic.Add("error", error);
                    dic.Add("error_description", error_description);
                }
            }
            return dic;
        }

        
        /// <summary>
        /// Looks up catalogue products by EAN with a GET on /sale/products and returns one Produkt
        /// per entry of the products array. The first 15 characters of ber are dropped before it
        /// goes into the Authorization header, so ber must be at least that long. There is no error
        /// handling: a request, parse or missing-array failure reaches the caller as an exception.
        /// </summary>
        public static List<Produkt> ZwrocProduktListePoEAN(string ean, string ber, string connectionString)
        {
            ber = ber.Remove(0, 15);

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            RestClient endpoint = new RestClient(URL); //added the RestSharp.

            //dodanie do endpointa parametu
            var request = new RestRequest("/sale/products?ean="+ean, Method.GET);

            // Forces TLS 1.2 for the whole process before the call; every request method here sets
            // the same value.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Authorization", ber);

            IRestResponse response = endpoint.Execute(request);

            var content = response.Content; // raw content as string

            JObject json = JObject.Parse(content);

            List<Produkt> prodList = new List<Produkt>();

            // A reply without a products array gives a null li, and the foreach below then throws.
            JArray li = (JArray)json["products"];
            foreach (JToken jt in li)
            {
                // Each token is turned back into text and deserialised on its own, so one
                // malformed product aborts the whole list with an exception.
                Produkt pl = JsonConvert.DeserializeObject<Produkt>(jt.ToString());
                prodList.Add(pl);
            }
            return prodList;
        }

        /// <summary>
        /// Dodaj cennik
        /// </summary>
        public static Dictionary<string, string> DodajCennik(CennikDostawy sr, string ber, string connectionString)
        {
            // Posts sr as a new shipping rate to /sale/shipping-rates. The returned dictionary
            // holds id and lastModified from the reply on success, or error and error_description
            // filled by ParsBlad. Unlike the GET methods, ber goes into the header unchanged.
            // trybDebug is reloaded first, so this call is logged according to the current
            // database setting.
            trybDebug = ProcedurySQL.SprawdzTrybDebug(connectionString);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            string json = JsonConvert.SerializeObject(sr, Formatting.Indented);

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);
            
            RestClient endpoint = new RestClient(URL); //added the RestSharp.
            
            //dodanie do endpointa parametu
            var request = new RestRequest("/sale/shipping-rates", Method.POST);
            // The log text is built from the same json string that is sent, so the logged body
            // matches the request body.
            string logReq = PrzygotujDaneDoZapisuLog(URL, "/sale/shipping-rates", Method.POST, json);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Accept-Language", "pl-PL");
            request.AddHeader("Authorization", ber);

            // Sends the serialised rate as the raw body, with the Allegro media type as its
            // content type.
            request.AddParameter("application/vnd.allegro.public.v1+json", json, ParameterType.RequestBody);

            IRestResponse response;
            // Starts as an empty object so that ParsBlad and the id lookup below have something to
            // read when Execute or Parse throws.
            JObject json2 = new JObject();
            DateTime requestDate =DateTime.Now;
            try
            {
                response = endpoint.Execute(request);
                // Both timestamps are local machine times taken around Execute, so their
                // difference spans the whole request.
                DateTime responseDate =DateTime.Now;

                var content = response.Content; // raw content as string
                // An error reply is still valid JSON and parses here; it fails only in the id
                // lookup below, where ParsBlad reads its error or errors fields.
                json2 = JObject.Parse(content);

                if (trybDebug)
                {
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, response.Content, responseDate, "");
                }
            }
            catch(Exception ex)
            {
                // Reached when the reply is not JSON or the call throws. json2 is still empty, so
                // ParsBlad stores the generic message. The id lookup that follows then throws as
                // well and calls ParsBlad a second time, which clears the dictionary and ends in
                // the same generic message.
                DateTime responseDate = DateTime.Now;
                if (trybDebug)
                {
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, "", responseDate, ex.ToString());
                }
                ParsBlad(dic, json2, sr, connectionString);
            }

            try
            {
                // Both values must be present for success; a missing id or lastModified throws and
                // hands the reply to ParsBlad instead.
                dic.Add("id", json2["id"].ToString());
                dic.Add("lastModified", json2["lastModified"].ToString());
            }
            catch (Exception ex)
            {
                ParsBlad(dic, json2, sr, connectionString);
            }

            return dic;
        }


        /// <summary>
        /// Edytuj cennik
        /// </summary>
        public static Dictionary<string, string> EdytujCennik(CennikDostawy sr, string ber, string connectionString)
        {
            // Sends sr with PUT to the rate addressed by sr.id and builds the same
            // success-or-error dictionary as DodajCennik, through the same two ParsBlad calls. It
            // writes no debug log and does not refresh trybDebug, and ber goes into the header
            // unchanged.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string json = JsonConvert.SerializeObject(sr, Formatting.Indented);

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            RestClient endpoint = new RestClient(URL); //added the RestSharp.

            // sr.id selects the rate to replace and is concatenated into the path as it is.
            var request = new RestRequest("/sale/shipping-rates/" + sr.id, Method.PUT); //dodanie do endpointa parametu

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Accept-Language", "pl-PL");
            request.AddHeader("Authorization", ber);

            request.AddParameter("application/vnd.allegro.public.v1+json", json, ParameterType.RequestBody);

            
            IRestResponse response;
            JObject json2 = new JObject();

            try
            {
                response = endpoint.Execute(request);
                var content = response.Content; // raw content as string
                // As in DodajCennik, an error reply parses here and is turned into error fields by
                // the id lookup below.
                json2 = JObject.Parse(content);
            }
            catch (Exception ex)
            {
                ParsBlad(dic, json2, sr, connectionString);
            }

            try
            {
                dic.Add("id", json2["id"].ToString());
                dic.Add("lastModified", json2["lastModified"].ToString());
            }
            catch (Exception ex)
            {
                ParsBlad(dic, json2, sr, connectionString);
            }
            return dic;
        }

        /// <summary>
        /// Fetches the parameter definitions of category catId and converts the parameters array
        /// into CatParameter objects. Only a missing parameters array is caught: the
        /// NullReferenceException from iterating it leaves the list empty and puts the whole reply
        /// JSON into error. Request and parse failures propagate. The first 15 characters of ber
        /// are dropped, which is why PobierzSzczegolyAukcji pads its already-stripped value before
        /// calling here.
        /// </summary>
        public static List<CatParameter> PobierzParametryKategorii(string ber, string catId, string connectionString, out string error)
        {
            ber = ber.Remove(0, 15);
            List<CatParameter> cpList = new List<CatParameter>();

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            RestClient endpoint = new RestClient(URL); //added the RestSharp.

            //dodanie do endpointa parametu
            var request = new RestRequest("/sale/categories/" + catId + "/parameters", Method.GET);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Authorization", ber);

            IRestResponse response = endpoint.Execute(request);

            var content = response.Content; // raw content as string

            JObject json = JObject.Parse(content);
            try
            {
                
                JArray li = (JArray)json["parameters"];

                foreach (JToken jt in li)
                {
                    // SelectTokens with a plain name yields the parameter's restrictions object
                    // when it has one, so parameters without restrictions are skipped.
                    foreach(JToken tok in jt.SelectTokens("restrictions"))
                    {
                        if (tok["max"] != null)
                        {
                            // Bounds outside the Int32 range are clamped in the JSON before
                            // conversion; for example, a max of 9999999999 becomes 2147483647 and
                            // a min of -1e12 becomes -2147483648. The tokens are edited in place
                            // inside li, so ToObject below sees the clamped values.
                            if ((double)tok["max"] > Int32.MaxValue)
                            {
                                tok["max"] = Int32.MaxValue;
                            }
                        }
                        if (tok["min"] != null)
                        {
                            if ((double)tok["min"] < Int32.MinValue)
                            {
                                tok["min"] = Int32.MinValue;
                            }
                        }
                    }
                    
                }
                // error is set to empty only on this path. Both callers treat a non-empty list as
                // success.
                cpList = li.ToObject<List<CatParameter>>();
                error = "";
            }
            catch(NullReferenceException nex)
            {
                error = json.ToString();
            }
            return cpList;
        }

        /// <summary>
        /// Returns the numeric id of the parameter named nazwaPola in category catId. The result is
        /// 0 when the list is empty or no name matches, and -1 when the matching parameter's id is
        /// not an integer; the error text from PobierzParametryKategorii is not used. Only the
        /// first exact, case-sensitive name match counts.
        /// </summary>
        public static int ZnajdzParametrFID(string catId, string nazwaPola, string ber, string connectionString)
        {
            string error;
            List<CatParameter> cpList = PobierzParametryKategorii(ber, catId, connectionString, out error);
            if (cpList.Count>0)
            {
                foreach (CatParameter cp in cpList)
                {
                    if (cp.name == nazwaPola)
                    {
                        try
                        {
                            return Int32.Parse(cp.id);
                        }
                        catch
                        {
                            return -1;
                        }
                    }
                }
            }
            return 0;
        }


        public static string ZwrocJsonDoGrupowejZmianyIlosci(string ber, string nrAukcji, List<string> lista, string connectionString)
        {
            string json = "";

            ber = ber.Remove(0, 15);

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            RestClient endpoint = new RestClient(URL); //added the RestSharp.

            //dodanie do endpointa parametu
            var request = new RestRequest("/sale/offers/" + nrAukcji, Method.GET);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Authorization", ber);

            JObject json2;
            try
            {
                IRestResponse response = endpoint.Execute(request);

                var content = response.Content; // raw content as string

                json2 = JObject.Parse(content);
            }
            catch(Exception ex)
            {
                // Any failure of the request or of JObject.Parse, such as an empty body, returns
                // this fixed text instead of JSON, so callers must check for it before parsing.
                json = "Błąd komunikacji z allegro";
                return json;
            }

            try
            {
                if (lista.Contains("impliedWarranty")||
                    lista.Contains("returnPolicy")||
                    lista.Contains("warranty")||
                    lista.Contains("impliedWarrantyNull") ||
                    lista.Contains("returnPolicyNull") ||
                    lista.Contains("warrantyNull"))
                {
                    // Json.NET's parser accepts single quotes, so the template parses into an
                    // object whose impliedWarranty, returnPolicy and warranty each hold an id
                    // marker.
                    string jss = @"{
                                            'impliedWarranty': {
                                              'id': '@impliedWarranty@'
                                            },
                                            'returnPolicy': {
                                              'id': '@returnPolicy@'
                                            },
                                            'warranty': {
                                              'id': '@warranty@'
                                            }
                                          }";

                    // The old afterSalesServices property is removed before the template is added,
                    // because Add throws on a name the object already has. When the offer has no
                    // such property, Property returns null, the Remove call throws, and the
                    // conversion message is returned.
                    json2.Property("afterSalesServices").Remove();
                    json2.Add(new JProperty("afterSalesServices", JObject.Parse(jss)));
                    if (lista.Contains("impliedWarrantyNull"))
                    {
                        // Assigning null stores a JSON null. For example, lista with warranty and
                        // returnPolicyNull yields returnPolicy: null, while the other two keep
                        // their markers.
                        json2["afterSalesServices"]["impliedWarranty"] = null;
                    }
                    if (lista.Contains("returnPolicyNull"))
                    {
                        json2["afterSalesServices"]["returnPolicy"] = null;
                    }
                    if (lista.Contains("warrantyNull"))
                    {
                        json2["afterSalesServices"]["warranty"] = null;
                    }
                }

                // These edits write into nested objects of the reply; if a parent such as delivery
                // or stock is absent, the indexer chain throws and the conversion message is
                // returned.
                if (lista.Contains("handlingTime"))
                {
                    json2["delivery"]["handlingTime"] = "@handlingTime@";
                }

                if (lista.Contains("tytul"))
                {
                    json2["name"] = "@tytul@";
                }

                if (lista.Contains("unit"))
                {
                    json2["stock"]["unit"] = "@unit@";
                }

                if (lista.Contains("shippingRates"))
                {
                    json2["delivery"]["shippingRates"]["id"] = "@shippingRates@";
                }


                // ToString gives indented JSON of the whole offer, including every field that
                // lista did not touch.
                json = json2.ToString();
            }
            catch(Exception ex)
            {
                json = "Błąd konwersji komunikatu zwrotnego";
                return json;
            }
            return json;
        }



        /// <summary>
        /// Loads offer aukID from the API and writes it into database fields. The stored offer
        /// number is fetched, the offer and its category parameters are read, then
        /// SkopiujPolaRestDoTMP runs before ZapiszPolaStatyczne, KonwertujFidy and the image loop
        /// write the data. Each failure after that copy calls PrzywrocPolaRestTMP and returns an
        /// error text. Full success calls WyczyscPolaTMP, UstawStatusRest and
        /// UstawStatusImportAukcji and returns the empty string, the same value the early skip
        /// returns.
        /// </summary>
        public static string PobierzSzczegolyAukcji(string ber, int aukID, string connectionString, int idKonfiguracji)
        {
            trybDebug = ProcedurySQL.SprawdzTrybDebug(connectionString);

            //SPRAWDŹ CZY NALEŻY POBIERAĆ AUKCJE
            if (ProcedurySQL.PobierzKonfiguracjePobieraniaZmian(connectionString, idKonfiguracji) == 1)
            {
                if (ProcedurySQL.PobierzStatusImportuAukcji(connectionString, aukID) == 1)
                {
                    if (ProcedurySQL.PobierzStatusRestAukcji(connectionString, aukID) == 1)
                    {
                        return "";
                    }
                }
            }
            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            string numer = ProcedurySQL.PobierzNrAukcji(connectionString, aukID);
            var error = "";
            // ber loses its first 15 characters here, and the stripped value is sent as the
            // Authorization header of the offer request.
            ber = ber.Remove(0, 15);

            string catId = "";
            
            RestClient endpoint = new RestClient(URL); //added the RestSharp.
            var request = new RestRequest("/sale/offers/" + numer, Method.GET); //dodanie do endpointa parametu

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Authorization", ber);

            string logReq = PrzygotujDaneDoZapisuLog(URL, "/sale/offers/" + numer, Method.GET,"");
            DateTime requestDate = DateTime.Now;

            // auk starts as an empty Aukcja so the variable is assigned on every path; it is used
            // only after a successful parse.
            Aukcja auk = new Aukcja();
            List<CatParameter> cpList;
            JObject json2;
            try
            {

                IRestResponse response = endpoint.Execute(request);
                DateTime responseDate = DateTime.Now;
                var content = response.Content; // raw content as string

                json2 = JObject.Parse(content);

                // The reply is kept twice: json2 as raw JSON, which ZapiszPolaStatyczne reads for
                // the description, and auk as the typed object.
                auk = JsonConvert.DeserializeObject<Aukcja>(json2.ToString());

                if (trybDebug)
                {
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, json2.ToString(), responseDate, "");
                }

                // InicjujNulle runs after the debug log write, and an exception from it is handled
                // like a request failure.
                auk.InicjujNulle();
            }
            catch (Exception ex)
            {
                DateTime responseDate = DateTime.Now;

                if (trybDebug)
                {
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, "", responseDate, ex.ToString());
                }
                // The full exception text, stack trace included, is appended to the message
                // returned to the caller.
                error = "Błąd komunikacji z allegro: "+ex.ToString();
                return error;
            }

            try
            {

                
                catId = auk.category.id;


                // Puts 15 characters back in front of the stripped token, because
                // PobierzParametryKategorii removes the first 15 itself; its Authorization header
                // therefore gets the same value as the offer request above.
                ber = "111111111111112" + ber;

                string errorParametrow = "";

                cpList = PobierzParametryKategorii(ber, catId, connectionString, out errorParametrow);
                // An empty list stops the import before any field is written; errorParametrow
                // holds the raw reply when the parameters array was missing.
                if (cpList.Count == 0)
                {
                    error = errorParametrow;
                    return error;
                }
            }
            catch(Exception ex)
            {
                error = "Błąd pobierania parametów Aukcji";
                return error;
            }
            try
            {
                //kopiuj pola rest
                ProcedurySQL.SkopiujPolaRestDoTMP(connectionString, aukID);
                // The copy just above runs before any field write, and every failure from here on
                // calls PrzywrocPolaRestTMP. The string returned by ZapiszPolaStatyczne is
                // ignored; only an exception counts as a failure.
                ZapiszPolaStatyczne(auk, aukID, connectionString, json2);
                
            }
            catch(Exception ex)
            {
                ProcedurySQL.PrzywrocPolaRestTMP(connectionString, aukID);
                error = "Błąd zapisu do bazy pól statycznych: " + ex.Message;
                return error;
            }
            try
            {
                // A parameter whose id is not an integer, or is not found in cpList, throws inside
                // KonwertujFidy and ends here.
                KonwertujFidy(auk, aukID, connectionString, cpList);
            }catch(Exception ex)
            {
                ProcedurySQL.PrzywrocPolaRestTMP(connectionString, aukID);
                error = "Błąd zapisu fidów do bazy: " + ex.Message;
                return error;
            }

            //PARSOWANIE ZDJĘĆ
            try
            {
            // A null or empty image list skips this step and still counts as success.
            if (auk.images!=null)
            if (auk.images.Count > 0)
            {
                // The first image is stored with miniatura 1 and every later one with 0, and i
                // only records that the first image has been handled. A non-empty string from
                // PobierzZdjeciaAukcji counts as an error, restores the fields and stops the loop.
                int i = 0;
                int miniatura = 0;
                foreach (Image im in auk.images)
                {
                    if (i == 0)
                    {
                        miniatura = 1;
                        string errorZdjecia = ProcedurySQL.PobierzZdjeciaAukcji(connectionString, aukID, idKonfiguracji, im.url, miniatura);
                        if(errorZdjecia!="")
                        {
                            ProcedurySQL.PrzywrocPolaRestTMP(connectionString, aukID);
                            error = "Błąd zapisu zdjęć do bazy: " + errorZdjecia;
                            return error;
                        }
                        i++;
                    }
                    else
                    {
                        miniatura = 0;
                        string errorZdjecia = ProcedurySQL.PobierzZdjeciaAukcji(connectionString, aukID, idKonfiguracji, im.url, miniatura);
                        if (errorZdjecia != "")
                        {
                            ProcedurySQL.PrzywrocPolaRestTMP(connectionString, aukID);
                            error = "Błąd zapisu zdjęć do bazy: " + errorZdjecia;
                            return error;
                        }
                    }
                }
            }
            }catch(Exception ex)
            {
                ProcedurySQL.PrzywrocPolaRestTMP(connectionString, aukID);
                error = "Błąd zapisu zdjęć do bazy: " + ex.Message;
                return error;
            }
            
            // Reached only when every step succeeded; error is still the empty string here.
            ProcedurySQL.WyczyscPolaTMP(aukID, connectionString);
            ProcedurySQL.UstawStatusRest(aukID, connectionString);
            ProcedurySQL.UstawStatusImportAukcji(aukID, connectionString);

            return error;
        }

        /// <summary>
        /// Writes the fixed offer properties of auk into numbered dynamic fields of offer ID, one
        /// ProcedurySQL call per value. Enumerated API strings are stored as short codes, prices
        /// absent from the reply go to UsunPoleAukcjiRest, and the description is taken from the
        /// raw JSON. An enumeration string not listed in a switch writes nothing. It always returns
        /// the empty string, so failures arrive only as exceptions, for example when sellingMode,
        /// stock, publication, payments, delivery or afterSalesServices is null.
        /// </summary>
        public static string ZapiszPolaStatyczne(Aukcja auk, int ID, string connectionString, JObject json)
        {
            string error = "";
            string tmp = "";

            if (auk.sellingMode.format != null)
            {
                tmp = auk.sellingMode.format;
                // The selling format goes to field 14 as a code: BUY_NOW is "1", AUCTION "0" and
                // ADVERTISEMENT "2"; any other value writes nothing.
                switch (tmp)
                {
                    case "BUY_NOW":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 14, 1, "1", 0);
                        break;
                    case "AUCTION":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 14, 1, "0", 0);
                        break;
                    case "ADVERTISEMENT":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 14, 1, "2", 0);
                        break;
                }
            }
            if (auk.category.id != null) ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 2, 1, auk.category.id, 0);
            if (auk.name != null) ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 1, 1, auk.name, 0);
            
            // available is nullable; ToString on a value such as 7 stores "7".
            if (auk.stock.available.HasValue) ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 5, 1, auk.stock.available.ToString(), 0);
            if (auk.stock.unit != null)
            {
                tmp = auk.stock.unit;
                // The stock unit goes to field 28 as a code: SET is "1", UNIT "0" and PAIR "2".
                switch (tmp)
                {
                    case "SET":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 28, 1, "1", 0);
                        break;
                    case "UNIT":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 28, 1, "0", 0);
                        break;
                    case "PAIR":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 28, 1, "2", 0);
                        break;
                }
            }

            if (auk.publication.status != null)
            {
                tmp = auk.publication.status;
                // The publication status goes to field 20 as a code: INACTIVE is "1", ACTIVE "2"
                // and ENDED "3".
                switch (tmp)
                {
                    case "INACTIVE":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 20, 1, "1", 0);
                        break;
                    case "ACTIVE":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 20, 1, "2", 0);
                        break;
                    case "ENDED":
                        ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 20, 1, "3", 0);
                        break;
                }
            }
            // Each price slot is written from the reply when present and passed to
            // UsunPoleAukcjiRest when absent. startingPrice uses field 6, price uses field 8 and
            // minimalPrice uses field 7, each storing the API amount string.
            if (auk.sellingMode.startingPrice!=null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 6, 1, auk.sellingMode.startingPrice.amount, 0);
            }
            else
            {
                ProcedurySQL.UsunPoleAukcjiRest(connectionString, ID, 6, 1);
            }
            
            if (auk.sellingMode.price!=null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 8, 1, auk.sellingMode.price.amount, 0);
            }
            else
            {
                ProcedurySQL.UsunPoleAukcjiRest(connectionString, ID, 8, 1);
            }
            if (auk.sellingMode.minimalPrice!=null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 7, 1, auk.sellingMode.minimalPrice.amount, 0);
            }
            else
            {
                ProcedurySQL.UsunPoleAukcjiRest(connectionString, ID, 7, 1);
            }
            
            // The start time is written as text made of eight date digits, a space, and then
            // hours, minutes and seconds, with no time-zone conversion.
            if (auk.publication.startingAt.HasValue) ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 3, 1, auk.publication.startingAt.Value.ToString("yyyyMMdd HH:mm:ss"), 0);
            if (auk.publication.duration != null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 4, 1, auk.publication.duration, 0);
            }
            else
            {
                // A missing duration is stored as the four-letter text null, not as a database
                // null, so field 4 always receives a value.
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 4, 1, "null", 0);
            }
            // Promotion flags are written only when true; a false or null flag writes nothing to
            // fields 44 to 47.
            if (auk.promotion != null) 
            {
                if (auk.promotion.emphasized == true)
                {
                    ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 44, 1, "true", 0);
                }
                if (auk.promotion.bold == true)
                {
                    ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 45, 1, "true", 0);
                }
                if (auk.promotion.highlight == true)
                {
                    ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 46, 1, "true", 0);
                }
                if (auk.promotion.departmentPage == true)
                {
                    ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 47, 1, "true", 0);
                }
            }
            
            //ustaw fatrę
            if(auk.payments.invoice != null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 40, 1, auk.payments.invoice, 0);
            }

            if(auk.delivery.shippingRates.id != null) {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 22, 1, auk.delivery.shippingRates.id, 0);
            }
            
            if (auk.delivery.handlingTime!=null)ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 340, 1, auk.delivery.handlingTime, 0);

            // Field 9 is set to "PL" on every import, whatever the reply holds.
            ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 9, 1, "PL", 0);

            
            // auk.description only decides whether to write. The stored value is the description's
            // JSON text taken from the raw reply, so its structure is kept as JSON.
            if (auk.description != null) ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 341, 1, json["description"].ToString(), 0);
            
            
            // Implied-warranty, return-policy and warranty ids go to fields 41, 42 and 43; a null
            // id writes nothing.
            if(auk.afterSalesServices.impliedWarranty.id != null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 41, 1, auk.afterSalesServices.impliedWarranty.id, 0);
            }
            if(auk.afterSalesServices.returnPolicy.id != null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 42, 1, auk.afterSalesServices.returnPolicy.id, 0);
            }
            if(auk.afterSalesServices.warranty.id != null)
            {
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, 43, 1, auk.afterSalesServices.warranty.id, 0);
            }
            

            return error;
        }

        //---------------------------------------------------------------------------------------

        public static string KonwertujFidy(Aukcja auk, int ID, string connectionString, List<CatParameter> parList)
        {
            // Writes each offer parameter of auk into the dynamic field named by par.id for offer
            // ID, using its definition from parList to choose two codes. Required parameters pass
            // 2 and optional ones 3 as the third argument, and the type code comes from the switch
            // below. The value is the comma-joined values, otherwise the comma-joined valuesIds,
            // otherwise from-to of rangeValue, otherwise empty. It returns the empty string.
            string error = "";
            string wartosc;
            int moznaZmieniac;
            int typFid;
            CatParameter cp;
            foreach (Parameter par in auk.parameters)
            {
                wartosc = "";


                //id z string na int
                int aukFiedID = int.Parse(par.id);
                
                //Znajdz pole w cp slowniku za pomocą id pola
                cp = parList.Find(x => x.id.Equals(par.id));
                // Find returns null for an id absent from the category definitions, and reading
                // required on that null throws, which stops the whole loop.
                if (cp.required)
                {
                    moznaZmieniac = 2;
                }
                else
                {
                    moznaZmieniac = 3;
                }

                // Type codes: dictionary gives 1, while integer and float give 3 when
                // restrictions.range is true and 2 otherwise. string and every other type give 2.
                switch (cp.type)
                {
                    case "dictionary":
                        if (cp.restrictions.multipleChoices.Value)
                        {
                            typFid = 1;
                        }
                        else
                        {
                            typFid = 1;
                        }
                        break;
                    case "integer":
                        if (cp.restrictions.range.Value)
                        {
                            typFid = 3;
                        }
                        else
                        {
                            typFid = 2;
                        }
                        break;
                    case "float":
                        if (cp.restrictions.range.Value)
                        {
                            typFid = 3;
                        }
                        else
                        {
                            typFid = 2;
                        }
                        break;
                    case "string":
                        typFid = 2;
                        break;
                    default:
                        typFid = 2;
                        break;
                }
                
               
                // Worked cases: values ["red","blue"] gives "red,blue"; no values but valuesIds
                // ["11","12"] gives "11,12"; only a range from 5 to 10 gives "5-10".
                if (par.values.Count > 0)
                {
                    wartosc = string.Join(",", par.values.ToArray());
                }
                else if (par.valuesIds.Count > 0)
                {
                    wartosc = string.Join(",", par.valuesIds.ToArray());
                }
                else if (par.rangeValue != null)
                {
                    wartosc = par.rangeValue.from + "-" + par.rangeValue.to;
                }

                    
                // Fields are written one at a time, so an exception partway leaves the earlier
                // parameters written; PobierzSzczegolyAukcji then calls PrzywrocPolaRestTMP.
                ProcedurySQL.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(connectionString, ID, aukFiedID, moznaZmieniac, wartosc, typFid);

            }
            return error;
        }

        /// <summary>
        /// Performs one GET on /sale/offers with the given query string and returns the reply as
        /// indented JSON. It returns the literal invalid_token when
        /// ErrorResult.SprawdzCzyZwroconyBlad is true for the body, and returns the fixed
        /// parsing-error message on any exception, including a null or non-JSON body. The
        /// PobierzAukcje overloads compare the result with that exact message to decide on a retry,
        /// so the text must stay identical in all four places. It takes the base URL and ber from
        /// its caller and sends ber unchanged.
        /// </summary>
        public static string ZwrocJsonOfert(string connectionString,string url, string parametry, string ber)
        {
            trybDebug = ProcedurySQL.SprawdzTrybDebug(connectionString);

            string json = "";
            DateTime requestDate;
            DateTime responseDate;
            string logReq = PrzygotujDaneDoZapisuLog(url, "/sale/offers" + parametry, Method.GET,"");

            RestClient endpoint = new RestClient(url); //added the RestSharp.
            var request = new RestRequest("/sale/offers" + parametry, Method.GET);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.AddHeader("Accept", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Content-Type", "application/vnd.allegro.public.v1+json");
            request.AddHeader("Authorization", ber);

            requestDate = DateTime.Now;
            try
            {

                JObject json2;

                IRestResponse response = endpoint.Execute(request);

                responseDate = DateTime.Now;
                if (trybDebug) {
                    // The raw body is logged before the error check, so even an error reply or
                    // unparsable text appears in the debug log.
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, response.Content, responseDate, ""); }


                // A null body skips the check and then fails in JObject.Parse, which lands in the
                // catch.
                if (response.Content != null)
                {
                    var serviceErrorResult = new ErrorResult();
                    if (serviceErrorResult.SprawdzCzyZwroconyBlad(response.Content))
                        return "invalid_token";
                }

                json2 = JObject.Parse(response.Content);
                json = json2.ToString();
            }
            catch (Exception ex)
            {
                responseDate = DateTime.Now;
                if (trybDebug)
                {
                    ZapiszDoDebugLog(connectionString, logReq, requestDate, "", responseDate, ex.ToString());
                }
                json = "Błąd parsowania komunikatu zwortnego rest API.";
                return json;
            }

           


            return json;
        }

        /// <summary>
        /// Pobierz aukcje z allegro do tabeli AUK_ALL_OFERTY_POBRANE_TMP na podstawie trybu pobierania TrybPobieraniaAukcji 
        /// </summary>
        public static string PobierzAukcje(string ber, string connectionString, int idKonfiguracji, TrybPobieraniaAukcji tryb)
        {

            // Downloads all offers of the chosen status in pages of 1000 into one DataTable and
            // bulk-copies them into AUK_ALL_OFERTY_POBRANE_TMP, tagged with a new session GUID
            // that is returned on success. Each page gets up to three attempts. A page that still
            // fails, or any row that cannot be built, returns an error before anything is written.
            // In ACTIVE mode, offers listed by ZwrocListeTrwających but absent from the pages are
            // then fetched one by one into the same session.
            if (!ProcedurySQL.SprawdzWaznoscTokenaRest(idKonfiguracji, connectionString))
            {
                return ErrorTokenInfo;
            }

            string parametry="";

            int i = 0;
            // Starts at 1000 only so the loop runs at least once; after each page it is replaced
            // by the totalCount of the reply.
            int totalCount = 1000;
            string guid_zew = Guid.NewGuid().ToString();

            List<string> zakonczone = new List<string>();

            if (string.IsNullOrEmpty(ber))
            {
                // An empty ber is read from the database for this configuration; either way its
                // first 15 characters are removed below.
                ber = ProcedurySQL.PobierzBearer(idKonfiguracji, connectionString);
            }

            if (tryb == TrybPobieraniaAukcji.ALL)
            {              
                // The offset number is appended per page, so the second request, for example, ends
                // with offset=1000.
                parametry = "?publication.status=ACTIVE,ENDED&limit=1000&offset=";
            }
            else if (tryb == TrybPobieraniaAukcji.ACTIVE)
            {
                parametry = "?publication.status=ACTIVE&limit=1000&offset=";
                // Only ACTIVE mode loads this list. Every offer seen in a page is removed from it,
                // and what remains is fetched separately after the bulk copy.
                zakonczone = ProcedurySQL.ZwrocListeTrwających(connectionString, idKonfiguracji);
            }
            else if (tryb == TrybPobieraniaAukcji.ENDED)
            {
                parametry = "?publication.status=ENDED&limit=1000&offset=";
            }

            
            DataTable tab = CreateOfferTable();

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            string error = guid_zew;
            // From here on ber is the stripped token, which ZwrocJsonOfert and the five-argument
            // overload send as they receive it.
            ber = ber.Remove(0, 15);

            //rozpoczęcie pętli

            while (i < totalCount)
            {

                // Pagination: with totalCount 2350 the offsets are 0, 1000 and 2000, after which i
                // is 3000 and the loop stops. A totalCount of 0 ends it after the first page.
                Oferta off = new Oferta();

                int j = 0;
                bool zwrocoOK = false;
                // Up to three attempts per page. The parsing-error message and a deserialization
                // exception each use one attempt, continue re-tests the condition, invalid_token
                // returns at once, and a success leaves through break.
                while (j < 3 && !zwrocoOK)
                {
                    try
                    {
                        string jsonResult = ZwrocJsonOfert(connectionString, URL, parametry + i.ToString(), ber);
                        if (jsonResult == "Błąd parsowania komunikatu zwortnego rest API.")
                        {
                            zwrocoOK = false;
                            j = j + 1;
                            continue;
                        }

                        if(jsonResult== "invalid_token")
                        {
                            return ErrorTokenInfo;
                        }

                        off = JsonConvert.DeserializeObject<Oferta>(jsonResult);
                        zwrocoOK = true;
                        break;
                    }
                    catch
                    {
                        zwrocoOK = false;
                        j = j + 1;
                    }
                }

                if (!zwrocoOK)
                {
                    return "Błąd komunikacji z API Allegro.";
                }

                try
                {
                    // A page whose offers list is null throws here and is reported as the table
                    // error.
                    foreach (Offer ofr in off.offers)
                    {
                        // InicjujNulle runs before any nested property such as primaryImage or
                        // sellingMode.price is read below.
                        ofr.InicjujNulle();

                        if (tryb == TrybPobieraniaAukcji.ACTIVE)
                        {
                            //jeśli aukcja została dodana do tabeli zwrotnej TMP -> usunąć z listy
                            if (zakonczone.Contains(ofr.id))
                            {
                                // Removing the id leaves in the list only offers that none of the
                                // returned pages contained, and those are fetched singly later.
                                zakonczone.Remove(ofr.id);
                            }
                        }

                        DataRow dtrow = tab.NewRow();                      
                        dtrow["ID"] = 0;
                        dtrow["GUID_SESJI"] = guid_zew;
                        dtrow["NUMER_AUKCJI"] = ofr.id;
                        // Values must fit the DataTable columns: a string longer than a column's
                        // MaxLength, such as a title over 200 characters, makes the assignment
                        // throw, and the whole download returns the table error.
                        dtrow["TYTUL"] = ofr.name;
                        dtrow["KATEGORIA"] = ofr.category.id;

                        // Empty strings and nulls become DBNull so the column receives NULL rather
                        // than empty text; the same rule applies to each price below.
                        if (!string.IsNullOrEmpty(ofr.primaryImage.url))
                        {
                            dtrow["URL_ZJDECIA"] = ofr.primaryImage.url;
                        }
                        else
                        {
                            dtrow["URL_ZJDECIA"] = DBNull.Value;
                        }

                        dtrow["TRYB"] = ofr.sellingMode.format;


                        // Prices stay as the API's amount strings, in string columns of at most 20
                        // characters.
                        if (!string.IsNullOrEmpty(ofr.sellingMode.price.amount))
                        {
                            dtrow["CENA_KT"] = ofr.sellingMode.price.amount;
                        }
                        else
                        {
                            dtrow["CENA_KT"] = DBNull.Value;
                        }

                        if (!string.IsNullOrEmpty(ofr.saleInfo.currentPrice.amount))
                        {
                            dtrow["CENA_MAX"] = ofr.saleInfo.currentPrice.amount;
                        }
                        else
                        {
                            dtrow["CENA_MAX"] = DBNull.Value;
                        }
                        if (!string.IsNullOrEmpty(ofr.sellingMode.minimalPrice.amount))
                        {
                            dtrow["CENA_MIN"] = ofr.sellingMode.minimalPrice.amount;
                        }
                        else
                        {
                            dtrow["CENA_MIN"] = DBNull.Value;
                        }
                        if (!string.IsNullOrEmpty(ofr.sellingMode.startingPrice.amount))
                        {
                            dtrow["CENA_WYW"] = ofr.sellingMode.startingPrice.amount;
                        }
                        else
                        {
                            dtrow["CENA_WYW"] = DBNull.Value;
                        }

                        dtrow["LICYTUJACY"] = ofr.saleInfo.biddersCount;
                        dtrow["ILOSC"] = ofr.stock.available;
                        dtrow["SPRZEDANO"] = ofr.stock.sold;
                        dtrow["OBSERWACJI"] = ofr.stats.watchersCount;
                        dtrow["WIZYT"] = ofr.stats.visitsCount;
                        dtrow["STATUS"] = ofr.publication.status;

                        if (ofr.publication.startedAt.HasValue)
                        {
                            // The API time is marked as UTC and converted to the machine's local
                            // time before storing; for example, 10:00 UTC is stored as 11:00 on a
                            // machine at UTC+1.
                            dtrow["DATA_UTWORZENIA"] = DateTime.SpecifyKind(ofr.publication.startedAt.Value, DateTimeKind.Utc).ToLocalTime();
                        }
                        else
                        {
                            dtrow["DATA_UTWORZENIA"] = DBNull.Value;
                        }

                        if (ofr.publication.endedAt.HasValue)
                        {
                            dtrow["DATA_ZAKONCZENIA"] = DateTime.SpecifyKind(ofr.publication.endedAt.Value, DateTimeKind.Utc).ToLocalTime();
                        }
                        else
                        {
                            dtrow["DATA_ZAKONCZENIA"] = DBNull.Value;
                        }

                        dtrow["REKLAMACJE"] = ofr.afterSalesServices.impliedWarranty.id;
                        dtrow["ZWROTY"] = ofr.afterSalesServices.returnPolicy.id;
                        dtrow["GWARANCJE"] = ofr.afterSalesServices.warranty.id;
                        dtrow["DODATKOWE_USLUGI"] = ofr.additionalServices.id;

                        dtrow["ID_ZEW"] = "";
                        // DATA_POBRANIA uses local time, matching the converted publication times
                        // above.
                        dtrow["DATA_POBRANIA"] = DateTime.Now;
                        dtrow["ID_KONTA"] = idKonfiguracji;

                        tab.Rows.Add(dtrow);
                    }
                }
                catch (Exception ex)
                {
                    error = "Błąd parsowania tabeli zwrotnej.";
                    return error;
                }

                // The step is fixed at 1000, which must match the limit in parametry.
                i = i + 1000;
                // totalCount comes from the latest page, so if it changes between pages the loop
                // follows the newest value.
                totalCount = off.totalCount;


            }

            try
            {
                // All pages go to the database in one bulk copy. Without column mappings
                // SqlBulkCopy matches columns by position, so the column order in CreateOfferTable
                // must follow the destination table.
                using (SqlBulkCopy copy = new SqlBulkCopy(connectionString))
                {
                    copy.DestinationTableName = "AUK_ALL_OFERTY_POBRANE_TMP";
                    copy.WriteToServer(tab);
                }

                if (tryb == TrybPobieraniaAukcji.ACTIVE)
                {
                    foreach (string x in zakonczone)
                    {
                        // The five-argument overload adds its rows under the same guid_zew and
                        // returns it on success. Any other result replaces error, so after several
                        // failures the last message is returned; the pages have already been
                        // copied by this point.
                        string wynik = PobierzAukcje(ber, connectionString, idKonfiguracji, x, guid_zew);
                        if (wynik != guid_zew)
                        {
                            error = wynik;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box blocks until the user closes it, and only then is the error text
                // returned.
                TestBox(ex.Message);
                error = "Synchronizacja aukcji: Błąd zapisu do bazy.";
                return error;
            }

            return error;
        }


        /// <summary>
        /// Pobierz aukcję z allegro do tabeli AUK_ALL_OFERTY_POBRANE_TMP na podstawie identyfikatora aukcji nrAukcji
        /// </summary>
        public static string PobierzAukcje(string ber, string connectionString, int idKonfiguracji, string nrAukcji)
        {
            // Fetches a single offer by nrAukcji under a new session and writes its rows to
            // AUK_ALL_OFERTY_POBRANE_TMP, returning the new session GUID on success or an error
            // message. The request gets up to three attempts, and the row building and bulk copy
            // follow the paged overload.
            if (!ProcedurySQL.SprawdzWaznoscTokenaRest(idKonfiguracji, connectionString))
            {
                return ErrorTokenInfo;
            }
            //utworzenie zapytania
            string parametry = "?publication.status=ACTIVE,ENDED&offer.id=" + nrAukcji;
                
                
            
            string guid_zew = Guid.NewGuid().ToString();
            DataTable tab = CreateOfferTable();

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            string error = guid_zew;
            // ber is stripped here, so the caller passes the full value, as for the paged
            // overload.
            ber = ber.Remove(0, 15);



            Oferta off = new Oferta();

            int j = 0;
            bool zwrocoOK = false;
            while (j < 3 && !zwrocoOK)
            {
                try
                {
                    // Any result other than the parsing-error message goes to deserialization;
                    // text that is not an offer list throws and uses an attempt.
                    string jsonResult = ZwrocJsonOfert(connectionString, URL, parametry, ber);
                    if (jsonResult == "Błąd parsowania komunikatu zwortnego rest API.")
                    {
                        zwrocoOK = false;
                        j = j + 1;
                    }
                    else
                    {
                        off = JsonConvert.DeserializeObject<Oferta>(jsonResult);
                        zwrocoOK = true;
                        break;
                    }
                }
                catch
                {
                    zwrocoOK = false;
                    j = j + 1;
                }
            }

            if (!zwrocoOK)
            {
                return "Błąd komunikacji z API Allegro.";
            }

            try
            {
                foreach (Offer ofr in off.offers)
                {
                    ofr.InicjujNulle();

                    DataRow dtrow = tab.NewRow();                  
                    dtrow["ID"] = 0;
                    dtrow["GUID_SESJI"] = guid_zew;
                    dtrow["NUMER_AUKCJI"] = ofr.id;
                    dtrow["TYTUL"] = ofr.name;
                    dtrow["KATEGORIA"] = ofr.category.id;

                    if (!string.IsNullOrEmpty(ofr.primaryImage.url))
                    {
                        dtrow["URL_ZJDECIA"] = ofr.primaryImage.url;
                    }
                    else
                    {
                        dtrow["URL_ZJDECIA"] = DBNull.Value;
                    }

                    dtrow["TRYB"] = ofr.sellingMode.format;


                    if (!string.IsNullOrEmpty(ofr.sellingMode.price.amount))
                    {
                        dtrow["CENA_KT"] = ofr.sellingMode.price.amount;
                    }
                    else
                    {
                        dtrow["CENA_KT"] = DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(ofr.saleInfo.currentPrice.amount))
                    {
                        dtrow["CENA_MAX"] = ofr.saleInfo.currentPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_MAX"] = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(ofr.sellingMode.minimalPrice.amount))
                    {
                        dtrow["CENA_MIN"] = ofr.sellingMode.minimalPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_MIN"] = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(ofr.sellingMode.startingPrice.amount))
                    {
                        dtrow["CENA_WYW"] = ofr.sellingMode.startingPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_WYW"] = DBNull.Value;
                    }

                    dtrow["LICYTUJACY"] = ofr.saleInfo.biddersCount;
                    dtrow["ILOSC"] = ofr.stock.available;
                    dtrow["SPRZEDANO"] = ofr.stock.sold;
                    dtrow["OBSERWACJI"] = ofr.stats.watchersCount;
                    dtrow["WIZYT"] = ofr.stats.visitsCount;
                    dtrow["STATUS"] = ofr.publication.status;

                    if (ofr.publication.startedAt.HasValue)
                    {
                        dtrow["DATA_UTWORZENIA"] = DateTime.SpecifyKind(ofr.publication.startedAt.Value, DateTimeKind.Utc).ToLocalTime();
                    }
                    else
                    {
                        dtrow["DATA_UTWORZENIA"] = DBNull.Value;
                    }

                    if (ofr.publication.endedAt.HasValue)
                    {
                        dtrow["DATA_ZAKONCZENIA"] = DateTime.SpecifyKind(ofr.publication.endedAt.Value, DateTimeKind.Utc).ToLocalTime();
                    }
                    else
                    {
                        dtrow["DATA_ZAKONCZENIA"] = DBNull.Value;
                    }

                    dtrow["REKLAMACJE"] = ofr.afterSalesServices.impliedWarranty.id;
                    dtrow["ZWROTY"] = ofr.afterSalesServices.returnPolicy.id;
                    dtrow["GWARANCJE"] = ofr.afterSalesServices.warranty.id;
                    dtrow["DODATKOWE_USLUGI"] = ofr.additionalServices.id;

                    dtrow["ID_ZEW"] = "";
                    dtrow["DATA_POBRANIA"] = DateTime.Now;
                    dtrow["ID_KONTA"] = idKonfiguracji;

                    tab.Rows.Add(dtrow);
                }
            }
            catch (Exception ex)
            {
                error = "Błąd parsowania tabeli zwrotnej.";
                return error;
            }

            try
            {
                using (SqlBulkCopy copy = new SqlBulkCopy(connectionString))
                {
                    copy.DestinationTableName = "AUK_ALL_OFERTY_POBRANE_TMP";
                    copy.WriteToServer(tab);
                }

            }
            catch (Exception ex)
            {
                TestBox(ex.Message);
                error = "Błąd zapisu do bazy.";
                return error;
            }

            return error;
        }

        /// <summary>
        /// Pobierz aukcję z allegro do tabeli AUK_ALL_OFERTY_POBRANE_TMP na podstawie identyfikatora aukcji nrAukcji
        /// </summary>
        public static string PobierzAukcje(string ber, string connectionString, int idKonfiguracji, string nrAukcji, string guid_zew)
        {

            // Performs the same single-offer download as the four-argument overload, but the rows
            // join the caller's session guid_zew, ber is used as given, and the query filters by
            // offer id without a status. The paged ACTIVE overload calls it with its stripped
            // token for offers it did not receive, and compares the result with guid_zew.
            if (!ProcedurySQL.SprawdzWaznoscTokenaRest(idKonfiguracji, connectionString))
            {
                return ErrorTokenInfo;
            }
            //utworzenie zapytania
            string parametry = "?offer.id=" + nrAukcji;

            // Each call builds and bulk-copies its own table, so the rows of one offer are already
            // written even if a later offer in the caller's loop fails.
            DataTable tab = CreateOfferTable();

            string URL = ProcedurySQL.PobierzUrlTryb(connectionString);

            string error = guid_zew;

            Oferta off = new Oferta();

            int j = 0;
            bool zwrocoOK = false;
            while (j < 3 && !zwrocoOK)
            {
                try
                {
                    string jsonResult = ZwrocJsonOfert(connectionString, URL, parametry, ber);
                    if (jsonResult == "Błąd parsowania komunikatu zwortnego rest API.")
                    {
                        zwrocoOK = false;
                        j = j + 1;
                    }
                    else
                    {
                        off = JsonConvert.DeserializeObject<Oferta>(jsonResult);
                        zwrocoOK = true;
                        break;
                    }
                }
                catch
                {
                    zwrocoOK = false;
                    j = j + 1;
                }
            }

            if (!zwrocoOK)
            {
                return "Błąd komunikacji z API Allegro.";
            }

            try
            {
                // Rows are built the same way in all three overloads, so a change to the columns
                // has to be made in each loop and in CreateOfferTable.
                foreach (Offer ofr in off.offers)
                {
                    ofr.InicjujNulle();

                    DataRow dtrow = tab.NewRow();
                    dtrow["ID"] = 0;
                    dtrow["GUID_SESJI"] = guid_zew;
                    dtrow["NUMER_AUKCJI"] = ofr.id;
                    dtrow["TYTUL"] = ofr.name;
                    dtrow["KATEGORIA"] = ofr.category.id;

                    if (!string.IsNullOrEmpty(ofr.primaryImage.url))
                    {
                        dtrow["URL_ZJDECIA"] = ofr.primaryImage.url;
                    }
                    else
                    {
                        dtrow["URL_ZJDECIA"] = DBNull.Value;
                    }

                    dtrow["TRYB"] = ofr.sellingMode.format;


                    if (!string.IsNullOrEmpty(ofr.sellingMode.price.amount))
                    {
                        dtrow["CENA_KT"] = ofr.sellingMode.price.amount;
                    }
                    else
                    {
                        dtrow["CENA_KT"] = DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(ofr.saleInfo.currentPrice.amount))
                    {
                        dtrow["CENA_MAX"] = ofr.saleInfo.currentPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_MAX"] = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(ofr.sellingMode.minimalPrice.amount))
                    {
                        dtrow["CENA_MIN"] = ofr.sellingMode.minimalPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_MIN"] = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(ofr.sellingMode.startingPrice.amount))
                    {
                        dtrow["CENA_WYW"] = ofr.sellingMode.startingPrice.amount;
                    }
                    else
                    {
                        dtrow["CENA_WYW"] = DBNull.Value;
                    }

                    dtrow["LICYTUJACY"] = ofr.saleInfo.biddersCount;
                    dtrow["ILOSC"] = ofr.stock.available;
                    dtrow["SPRZEDANO"] = ofr.stock.sold;
                    dtrow["OBSERWACJI"] = ofr.stats.watchersCount;
                    dtrow["WIZYT"] = ofr.stats.visitsCount;
                    dtrow["STATUS"] = ofr.publication.status;

                    if (ofr.publication.startedAt.HasValue)
                    {
                        dtrow["DATA_UTWORZENIA"] = DateTime.SpecifyKind(ofr.publication.startedAt.Value, DateTimeKind.Utc).ToLocalTime();
                    }
                    else
                    {
                        dtrow["DATA_UTWORZENIA"] = DBNull.Value;
                    }

                    if (ofr.publication.endedAt.HasValue)
                    {
                        dtrow["DATA_ZAKONCZENIA"] = DateTime.SpecifyKind(ofr.publication.endedAt.Value, DateTimeKind.Utc).ToLocalTime();
                    }
                    else
                    {
                        dtrow["DATA_ZAKONCZENIA"] = DBNull.Value;
                    }

                    dtrow["REKLAMACJE"] = ofr.afterSalesServices.impliedWarranty.id;
                    dtrow["ZWROTY"] = ofr.afterSalesServices.returnPolicy.id;
                    dtrow["GWARANCJE"] = ofr.afterSalesServices.warranty.id;
                    dtrow["DODATKOWE_USLUGI"] = ofr.additionalServices.id;

                    dtrow["ID_ZEW"] = "";
                    dtrow["DATA_POBRANIA"] = DateTime.Now;
                    dtrow["ID_KONTA"] = idKonfiguracji;

                    tab.Rows.Add(dtrow);
                }
            }
            catch (Exception ex)
            {
                error = "Błąd parsowania tabeli zwrotnej.";
                return error;
            }

            try
            {
                using (SqlBulkCopy copy = new SqlBulkCopy(connectionString))
                {
                    copy.DestinationTableName = "AUK_ALL_OFERTY_POBRANE_TMP";
                    copy.WriteToServer(tab);
                }

            }
            catch (Exception ex)
            {
                // A failed copy for this one offer is returned to the caller, which keeps it as
                // its error text but carries on with the remaining offers.
                TestBox(ex.Message);
                error = "Błąd zapisu do bazy.";
                return error;
            }

            return error;
        }

        #endregion


        #region Procedury prywatne

        /// <summary>
        /// Builds the in-memory shape of AUK_ALL_OFERTY_POBRANE_TMP used by all three PobierzAukcje
        /// overloads. Column order matters because the bulk copies map by position, and MaxLength
        /// makes an over-long string throw when it is assigned to a row. AllowDBNull defaults to
        /// true, so the columns that do not set it accept DBNull as well.
        /// </summary>
        private static DataTable CreateOfferTable()
        {
            DataTable tab = new DataTable();
            DataColumn col = new DataColumn("ID", typeof(int));
            tab.Columns.Add(col);
            col = new DataColumn("GUID_SESJI", typeof(string));
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("NUMER_AUKCJI", typeof(string));
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("TYTUL", typeof(string));
            col.MaxLength = 200;
            tab.Columns.Add(col);
            col = new DataColumn("KATEGORIA", typeof(string));
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("URL_ZJDECIA", typeof(string));
            col.MaxLength = 500;
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("TRYB", typeof(string));
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("CENA_KT", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 20;
            tab.Columns.Add(col);
            col = new DataColumn("CENA_MAX", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 20;
            tab.Columns.Add(col);
            col = new DataColumn("CENA_MIN", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 20;
            tab.Columns.Add(col);
            col = new DataColumn("CENA_WYW", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 20;
            tab.Columns.Add(col);
            col = new DataColumn("LICYTUJACY", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("ILOSC", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("SPRZEDANO", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("OBSERWACJI", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("WIZYT", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("STATUS", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 30;
            tab.Columns.Add(col);
            col = new DataColumn("DATA_UTWORZENIA", typeof(DateTime));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("DATA_ZAKONCZENIA", typeof(DateTime));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("REKLAMACJE", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("ZWROTY", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("GWARANCJE", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("DODATKOWE_USLUGI", typeof(string));
            col.AllowDBNull = true;
            col.MaxLength = 50;
            tab.Columns.Add(col);
            col = new DataColumn("ID_ZEW", typeof(string));
            col.AllowDBNull = true;
            // ID_ZEW allows up to 8000 characters but is filled with an empty string in every row.
            col.MaxLength = 8000;
            tab.Columns.Add(col);
            col = new DataColumn("DATA_POBRANIA", typeof(DateTime));
            col.AllowDBNull = true;
            tab.Columns.Add(col);
            col = new DataColumn("ID_KONTA", typeof(int));
            col.AllowDBNull = true;
            tab.Columns.Add(col);

            return tab;
        }
        #endregion
    }
}
