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

            using (var api = new SerwerAllegro(Path.Combine(katalog, "allegro.json"), portApi))
            {
                api.Start();
                Console.WriteLine("Allegro REST API (zaślepka): " + api.Url);
                Console.WriteLine("Ctrl+C kończy pracę.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
