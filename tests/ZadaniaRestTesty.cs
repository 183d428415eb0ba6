/*
 * Tests the RequesyRest calls that work only against the shared Allegro stub, with no test
 * database. They cover product search by EAN with FID conversion, category parameters with their
 * limits, FID lookup by parameter name, creating and editing shipping rate tables, and the offer
 * JSON template for group changes. Errors arrive in different forms: raw API JSON in an out
 * parameter, a result dictionary read through CzyBlad and KomunikatBledu, sentinel numbers, or a
 * fixed message string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Testy
{
    public class ZadaniaRestTesty
    {
        private const string Ber = Zaslepki.Ber;

        public ZadaniaRestTesty()
        {
            Zaslepki.Api();
        }

        [Fact]
        public void ProduktyPoEanZFidamiZParametrowKategorii()
        {
            // Single() requires the EAN to match exactly one product.
            Produkt p = RequesyRest.ZwrocProduktListePoEAN("5901234123457", Ber, "").Single();
            string blad;
            List<CatParameter> parametry = RequesyRest.PobierzParametryKategorii(Ber, p.category.id, "", out blad);

            // KonwertujFidy turns each product parameter, using the category's parameter list,
            // into a dictionary code, a plain number or a range, in the same form as the WARTOSC
            // values in ZadaniaBazyTesty.
            Assert.Equal(new[] { "11323_1", "16", "2.4-2.8" }, p.parameters.Select(par => p.KonwertujFidy(par, parametry)));
            // An unknown EAN gives an empty list, not an error.
            Assert.Empty(RequesyRest.ZwrocProduktListePoEAN("0000000000000", Ber, ""));
        }

        [Fact]
        public void ParametryKategoriiZGranicamiPrzycietymiDoInt()
        {
            string blad;
            List<CatParameter> smartfony = RequesyRest.PobierzParametryKategorii(Ber, "257931", "", out blad);
            List<CatParameter> akcesoria = RequesyRest.PobierzParametryKategorii(Ber, "4029", "", out blad);

            // blad is overwritten by each call, so only the second call's success is checked here.
            Assert.Equal("", blad);
            // The expected limits include the int extremes: max of 202869 is int.MaxValue and min
            // of 3952 is int.MinValue.
            Assert.Equal(int.MaxValue, smartfony.Single(c => c.id == "202869").restrictions.max);
            Assert.Equal(1, smartfony.Single(c => c.id == "4388").restrictions.min);
            Assert.Equal(int.MinValue, akcesoria.Single(c => c.id == "3952").restrictions.min);
            Assert.Equal(100000, akcesoria.Single(c => c.id == "3952").restrictions.max);
            // Dictionary values keep the order the API lists them in.
            Assert.Equal(new[] { "czarny", "biały", "czerwony" }, akcesoria[0].dictionary.Select(d => d.value));
        }

        [Fact]
        public void NieznanaKategoriaINieznanyTokenZwracajaJsonBledu()
        {
            string blad;
            Assert.Empty(RequesyRest.PobierzParametryKategorii(Ber, "999999", "", out blad));
            // On failure the list is empty and blad holds the API's error JSON as received, with
            // the code under errors[0].
            Assert.Equal("NotFoundException", (string)JObject.Parse(blad)["errors"][0]["code"]);

            Assert.Empty(RequesyRest.PobierzParametryKategorii("Authorization: Bearer zly-token", "4029", "", out blad));
            Assert.Equal("invalid_token", (string)JObject.Parse(blad)["error"]);
        }

        [Fact]
        public void FidParametruPoNazwie()
        {
            // Three outcomes: the FID for a known name, -1 for "EAN", and 0 for a name missing
            // from the category or for an unknown category.
            Assert.Equal(3952, RequesyRest.ZnajdzParametrFID("4029", "Waga", Ber, ""));
            Assert.Equal(-1, RequesyRest.ZnajdzParametrFID("4029", "EAN", Ber, ""));
            Assert.Equal(0, RequesyRest.ZnajdzParametrFID("4029", "Rozmiar", Ber, ""));
            Assert.Equal(0, RequesyRest.ZnajdzParametrFID("999999", "Waga", Ber, ""));
        }

        [Fact]
        public void NowyCennikDostawyIJegoEdycja()
        {
            var cennik = new CennikDostawy("Cennik testowy");
            cennik.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
            // The two optional trailing arguments are durations, given here in ISO 8601 form.
            cennik.DodajMetodeDostawy("758fcd59-fbfa-4453-ae07-4800d72c2ca5", 10, "14.50", "2.00", "PLN", "PT24H", "PT48H");
            Dictionary<string, string> nowy = RequesyRest.DodajCennik(cennik, "Bearer " + Zaslepki.Token, "");
            Assert.False(RequesyRest.CzyBlad(nowy));
            // A created table returns its id under "id", and that id must be a GUID.
            Guid.Parse(nowy["id"]);

            // Passing an id makes the table an edit of that existing one, and the id comes back
            // unchanged.
            var edycja = new CennikDostawy("Cennik testowy 2", nowy["id"]);
            edycja.DodajMetodeDostawy("9081532b-5ad3-467d-80bc-9252982e9dd8", 1, "0.00", "0.00", "PLN");
            Dictionary<string, string> zmieniony = RequesyRest.EdytujCennik(edycja, "Bearer " + Zaslepki.Token, "");
            Assert.False(RequesyRest.CzyBlad(zmieniony));
            Assert.Equal(nowy["id"], zmieniony["id"]);

            // Editing a random id that the API does not know is reported as a "not found" error.
            var nieznany = new CennikDostawy("Cennik testowy 3", Guid.NewGuid().ToString());
            nieznany.DodajMetodeDostawy("9081532b-5ad3-467d-80bc-9252982e9dd8", 1, "0.00", "0.00", "PLN");
            Dictionary<string, string> brak = RequesyRest.EdytujCennik(nieznany, "Bearer " + Zaslepki.Token, "");
            Assert.True(RequesyRest.CzyBlad(brak));
            Assert.Contains("not found", RequesyRest.KomunikatBledu(brak));
        }

        [Fact]
        public void OdrzuconyCennikCzytanyPrzezCzyBladIKomunikatBledu()
        {
            var cennik = new CennikDostawy(null);
            // An item count of 0 and the comma decimal "9,99" are both rejected, and both reasons
            // appear in one message.
            cennik.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 0, "9,99", "0.00", "PLN");
            Dictionary<string, string> wynik = RequesyRest.DodajCennik(cennik, "Bearer " + Zaslepki.Token, "");
            Assert.True(RequesyRest.CzyBlad(wynik));
            Assert.Contains("Liczba sztuk w paczce", RequesyRest.KomunikatBledu(wynik));
            Assert.Contains("Kwota musi być liczbą", RequesyRest.KomunikatBledu(wynik));

            Dictionary<string, string> token = RequesyRest.DodajCennik(cennik, "Bearer zly-token", "");
            // A rejected token gives a fixed message instead of the API's text.
            Assert.Equal("Token Allegro jest nieaktualny. Proszę przeprowadzić autoryzację.", RequesyRest.KomunikatBledu(token));
        }

        [Fact]
        public void JsonDoGrupowejZmianyZPolamiZastepczymi()
        {
            // Each listed key replaces one field of offer 7000000001 with an @key@ placeholder,
            // while "warrantyNull" sets warranty to null.
            JObject json = JObject.Parse(RequesyRest.ZwrocJsonDoGrupowejZmianyIlosci(Ber, "7000000001",
                new List<string> { "tytul", "unit", "handlingTime", "shippingRates", "returnPolicy", "warrantyNull" }, ""));

            Assert.Equal("@tytul@", (string)json["name"]);
            Assert.Equal("@unit@", (string)json["stock"]["unit"]);
            Assert.Equal("@handlingTime@", (string)json["delivery"]["handlingTime"]);
            Assert.Equal("@shippingRates@", (string)json["delivery"]["shippingRates"]["id"]);
            // impliedWarranty gets a placeholder even though it is not in the list.
            Assert.Equal("@impliedWarranty@", (string)json["afterSalesServices"]["impliedWarranty"]["id"]);
            Assert.Equal("@returnPolicy@", (string)json["afterSalesServices"]["returnPolicy"]["id"]);
            Assert.Equal(JTokenType.Null, json["afterSalesServices"]["warranty"].Type);
            Assert.Equal("7000000001", (string)json["id"]);

            // With an empty list, the warranty keeps the offer's real id.
            JObject bezZmian = JObject.Parse(RequesyRest.ZwrocJsonDoGrupowejZmianyIlosci(Ber, "7000000001", new List<string>(), ""));
            Assert.Equal("da649369-37c2-4c35-9c61-94bec9e83c71", (string)bezZmian["afterSalesServices"]["warranty"]["id"]);

            // Offer "1" yields a fixed error text instead of JSON.
            Assert.Equal("Błąd konwersji komunikatu zwrotnego",
                RequesyRest.ZwrocJsonDoGrupowejZmianyIlosci(Ber, "1", new List<string> { "warranty" }, ""));
        }
    }
}
