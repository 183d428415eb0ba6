/*
 * Tests RequesyRest.PobierzSzczegolyAukcji and the database lookup done by DodajCennik.
 * PobierzSzczegolyAukcji takes an auction row ID from AUK_ALL_AUKCJE, fetches that offer from the
 * Allegro stub and stores it in several places: one AUK_ALL_AUKCJE_POLA row per FID, photo rows,
 * and the REST and IMPORTOWANA flags. It returns an empty string on success and error text
 * otherwise. Each test gets its own database, while the API stub is shared. The auction IDs pick
 * seed rows with different outcomes: saved, not found, failing midway, or skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs;
using Xunit;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Testy
{
    public class ZadaniaBazyTesty
    {
        private const string Ber = Zaslepki.Ber;

        public ZadaniaBazyTesty()
        {
            Zaslepki.Api();
        }

        /// <summary>
        /// Maps each FID number to its row [FID, TYP, WARTOSC, OPCJE]; ToDictionary throws on a
        /// repeated FID, so duplicate field rows fail the test.
        /// </summary>
        private static Dictionary<string, string[]> Pola(SerwerTds sql, int idAukcji)
        {
            return Zaslepki.Wiersze(sql, "select FID_NUMER, TYP, WARTOSC, OPCJE from AUK_ALL_AUKCJE_POLA where ID_AUKCJI = " + idAukcji)
                .ToDictionary(w => w[0]);
        }

        [Fact]
        public void SzczegolyAukcjiZapisanePolamiFidamiIZdjeciami()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                Assert.Equal("", RequesyRest.PobierzSzczegolyAukcji(Ber, 2, sql.ConnectionString, 1));

                Dictionary<string, string[]> pola = Pola(sql, 2);
                Assert.Equal("0", pola["14"][2]);
                Assert.Equal("Powerbank 10000 mAh czerwony - licytacja od 1 zł", pola["1"][2]);
                Assert.Equal("1", pola["5"][2]);
                Assert.Equal("1", pola["28"][2]);
                Assert.Equal(new[] { "1.00", "60.00", "120.00" }, new[] { pola["6"][2], pola["7"][2], pola["8"][2] });
                Assert.Equal("20261205 18:00:00", pola["3"][2]);
                Assert.Equal("P7D", pola["4"][2]);
                Assert.Equal("true", pola["45"][2]);
                // FIDs 44 and 43 must not be written at all, as opposed to being written with an
                // empty value.
                Assert.False(pola.ContainsKey("44"));
                Assert.Equal("NO_INVOICE", pola["40"][2]);
                Assert.Equal("PT48H", pola["340"][2]);
                Assert.Contains("Powerbank 10000 mAh", (string)pola["341"][2]);
                Assert.False(pola.ContainsKey("43"));
                // A multi-choice parameter is stored with TYP 3 and OPCJE 1, its chosen values
                // written as comma-joined codes such as "17448_3,17448_1".
                Assert.Equal(new[] { "17448", "3", "17448_3,17448_1", "1" }, pola["17448"]);
                // Numeric and range parameters keep the FID as their key and differ in TYP and
                // OPCJE: 2 and 2 for "210.5", 3 and 3 for "9000-10000".
                Assert.Equal(new[] { "3952", "2", "210.5", "2" }, pola["3952"]);
                Assert.Equal(new[] { "3956", "3", "9000-10000", "3" }, pola["3956"]);

                // Photos keep the offer's order, and only the first one has MINIATURA = 1.
                Assert.Equal(new[] { "https://a.allegroimg.com/original/7000000002-1.jpg|1", "https://a.allegroimg.com/original/7000000002-2.jpg|0" },
                    Zaslepki.Wiersze(sql, "select URL, MINIATURA from AUK_ALL_AUKCJE_ZDJECIA where ID_AUKCJI = 2").Select(w => w[0] + "|" + w[1]));
                Assert.Equal(new[] { "1", "1" }, Zaslepki.Wiersze(sql, "select REST, IMPORTOWANA from AUK_ALL_AUKCJE where ID = 2")[0]);
                // After a successful save the TMP field table is left empty.
                Assert.Empty(Zaslepki.Wiersze(sql, "select * from AUK_ALL_AUKCJE_POLA_TMP"));
            }
        }

        [Fact]
        public void NieznanaAukcjaNieZapisujeNiczego()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // An offer the API does not know returns the error text, and both flags of auction
                // 6 stay 0.
                Assert.Contains("not found", RequesyRest.PobierzSzczegolyAukcji(Ber, 6, sql.ConnectionString, 1));
                Assert.Empty(Pola(sql, 6));
                Assert.Equal(new[] { "0", "0" }, Zaslepki.Wiersze(sql, "select REST, IMPORTOWANA from AUK_ALL_AUKCJE where ID = 6")[0]);
            }
        }

        [Fact]
        public void BladKrokuPrzywracaPolaZTmp()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // Auction 5 fails partway through saving fields. The test requires that only FIDs
                // 1 and 8 remain afterwards, with these values, and that both flags stay 0.
                Assert.StartsWith("Błąd zapisu fidów do bazy", RequesyRest.PobierzSzczegolyAukcji(Ber, 5, sql.ConnectionString, 1));

                Dictionary<string, string[]> pola = Pola(sql, 5);
                Assert.Equal(new[] { "1", "8" }, pola.Keys.OrderBy(k => k));
                Assert.Equal("Ładowarka samochodowa USB-C", pola["1"][2]);
                Assert.Equal("35.00", pola["8"][2]);
                Assert.Equal(new[] { "0", "0" }, Zaslepki.Wiersze(sql, "select REST, IMPORTOWANA from AUK_ALL_AUKCJE where ID = 5")[0]);
            }
        }

        [Fact]
        public void NiePobierajZmianAukcjiPomijaZaimportowanaPrzezRest()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // With NiePobierajZmianAukcji at its seeded value, auction 4 is skipped: the call
                // returns success, stores no fields and, even with DEBUG on, logs no request.
                sql.Baza.Wykonaj("update AUK_SYSTEMY set DEBUG = 1", null);
                Assert.Equal("", RequesyRest.PobierzSzczegolyAukcji(Ber, 4, sql.ConnectionString, 1));
                Assert.Empty(Pola(sql, 4));
                Assert.Empty(Zaslepki.Wiersze(sql, "select * from AUK_ALL_LOG"));

                // Setting the option to '0' makes the same call fetch and store the fields.
                sql.Baza.Wykonaj("update AUK_KONFIGURACJA_POZ set WARTOSC = '0' where KOD = 'NiePobierajZmianAukcji'", null);
                Assert.Equal("", RequesyRest.PobierzSzczegolyAukcji(Ber, 4, sql.ConnectionString, 1));
                Assert.Equal("Etui do powerbanku czarne", Pola(sql, 4)["1"][2]);
            }
        }

        [Fact]
        public void TrybDebugZapisujeZadanieIOdpowiedz()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // With DEBUG off, a successful fetch leaves the log empty.
                RequesyRest.PobierzSzczegolyAukcji(Ber, 1, sql.ConnectionString, 1);
                Assert.Empty(Zaslepki.Wiersze(sql, "select * from AUK_ALL_LOG"));

                sql.Baza.Wykonaj("update AUK_SYSTEMY set DEBUG = 1", null);
                // The first call marks auction 1 REST = 1, as for auction 2 above. Resetting the
                // flag keeps the second call from being skipped the way auction 4 is.
                sql.Baza.Wykonaj("update AUK_ALL_AUKCJE set REST = 0", null);
                RequesyRest.PobierzSzczegolyAukcji(Ber, 1, sql.ConnectionString, 1);

                string[] log = Zaslepki.Wiersze(sql, "select REQUEST, REQUEST_DATA, RESPONSE, RESPONSE_DATA, ERROR_MSG from AUK_ALL_LOG").Single();
                // REQUEST holds the method and full stub URL, and it ends with an empty body line
                // for a GET.
                Assert.StartsWith("Metoda: GET http://127.0.0.1", log[0]);
                Assert.EndsWith("/sale/offers/7000000001\r\nbody: ", log[0]);
                Assert.Contains("\"name\": \"Nokia 3310 4G 16 GB czarny NOWY\"", log[2]);
                Assert.NotEqual("", log[1]);
                Assert.NotEqual("", log[3]);
                // ERROR_MSG stays empty for a successful request.
                Assert.Equal("", log[4]);
            }
        }

        [Fact]
        public void OdrzuconyCennikNazywaMetodeDostawyZBazy()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                var cennik = new CennikDostawy("Cennik z wycofaną metodą");
                cennik.DodajMetodeDostawy("b20ef9e1-faa2-4f25-9032-adbea23e5cb9", 5, "9.99", "0.00", "PLN");
                cennik.DodajMetodeDostawy("5d9c7838-e05f-4dec-afdd-58e884170ba7", 1, "5.00", "1.00", "PLN");
                // Here the database connection string is passed, unlike in ZadaniaRestTesty, and
                // the rejection message must end with the delivery method's name as stored in the
                // database.
                Dictionary<string, string> wynik = RequesyRest.DodajCennik(cennik, "Bearer " + Zaslepki.Token, sql.ConnectionString);

                Assert.True(RequesyRest.CzyBlad(wynik));
                Assert.EndsWith("Nieznana metoda dostawy." + Environment.NewLine + "nazwa cennika: Pocztex Kurier48 (wycofana)", RequesyRest.KomunikatBledu(wynik));
            }
        }
    }
}
