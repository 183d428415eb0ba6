/*
 * Shared helpers for the test classes. One Allegro stub is started per test process on first use
 * and never stopped, and its URL is passed to the code under test through the ALLEGRO_API_URL
 * environment variable. Each NowaBaza call builds a separate SQLite file behind a TDS stub.
 * Wiersze reads that file directly through the stub's Baza object rather than over TDS. Test
 * parallelization is turned off for the assembly because the static server, the environment
 * variables and the process time zone are shared state.
 */
using PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Testy
{
    // Zaślepki serwerów uruchamiane w procesie testów.
    public static class Zaslepki
    {
        public const string Token = "token-konta-1";
        public const string Ber = "Authorization: Bearer " + Token;

        private static SerwerAllegro api;

        public static string Katalog
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static void Api()
        {
            // Later calls reuse the same server, so every test class talks to one stub.
            if (api != null) return;
            api = new SerwerAllegro(Path.Combine(Katalog, "allegro.json"), WolnyPort());
            api.Start();
            Environment.SetEnvironmentVariable("ALLEGRO_API_URL", api.Url);
        }

        // nowa baza z schematu i danych startowych, za zaślepką SQL Server na wolnym porcie
        public static SerwerTds NowaBaza()
        {
            // A new GUID file name gives every test its own database; the file is not deleted
            // here.
            string plik = Path.Combine(Path.GetTempPath(), "aukcje-" + Guid.NewGuid().ToString("N") + ".db");
            var sql = new SerwerTds(new BazaSqlite(plik, Path.Combine(Katalog, "AukcjeOferty.sql"), Path.Combine(Katalog, "aukcje.sql")), 0);
            sql.Start();
            return sql;
        }

        // wiersze zapytania z wartościami jako napisy
        public static List<string[]> Wiersze(SerwerTds sql, string zapytanie)
        {
            // Only the first result set is read. Dates get a fixed format so comparisons do not
            // depend on culture, and Convert.ToString turns null into "", which is why tests
            // expect "" for empty columns.
            return sql.Baza.Wykonaj(zapytanie, null)[0].Wiersze.Select(w => w.Select(x => x is DateTime ? ((DateTime)x).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(x)).ToArray()).ToList();
        }

        // strefa czasowa procesu (zmienna TZ), null przywraca strefę maszyny
        public static void UstawStrefe(string strefa)
        {
            Environment.SetEnvironmentVariable("TZ", strefa ?? strefaMaszyny);
            // Clearing the cache makes TimeZoneInfo.Local read TZ again instead of keeping the old
            // zone.
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>
        /// The value is captured when the class first initializes, which happens in Api() before
        /// any UstawStrefe call, so it holds the zone as it was before any test changed it.
        /// </summary>
        private static readonly string strefaMaszyny = Environment.GetEnvironmentVariable("TZ");

        public static int WolnyPort()
        {
            // Binding to port 0 gets a free port from the OS; the listener is stopped at once so
            // SerwerAllegro can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
