// Przykład: zadania biblioteki AukcjeOferty wywołane tak, jak wywołuje je ERP.
// Argumenty: token dostępu Allegro konta 1, łańcuch połączenia z bazą modułu aukcji.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Przyklad
{
    /// <summary>
    /// Runs the AukcjeOferty library calls one after another against one database and prints each
    /// result on the console. Calls that write to the database are followed by Zapytanie, which
    /// reads the affected tables back and flattens the rows into one line. Wypisz prints the
    /// dictionary returned by the price-list calls. The steps share the database, so their order
    /// matters: the edit reuses the id of the price list just created, and the DEBUG flag is set
    /// and cleared around a single call before the log is read.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are required; with fewer than two, indexing args throws
            // IndexOutOfRangeException before any call is made.
            string token = args[0];
            string cs = args[1];
            // ber holds the whole header line, not just the token; the price-list calls below get
            // only "Bearer " plus the token instead.
            string ber = "Authorization: Bearer " + token;

            Console.WriteLine("== Produkty po EAN 5901234123457");
            foreach (Produkt p in RequesyRest.ZwrocProduktListePoEAN("5901234123457", ber, cs))
            {
                string blad;
                // The category's parameter definitions are fetched again for every product so
                // KonwertujFidy can turn each raw parameter value into text with them; the error
                // text left in blad is not printed.
                List<CatParameter> parametryProduktu = RequesyRest.PobierzParametryKategorii(ber, p.category.id, cs, out blad);
                Console.WriteLine(p.id + " " + p.name + " (kategoria " + p.category.id + ")");
                foreach (Parameter par in p.parameters)
                {
                    Console.WriteLine("  FID " + par.id + " = " + p.KonwertujFidy(par, parametryProduktu));
                }
            }
            // Count is read straight off the result, so this line relies on the call returning a
            // list, not null, for an EAN that matches nothing.
            Console.WriteLine("Nieznany EAN 0000000000000: " + RequesyRest.ZwrocProduktListePoEAN("0000000000000", ber, cs).Count + " produktów");

            Console.WriteLine("== Parametry kategorii 4029");
            string error;
            foreach (CatParameter cp in RequesyRest.PobierzParametryKategorii(ber, "4029", cs, out error))
            {
                Console.WriteLine("  " + cp.ZwrocKonrolkeDlaParametru() + " min=" + cp.restrictions.min + " max=" + cp.restrictions.max);
            }
            // The returned list is discarded; only the text set through the out parameter is
            // printed, with line breaks turned into spaces so it fits on one console line.
            RequesyRest.PobierzParametryKategorii(ber, "999999", cs, out error);
            Console.WriteLine("Nieznana kategoria 999999: " + error.Replace(Environment.NewLine, " "));

            Console.WriteLine("== FID parametru po nazwie");
            Console.WriteLine("Waga: " + RequesyRest.ZnajdzParametrFID("4029", "Waga", ber, cs) + ", EAN: " + RequesyRest.ZnajdzParametrFID("4029", "EAN", ber, cs)
                + ", Rozmiar: " + RequesyRest.ZnajdzParametrFID("4029", "Rozmiar", ber, cs));

            Console.WriteLine("== Nowy cennik dostawy, potem jego edycja");
            var cennik = new CennikDostawy("Cennik z przykładu");
            cennik.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
            cennik.DodajMetodeDostawy("758fcd59-fbfa-4453-ae07-4800d72c2ca5", 10, "14.50", "2.00", "PLN", "PT24H", "PT48H");
            // The returned dictionary is both printed and reused: its id key is what ties the edit
            // below to this new price list.
            Dictionary<string, string> wynik = RequesyRest.DodajCennik(cennik, "Bearer " + token, cs);
            Wypisz("DodajCennik", wynik);
            // Built with the id from the create result and sent through EdytujCennik; it lists
            // only the one delivery method added next, not the two from before.
            var edycja = new CennikDostawy("Cennik z przykładu (po zmianie)", wynik["id"]);
            edycja.DodajMetodeDostawy("9081532b-5ad3-467d-80bc-9252982e9dd8", 1, "0.00", "0.00", "PLN");
            Wypisz("EdytujCennik", RequesyRest.EdytujCennik(edycja, "Bearer " + token, cs));
            var zly = new CennikDostawy("Cennik z nieznaną metodą");
            zly.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
            // This rate's delivery-method id differs from the two used above and is the one the
            // label calls unknown; Wypisz prints the error branch whenever CzyBlad reports one.
            zly.DodajMetodeDostawy("5d9c7838-e05f-4dec-afdd-58e884170ba7", 1, "5.00", "1.00", "PLN");
            Wypisz("DodajCennik z nieznaną metodą dostawy", RequesyRest.DodajCennik(zly, "Bearer " + token, cs));

            Console.WriteLine("== JSON do grupowej zmiany oferty 7000000001 (tytul, unit, warrantyNull)");
            // The option names choose what the template contains; the result is parsed and
            // reprinted without indentation, so text that is not a JSON object makes JObject.Parse
            // throw.
            string szablon = RequesyRest.ZwrocJsonDoGrupowejZmianyIlosci(ber, "7000000001", new List<string> { "tytul", "unit", "warrantyNull" }, cs);
            Console.WriteLine(JObject.Parse(szablon).ToString(Formatting.None));

            Console.WriteLine("== Szczegóły aukcji do bazy (4: zaimportowana przez REST przy NiePobierajZmianAukcji = 1, 5: parametr spoza kategorii, 6: nieznana w Allegro)");
            // Ids 4, 5 and 6 are the special cases named in the heading; 3 is left out here and
            // used in the debug step below.
            foreach (int id in new[] { 1, 2, 4, 5, 6 })
            {
                string wynikAukcji = RequesyRest.PobierzSzczegolyAukcji(ber, id, cs, 1);
                // An empty string counts as success; anything else is error text, printed with
                // every run of whitespace collapsed to one space.
                Console.WriteLine("Aukcja " + id + ": " + (wynikAukcji == "" ? "bez błędu" : Regex.Replace(wynikAukcji, @"\s+", " ")));
                Console.WriteLine("  REST, IMPORTOWANA: " + Zapytanie(cs, "select REST, IMPORTOWANA from AUK_ALL_AUKCJE where ID = " + id));
                Console.WriteLine("  pola: " + Zapytanie(cs, "select FID_NUMER, TYP, WARTOSC, OPCJE from AUK_ALL_AUKCJE_POLA where ID_AUKCJI = " + id + " order by FID_NUMER"));
                Console.WriteLine("  zdjęcia: " + Zapytanie(cs, "select URL, MINIATURA from AUK_ALL_AUKCJE_ZDJECIA where ID_AUKCJI = " + id));
            }

            Console.WriteLine("== Log żądań przy AUK_SYSTEMY.DEBUG = 1");
            // Zapytanie also runs plain updates: ExecuteReader then yields no rows, the method
            // returns an empty string, and it is discarded.
            Zapytanie(cs, "update AUK_SYSTEMY set DEBUG = 1 where ID_SYSTEMU = 1");
            Console.WriteLine("Aukcja 3: " + (RequesyRest.PobierzSzczegolyAukcji(ber, 3, cs, 1) == "" ? "bez błędu" : "błąd"));
            // DEBUG is cleared before the log is read, so only the call on auction 3 runs with it
            // set.
            Zapytanie(cs, "update AUK_SYSTEMY set DEBUG = 0 where ID_SYSTEMU = 1");
            Console.WriteLine("AUK_ALL_LOG: " + Zapytanie(cs, "select REQUEST, REQUEST_DATA, substring(RESPONSE, 1, 40), ERROR_MSG from AUK_ALL_LOG"));

            Console.WriteLine("== Pobieranie ofert do AUK_ALL_OFERTY_POBRANE_TMP (ACTIVE z nagłówkiem z bazy)");
            // Every value of the enum is tried in turn; only ACTIVE gets an empty token, the case
            // the heading describes as taking the header from the database.
            foreach (RequesyRest.TrybPobieraniaAukcji tryb in Enum.GetValues(typeof(RequesyRest.TrybPobieraniaAukcji)))
            {
                string sesja = RequesyRest.PobierzAukcje(tryb == RequesyRest.TrybPobieraniaAukcji.ACTIVE ? "" : ber, cs, 1, tryb);
                Console.WriteLine(tryb + ": sesja " + sesja);
                // Each call returns a session GUID, and only rows carrying that GUID are selected,
                // so one mode's rows are printed apart from another's.
                Console.WriteLine("  " + Zapytanie(cs, "select NUMER_AUKCJI, STATUS, TRYB, CENA_KT, CENA_MAX, ILOSC, SPRZEDANO, DATA_ZAKONCZENIA from AUK_ALL_OFERTY_POBRANE_TMP where GUID_SESJI = '" + sesja + "'"));
            }
            // This overload takes one offer number instead of a mode.
            string jednaSesja = RequesyRest.PobierzAukcje(ber, cs, 1, "7000000002");
            Console.WriteLine("Oferta 7000000002: sesja " + jednaSesja);
            Console.WriteLine("  " + Zapytanie(cs, "select NUMER_AUKCJI, TYTUL, KATEGORIA, URL_ZJDECIA, LICYTUJACY, OBSERWACJI, WIZYT from AUK_ALL_OFERTY_POBRANE_TMP where GUID_SESJI = '" + jednaSesja + "'"));
            // Account 2 also gets an empty token; the returned text is printed with CRLF breaks
            // turned into spaces.
            Console.WriteLine("Konto 2 (token wygasł): " + RequesyRest.PobierzAukcje("", cs, 2, RequesyRest.TrybPobieraniaAukcji.ALL).Replace("\r\n", " "));
        }

        // wiersze zapytania w jednym napisie: kolumny przez |, wiersze przez ;
        private static string Zapytanie(string cs, string sql)
        {
            var wiersze = new List<string>();
            using (var con = new SqlConnection(cs))
            {
                con.Open();
                using (SqlDataReader dr = new SqlCommand(sql, con).ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Convert.ToString turns a NULL (DBNull) into an empty string; whitespace
                        // runs become one space and values longer than 40 characters are cut to 40
                        // plus an ellipsis, so a 50-character title keeps its first 40.
                        wiersze.Add(string.Join("|", Enumerable.Range(0, dr.FieldCount).Select(i => Regex.Replace(Convert.ToString(dr.GetValue(i)), @"\s+", " "))
                            .Select(w => w.Length > 40 ? w.Substring(0, 40) + "…" : w)));
                    }
                }
            }
            return string.Join("; ", wiersze);
        }

        private static void Wypisz(string nazwa, Dictionary<string, string> wynik)
        {
            // CzyBlad picks the branch; on success the dictionary must hold both id and
            // lastModified, or the indexer throws KeyNotFoundException.
            if (RequesyRest.CzyBlad(wynik))
            {
                Console.WriteLine(nazwa + ": błąd: " + RequesyRest.KomunikatBledu(wynik).Replace(Environment.NewLine, " "));
            }
            else
            {
                Console.WriteLine(nazwa + ": id " + wynik["id"] + ", lastModified " + wynik["lastModified"]);
            }
        }
    }
}
