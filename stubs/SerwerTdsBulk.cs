// Zaślepka SQL Server, SqlBulkCopy: metadane tabeli (@@trancount, FMTONLY, sp_tablecollations_100),
// insert bulk i komunikat BulkLoad, którego wiersze trafiają do tabeli SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public partial class SerwerTds
    {
        private static string NazwaTabeli(string nazwa)
        {
            return Regex.Replace(nazwa, @"[\[\]]|^dbo\.|^\.", "", RegexOptions.IgnoreCase);
        }

        private List<Wynik> PartiaSpecjalna(string sql, ref string tabelaBulk)
        {
            Match m = Regex.Match(sql, @"^\s*select @@trancount;\s*SET FMTONLY ON select \* from (\S+) SET FMTONLY OFF", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                string tabela = NazwaTabeli(m.Groups[1].Value);
                List<object[]> kolumny = Baza.Wykonaj("PRAGMA table_info(" + tabela + ")", null)[0].Wiersze;
                if (kolumny.Count == 0) throw new Exception("Invalid object name '" + tabela + "'.");

                // This stub always reports @@trancount as 0, unlike SQL Server, which returns the
                // connection's real transaction count.
                var trancount = new Wynik { Kolumny = { "" }, Typy = { "int" }, Wiersze = { new object[] { 0 } } };
                var metadane = new Wynik();
                var collations = new Wynik { Kolumny = { "colid", "name", "tds_collation", "collation_name" }, Typy = { "int", "nvarchar(128)", "", "nvarchar(128)" } };
                foreach (object[] k in kolumny)
                {
                    metadane.Kolumny.Add((string)k[1]);
                    metadane.Typy.Add((string)k[2]);
                    bool tekst = Typ.ZDeklaracji((string)k[2], null).Tekst;
                    // Here tds_collation is null and every text column is given Polish_CI_AS,
                    // unlike SQL Server, which reports each column's own collation.
                    collations.Wiersze.Add(new object[] { Convert.ToInt32(k[0]) + 1, k[1], null, tekst ? "Polish_CI_AS" : null });
                }
                return new List<Wynik> { trancount, metadane, collations };
            }
            m = Regex.Match(sql, @"^\s*insert\s+bulk\s+(\S+)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                tabelaBulk = NazwaTabeli(m.Groups[1].Value);
                return new List<Wynik> { new Wynik() };
            }
            return null;
        }

        private void BulkLoad(BinaryReader r, BinaryWriter w, string tabela)
        {
            var kolumny = new List<string>();
            var typy = new List<Typ>();
            int wiersze = 0;
            try
            {
                for (byte token = r.ReadByte(); token != 0xFD; token = r.ReadByte())
                {
                    if (token == 0x81)
                    {
                        int ile = r.ReadUInt16();
                        for (int i = 0; i < ile; i++)
                        {
                            r.ReadUInt32();
                            r.ReadUInt16();
                            typy.Add(CzytajTyp(r));
                            kolumny.Add(new string(r.ReadChars(r.ReadByte())));
                        }
                    }
                    else if (token == 0xD1)
                    {
                        var wartosci = new Dictionary<string, object>();
                        for (int i = 0; i < typy.Count; i++) wartosci["@p" + i] = CzytajWartosc(r, typy[i]);
                        Baza.Wykonaj("insert into " + tabela + " (" + string.Join(", ", kolumny.Select(k => "\"" + k + "\"")) + ") values ("
                            + string.Join(", ", wartosci.Keys) + ")", wartosci);
                        wiersze++;
                    }
                    else
                    {
                        // Only COLMETADATA and ROW tokens are read, and any other token, such as
                        // NBCROW, fails the load, while SQL Server accepts them.
                        throw new NotSupportedException("TDS token 0x" + token.ToString("X2"));
                    }
                }
                Done(w, 0xFD, 0x10, wiersze);
            }
            catch (Exception ex)
            {
                Blad(w, ex.Message);
                Done(w, 0xFD, 0x02, 0);
            }
        }
    }
}
