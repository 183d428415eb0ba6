/*
 * Tests RequesyRest.PobierzAukcje against the shared in-process Allegro stub and a fresh
 * SQLite-backed database for each test. A successful call returns a session GUID, and the fetched
 * offers are read back from AUK_ALL_OFERTY_POBRANE_TMP filtered by that GUID. Expired or rejected
 * tokens come back as one fixed message instead of a GUID. A failed write shows a blocking message
 * window before the call returns. The constructor fixes the process time zone and Dispose restores
 * the machine's one, so the stored dates are comparable.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs;
using Xunit;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Testy
{
    public class PobieranieOfertTesty : IDisposable
    {
        private const string Ber = Zaslepki.Ber;
        /// <summary>
        /// Exact text returned instead of a session GUID when the account's token is expired or the
        /// API rejects the token.
        /// </summary>
        private const string Wygasla = "Sesja aplikacji wygasła lub aplikacja nie została zautoryzowana!\r\nUruchom autoryzację aplikacji i wprowadź ponownie dane do logowania Allegro.";

        // daty pobranych ofert w czasie lokalnym: Warszawa (UTC+1), także zakończonej pobranej osobno w trybie ACTIVE
        public PobieranieOfertTesty()
        {
            Zaslepki.Api();
            Zaslepki.UstawStrefe("Europe/Warsaw");
        }

        public void Dispose()
        {
            Zaslepki.UstawStrefe(null);
        }

        private static string Oferty(SerwerTds sql, string sesja)
        {
            // The session GUID is spliced into the SQL text, and sorting by number keeps the
            // joined list stable, for example "7000000003,7000000004".
            return string.Join(",", Zaslepki.Wiersze(sql, "select NUMER_AUKCJI from AUK_ALL_OFERTY_POBRANE_TMP where GUID_SESJI = '" + sesja + "' order by NUMER_AUKCJI").Select(w => w[0]));
        }

        /// <summary>
        /// With an empty header, account 1 still fetches offers in ACTIVE mode, while account 2 in
        /// WygaslyTokenKontaINieznanyTokenWApi gets the expiry message.
        /// </summary>
        [Theory]
        [InlineData(RequesyRest.TrybPobieraniaAukcji.ALL, Ber, "7000000001,7000000002,7000000003,7000000004")]
        [InlineData(RequesyRest.TrybPobieraniaAukcji.ENDED, Ber, "7000000003,7000000004")]
        [InlineData(RequesyRest.TrybPobieraniaAukcji.ACTIVE, "", "7000000001,7000000002,7000000003")]
        public void OfertyTrybuTrafiajaDoSesji(RequesyRest.TrybPobieraniaAukcji tryb, string ber, string oczekiwane)
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                string sesja = RequesyRest.PobierzAukcje(ber, sql.ConnectionString, 1, tryb);

                // Guid.Parse throws on an error message, so a failed fetch stops the test here
                // instead of at the list comparison.
                Guid.Parse(sesja);
                Assert.Equal(oczekiwane, Oferty(sql, sesja));
                // Offer 7000000003 must carry the same end date and REKLAMACJE value in every
                // mode.
                Assert.Equal(new[] { "2026-12-08 15:31:00", "0f2fca9b-445c-445b-ae7d-ce017eeec41c" },
                    Zaslepki.Wiersze(sql, "select DATA_ZAKONCZENIA, REKLAMACJE from AUK_ALL_OFERTY_POBRANE_TMP where NUMER_AUKCJI = '7000000003'").Single());
            }
        }

        [Fact]
        public void JednaOfertaZeWszystkimiKolumnami()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // This overload takes a single offer number instead of a mode.
                string sesja = RequesyRest.PobierzAukcje(Ber, sql.ConnectionString, 1, "7000000002");

                // The full row is compared in column order, with the value at index 24 left out of
                // the comparison; empty strings stand for null columns, as converted by
                // Zaslepki.Wiersze.
                Assert.Equal(new[] { "0", sesja, "7000000002", "Powerbank 10000 mAh czerwony - licytacja od 1 zł", "4029", "https://a.allegroimg.com/original/7000000002-1.jpg",
                        "AUCTION", "120.00", "37.50", "60.00", "1.00", "5", "1", "0", "31", "802", "ACTIVE", "2026-12-05 19:00:02", "",
                        "0f2fca9b-445c-445b-ae7d-ce017eeec41c", "c583265b-9cf9-41c1-8528-4d2c3d2f43a9", "", "", "", "1" },
                    Zaslepki.Wiersze(sql, "select * from AUK_ALL_OFERTY_POBRANE_TMP").Single().Where((w, i) => i != 24));
            }
        }

        [Fact]
        public void WygaslyTokenKontaINieznanyTokenWApi()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                // DEBUG = 1 makes calls log to AUK_ALL_LOG, so the empty log below shows that
                // neither call for account 2 wrote a log entry.
                sql.Baza.Wykonaj("update AUK_SYSTEMY set DEBUG = 1", null);
                Assert.Equal(Wygasla, RequesyRest.PobierzAukcje("", sql.ConnectionString, 2, RequesyRest.TrybPobieraniaAukcji.ALL));
                Assert.Equal(Wygasla, RequesyRest.PobierzAukcje(Ber, sql.ConnectionString, 2, "7000000001"));
                Assert.Empty(Zaslepki.Wiersze(sql, "select * from AUK_ALL_LOG"));

                // A token the stub rejects gives the same message as an expired one, but this
                // failure is logged with the API's invalid_token response, and no offers are
                // stored.
                Assert.Equal(Wygasla, RequesyRest.PobierzAukcje("Authorization: Bearer zly-token", sql.ConnectionString, 1, RequesyRest.TrybPobieraniaAukcji.ENDED));
                Assert.Contains("invalid_token", Zaslepki.Wiersze(sql, "select RESPONSE from AUK_ALL_LOG").Single()[0]);
                Assert.Empty(Zaslepki.Wiersze(sql, "select * from AUK_ALL_OFERTY_POBRANE_TMP"));
            }
        }

        /// <summary>
        /// Dropping the target table makes the save fail, and PobierzAukcje then opens a modal
        /// "Info Box" window that blocks until it is closed. The call therefore runs on its own
        /// thread, while this thread polls every 100 ms for up to 300 rounds (30 s) until a form
        /// appears or the worker ends.
        /// </summary>
        [Fact]
        public void BladZapisuPokazujeOknoKomunikatu()
        {
            using (SerwerTds sql = Zaslepki.NowaBaza())
            {
                sql.Baza.Wykonaj("drop table AUK_ALL_OFERTY_POBRANE_TMP", null);
                string wynik = null;
                var watek = new Thread(() =>
                {
                    try
                    {
                        wynik = RequesyRest.PobierzAukcje(Ber, sql.ConnectionString, 1, RequesyRest.TrybPobieraniaAukcji.ALL);
                    }
                    catch (Exception ex)
                    {
                        // Catching here keeps an exception off the worker thread, where an
                        // unhandled one would end the test process, and puts its text into the
                        // assertion message instead.
                        wynik = ex.Message;
                    }
                });
                watek.Start();

                Form okno = null;
                for (int i = 0; i < 300 && okno == null && watek.IsAlive; i++)
                {
                    Thread.Sleep(100);
                    okno = Application.OpenForms.Cast<Form>().FirstOrDefault();
                }
                Assert.True(okno != null, "brak okna komunikatu (potrzebny ekran X): " + wynik);
                // The form belongs to the worker thread, so its title is read and the form is
                // closed through Invoke.
                Assert.Equal("Info Box", (string)okno.Invoke(new Func<string>(() => okno.Text)));
                okno.Invoke(new Action(okno.Close));
                // Closing the window lets PobierzAukcje return its error text, which is checked
                // after the join.
                Assert.True(watek.Join(30000));
                Assert.Equal("Synchronizacja aukcji: Błąd zapisu do bazy.", wynik);
            }
        }
    }
}
