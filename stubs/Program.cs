// Uruchamia zaślepki serwerów, których tu nie ma: Allegro REST API (HTTP) i SQL Server (TDS nad SQLite).
using System;
using System.IO;
using System.Threading;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string katalog = AppDomain.CurrentDomain.BaseDirectory;
            int portApi = args.Length > 0 ? int.Parse(args[0]) : 8088;
            int portSql = args.Length > 1 ? int.Parse(args[1]) : 14330;
            string plikBazy = args.Length > 2 ? args[2] : Path.Combine(katalog, "aukcje.db");

            using (var api = new SerwerAllegro(Path.Combine(katalog, "allegro.json"), portApi))
            using (var sql = new SerwerTds(new BazaSqlite(plikBazy, Path.Combine(katalog, "AukcjeOferty.sql"), Path.Combine(katalog, "aukcje.sql")), portSql))
            {
                api.Start();
                sql.Start();
                Console.WriteLine("Allegro REST API (zaślepka): " + api.Url);
                Console.WriteLine("SQL Server (zaślepka nad SQLite " + plikBazy + "): " + sql.ConnectionString);
                Console.WriteLine("Ctrl+C kończy pracę.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
