// Przykład: zadania biblioteki AukcjeOferty wywołane tak, jak wywołuje je ERP.
// Argumenty: token dostępu Allegro, łańcuch połączenia z bazą modułu aukcji.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Przyklad
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string token = args[0];
            string cs = args.Length > 1 ? args[1] : "";
            string ber = "Authorization: Bearer " + token;

            Console.WriteLine("== Produkty po EAN 5901234123457");
            foreach (Produkt p in RequesyRest.ZwrocProduktListePoEAN("5901234123457", ber, cs))
            {
                string blad;
                List<CatParameter> parametryProduktu = RequesyRest.PobierzParametryKategorii(ber, p.category.id, cs, out blad);
                Console.WriteLine(p.id + " " + p.name + " (kategoria " + p.category.id + ")");
                foreach (Parameter par in p.parameters)
                {
                    Console.WriteLine("  FID " + par.id + " = " + p.KonwertujFidy(par, parametryProduktu));
                }
            }
            Console.WriteLine("Nieznany EAN 0000000000000: " + RequesyRest.ZwrocProduktListePoEAN("0000000000000", ber, cs).Count + " produktów");

            Console.WriteLine("== Parametry kategorii 4029");
            string error;
            foreach (CatParameter cp in RequesyRest.PobierzParametryKategorii(ber, "4029", cs, out error))
            {
                Console.WriteLine("  " + cp.ZwrocKonrolkeDlaParametru() + " min=" + cp.restrictions.min + " max=" + cp.restrictions.max);
            }
            RequesyRest.PobierzParametryKategorii(ber, "999999", cs, out error);
            Console.WriteLine("Nieznana kategoria 999999: " + error.Replace(Environment.NewLine, " "));

            Console.WriteLine("== FID parametru po nazwie");
            Console.WriteLine("Waga: " + RequesyRest.ZnajdzParametrFID("4029", "Waga", ber, cs) + ", EAN: " + RequesyRest.ZnajdzParametrFID("4029", "EAN", ber, cs)
                + ", Rozmiar: " + RequesyRest.ZnajdzParametrFID("4029", "Rozmiar", ber, cs));

            Console.WriteLine("== Nowy cennik dostawy, potem jego edycja");
            var cennik = new CennikDostawy("Cennik z przykładu");
            cennik.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
            cennik.DodajMetodeDostawy("758fcd59-fbfa-4453-ae07-4800d72c2ca5", 10, "14.50", "2.00", "PLN", "PT24H", "PT48H");
            Dictionary<string, string> wynik = RequesyRest.DodajCennik(cennik, "Bearer " + token, cs);
            Wypisz("DodajCennik", wynik);
            var edycja = new CennikDostawy("Cennik z przykładu (po zmianie)", wynik["id"]);
            edycja.DodajMetodeDostawy("9081532b-5ad3-467d-80bc-9252982e9dd8", 1, "0.00", "0.00", "PLN");
            Wypisz("EdytujCennik", RequesyRest.EdytujCennik(edycja, "Bearer " + token, cs));
            var zly = new CennikDostawy("Cennik z nieznaną metodą");
            zly.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
            zly.DodajMetodeDostawy("00000000-0000-0000-0000-0000000000aa", 1, "5.00", "1.00", "PLN");
            Wypisz("DodajCennik z nieznaną metodą dostawy", RequesyRest.DodajCennik(zly, "Bearer " + token, cs));

            Console.WriteLine("== JSON do grupowej zmiany oferty 7000000001 (tytul, unit, warrantyNull)");
            string szablon = RequesyRest.ZwrocJsonDoGrupowejZmianyIlosci(ber, "7000000001", new List<string> { "tytul", "unit", "warrantyNull" }, cs);
            Console.WriteLine(JObject.Parse(szablon).ToString(Formatting.None));
        }

        private static void Wypisz(string nazwa, Dictionary<string, string> wynik)
        {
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
