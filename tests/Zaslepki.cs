using PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs;
using System;
using System.IO;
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
            if (api != null) return;
            api = new SerwerAllegro(Path.Combine(Katalog, "allegro.json"), WolnyPort());
            api.Start();
            Environment.SetEnvironmentVariable("ALLEGRO_API_URL", api.Url);
        }

        public static int WolnyPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
