// Zaślepka: stoi w miejscu SQL Server, którego tu nie ma. Mówi TDS 7.4 tyle, ile potrzebują wywołania biblioteki
// (PRELOGIN, LOGIN7, SQLBatch, RPC, BulkLoad), a SQL oddaje do SQLite (BazaSqlite).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public partial class SerwerTds : IDisposable
    {
        // Polish_CI_AS: LCID 0x0415, bez rozróżniania wielkości liter, kana i szerokości; varchar w stronie 1250
        private static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };
        private static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);

        private readonly TcpListener listener;
        public readonly BazaSqlite Baza;

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public string ConnectionString
        {
            get { return "Data Source=127.0.0.1," + Port + ";Initial Catalog=AUKCJE;User ID=erp;Password=erp;Encrypt=false"; }
        }

        public SerwerTds(BazaSqlite baza, int port)
        {
            Baza = baza;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        TcpClient klient = listener.AcceptTcpClient();
                        new Thread(() => Obsluz(klient)) { IsBackground = true }.Start();
                    }
                    catch
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            Baza.Dispose();
        }

        #region Pakiety

        private void Obsluz(TcpClient klient)
        {
            using (klient)
            {
                Stream s = klient.GetStream();
                byte typ;
                byte[] dane;
                string tabelaBulk = null;
                try
                {
                    while ((dane = CzytajKomunikat(s, out typ)) != null)
                    {
                        var odp = new MemoryStream();
                        var w = new BinaryWriter(odp, Encoding.Unicode);
                        var r = new BinaryReader(new MemoryStream(dane), Encoding.Unicode);
                        switch (typ)
                        {
                            case 0x12: PreLogin(w); break;
                            // The LOGIN7 contents are ignored, so any user name and password are
                            // accepted, unlike SQL Server, which checks the credentials.
                            case 0x10: Login(w); break;
                            case 0x01: Partia(r, w, ref tabelaBulk); break;
                            case 0x03: Rpc(r, w); break;
                            case 0x07: BulkLoad(r, w, tabelaBulk); break;
                            default: Done(w, 0xFD, 0x20, 0); break;
                        }
                        WyslijKomunikat(s, odp.ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] CzytajKomunikat(Stream s, out byte typ)
        {
            var dane = new MemoryStream();
            typ = 0;
            byte status;
            do
            {
                byte[] naglowek = CzytajBajty(s, 8);
                if (naglowek == null) return null;
                typ = naglowek[0];
                status = naglowek[1];
                int dlugosc = (naglowek[2] << 8) | naglowek[3];
                byte[] tresc = CzytajBajty(s, dlugosc - 8);
                dane.Write(tresc, 0, tresc.Length);
            }
            while ((status & 0x01) == 0);
            return dane.ToArray();
        }

        private static byte[] CzytajBajty(Stream s, int ile)
        {
            byte[] bufor = new byte[ile];
            int przeczytane = 0;
            while (przeczytane < ile)
            {
                int n = s.Read(bufor, przeczytane, ile - przeczytane);
                if (n == 0) return null;
                przeczytane += n;
            }
            return bufor;
        }

        private static void WyslijKomunikat(Stream s, byte[] dane)
        {
            // Responses are always cut into 4096-byte packets, and login sends no packet-size
            // change, unlike SQL Server, which confirms the negotiated size.
            const int rozmiar = 4096 - 8;
            int nr = 1;
            for (int od = 0; od == 0 || od < dane.Length; od += rozmiar)
            {
                int ile = Math.Min(rozmiar, dane.Length - od);
                bool ostatni = od + ile >= dane.Length;
                byte[] pakiet = new byte[ile + 8];
                pakiet[0] = 0x04;
                pakiet[1] = (byte)(ostatni ? 0x01 : 0x00);
                pakiet[2] = (byte)((ile + 8) >> 8);
                pakiet[3] = (byte)(ile + 8);
                pakiet[6] = (byte)nr++;
                Array.Copy(dane, od, pakiet, 8, ile);
                s.Write(pakiet, 0, pakiet.Length);
            }
            s.Flush();
        }

        #endregion

        #region Logowanie

        private static void PreLogin(BinaryWriter w)
        {
            // opcje: VERSION, ENCRYPTION (2 = nieobsługiwane), INSTOPT, THREADID, MARS
            byte[][] wartosci = { new byte[] { 12, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int od = wartosci.Length * 5 + 1;
            for (int i = 0; i < wartosci.Length; i++)
            {
                w.Write((byte)i);
                WriteUInt16BE(w, od);
                WriteUInt16BE(w, wartosci[i].Length);
                od += wartosci[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] b in wartosci) w.Write(b);
        }

        private static void Login(BinaryWriter w)
        {
            string nazwa = "Stubs";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + nazwa.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarchar(w, nazwa);
            w.Write(new byte[] { 12, 0, 0, 0 });

            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + Collation.Length + 1));
            w.Write((byte)7);
            w.Write((byte)Collation.Length);
            w.Write(Collation);
            w.Write((byte)0);

            Done(w, 0xFD, 0, 0);
        }

        #endregion

        #region Zapytania

        // ALL_HEADERS przed treścią SQLBatch i RPC
        private static void PominNaglowki(BinaryReader r)
        {
            int dlugosc = r.ReadInt32();
            r.ReadBytes(dlugosc - 4);
        }

        private void Partia(BinaryReader r, BinaryWriter w, ref string tabelaBulk)
        {
            PominNaglowki(r);
            string sql = Encoding.Unicode.GetString(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position)));
            try
            {
                List<Wynik> wyniki = PartiaSpecjalna(sql, ref tabelaBulk) ?? Baza.Wykonaj(sql, null);
                for (int i = 0; i < wyniki.Count; i++)
                {
                    Wyniki(w, wyniki[i], 0xFD, i < wyniki.Count - 1);
                }
                if (wyniki.Count == 0) Done(w, 0xFD, 0, 0);
            }
            catch (Exception ex)
            {
                Blad(w, ex.Message);
                Done(w, 0xFD, 0x02, 0);
            }
        }

        private void Rpc(BinaryReader r, BinaryWriter w)
        {
            PominNaglowki(r);
            int dlugoscNazwy = r.ReadUInt16();
            // Procedure id 10 (sp_executesql) is the only numbered system procedure handled; any
            // other becomes a name such as #11 and fails as an unknown procedure, where SQL Server
            // would run it.
            string nazwa = dlugoscNazwy == 0xFFFF ? "#" + r.ReadUInt16() : new string(r.ReadChars(dlugoscNazwy));
            r.ReadUInt16();
            var parametry = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string p = new string(r.ReadChars(r.ReadByte()));
                r.ReadByte();
                parametry.Add(new KeyValuePair<string, object>(p.ToLower(), CzytajWartosc(r, CzytajTyp(r))));
            }
            try
            {
                List<Wynik> wyniki;
                if (nazwa == "#10")
                {
                    // sp_executesql: instrukcja, deklaracje parametrów, parametry
                    wyniki = Baza.Wykonaj((string)parametry[0].Value, parametry.Skip(2).ToDictionary(p => p.Key, p => p.Value));
                }
                else
                {
                    wyniki = Baza.WykonajProcedure(nazwa, parametry.ToDictionary(p => p.Key, p => p.Value));
                }
                foreach (Wynik wynik in wyniki) Wyniki(w, wynik, 0xFF, true);
                w.Write((byte)0x79);
                // The return status is always 0, whatever the procedure does, unlike SQL Server,
                // which sends the procedure's RETURN value.
                w.Write(0);
                Done(w, 0xFE, 0, 0);
            }
            catch (Exception ex)
            {
                Blad(w, ex.Message);
                Done(w, 0xFE, 0x02, 0);
            }
        }

        #endregion

        #region Tokeny

        private static void Wyniki(BinaryWriter w, Wynik wynik, byte done, bool wiecej)
        {
            if (wynik.Kolumny.Count > 0)
            {
                var typy = new List<Typ>();
                for (int i = 0; i < wynik.Kolumny.Count; i++)
                {
                    typy.Add(Typ.ZDeklaracji(wynik.Typy[i], wynik.Wiersze.Select(x => x[i]).FirstOrDefault(x => x != null)));
                }
                w.Write((byte)0x81);
                w.Write((ushort)typy.Count);
                for (int i = 0; i < typy.Count; i++)
                {
                    w.Write(0);
                    w.Write((ushort)0x0005);
                    PiszTyp(w, typy[i]);
                    BVarchar(w, wynik.Kolumny[i]);
                }
                foreach (object[] wiersz in wynik.Wiersze)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < typy.Count; i++) PiszWartosc(w, typy[i], wiersz[i]);
                }
            }
            Done(w, done, (ushort)(0x10 | (wiecej ? 0x01 : 0)), wynik.Zmienione);
        }

        private static void Done(BinaryWriter w, byte token, ushort status, long ile)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0xC1);
            w.Write(ile);
        }

        private static void Blad(BinaryWriter w, string komunikat)
        {
            var tresc = new MemoryStream();
            var t = new BinaryWriter(tresc, Encoding.Unicode);
            t.Write(50000);
            t.Write((byte)1);
            t.Write((byte)16);
            t.Write((ushort)komunikat.Length);
            t.Write(Encoding.Unicode.GetBytes(komunikat));
            BVarchar(t, "Stubs");
            BVarchar(t, "");
            t.Write(1);
            w.Write((byte)0xAA);
            w.Write((ushort)tresc.Length);
            w.Write(tresc.ToArray());
        }

        private static void BVarchar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void WriteUInt16BE(BinaryWriter w, int v)
        {
            w.Write((byte)(v >> 8));
            w.Write((byte)v);
        }

        #endregion
    }
}
