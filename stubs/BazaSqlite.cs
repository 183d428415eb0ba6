// Zaślepka SQL Server, część bazodanowa: wykonuje T-SQL biblioteki i schematu w SQLite (Mono.Data.Sqlite).
// Tłumaczy tylko to, czego SQLite nie ma: isnull, getdate(), with (nolock), dbo., varchar(max), + łączące napisy;
// procedury i funkcje schematu trzyma jako tekst i wykonuje instrukcja po instrukcji z parametrami.
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public class Wynik
    {
        public List<string> Kolumny = new List<string>();
        public List<string> Typy = new List<string>();
        public List<object[]> Wiersze = new List<object[]>();
        public int Zmienione;
    }

    public class BazaSqlite : IDisposable
    {
        private readonly SqliteConnection polaczenie;
        private readonly Dictionary<string, string[]> procedury = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, KeyValuePair<string[], string>> funkcje = new Dictionary<string, KeyValuePair<string[], string>>(StringComparer.OrdinalIgnoreCase);

        private readonly object blokada = new object();

        public BazaSqlite(string plikBazy, params string[] skrypty)
        {
            // The database file is deleted and rebuilt from the scripts at every start, so unlike
            // SQL Server no data survives a restart.
            if (File.Exists(plikBazy)) File.Delete(plikBazy);
            polaczenie = new SqliteConnection("Data Source=" + plikBazy);
            polaczenie.Open();
            foreach (string skrypt in skrypty)
            {
                foreach (string partia in Regex.Split(File.ReadAllText(skrypt), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (!Zapamietaj(partia)) Wykonaj(partia, null);
                }
            }
        }

        public void Dispose()
        {
            polaczenie.Dispose();
        }

        #region Procedury i funkcje

        private bool Zapamietaj(string partia)
        {
            Match m = Regex.Match(partia, @"^\s*create\s+(procedure|proc|function)\s+(?:dbo\.)?(\w+)(.*?)\bas\s+begin\b(.*)\bend\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) return false;
            if (m.Groups[1].Value.ToLower() == "function")
            {
                string[] parametry = Regex.Matches(m.Groups[3].Value, @"@\w+").Cast<Match>().Select(p => p.Value).ToArray();
                string wyrazenie = Regex.Match(m.Groups[4].Value, @"^\s*return\s*(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
                funkcje[m.Groups[2].Value] = new KeyValuePair<string[], string>(parametry, wyrazenie);
            }
            else
            {
                procedury[m.Groups[2].Value] = Instrukcje(m.Groups[4].Value).ToArray();
            }
            return true;
        }

        public List<Wynik> WykonajProcedure(string nazwa, Dictionary<string, object> parametry)
        {
            string[] instrukcje;
            if (!procedury.TryGetValue(Regex.Replace(nazwa, @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase).Trim('[', ']'), out instrukcje))
            {
                throw new Exception("Could not find stored procedure '" + nazwa + "'.");
            }
            // Statements are split on semicolons outside quotes and each must be valid SQLite
            // after translation, so T-SQL control flow such as IF or DECLARE does not run as on
            // SQL Server.
            return instrukcje.SelectMany(i => Wykonaj(i, parametry)).ToList();
        }

        #endregion

        #region Wykonanie

        private static IEnumerable<string> Instrukcje(string sql)
        {
            return Regex.Split(sql, @";(?=(?:[^']*'[^']*')*[^']*$)").Where(s => s.Trim().Length > 0);
        }

        public List<Wynik> Wykonaj(string sql, Dictionary<string, object> parametry)
        {
            var wyniki = new List<Wynik>();
            lock (blokada)
            {
                foreach (string instrukcja in Instrukcje(Przetlumacz(sql)))
                {
                    using (var cmd = new SqliteCommand(instrukcja, polaczenie))
                    {
                        foreach (string nazwa in Regex.Matches(instrukcja, @"(?<!@)@\w+").Cast<Match>().Select(p => p.Value).Distinct())
                        {
                            object wartosc = null;
                            // An @name with no supplied value is bound as NULL, whereas SQL Server
                            // rejects a variable that was never declared.
                            if (parametry != null) parametry.TryGetValue(nazwa, out wartosc);
                            if (wartosc is DateTime) wartosc = ((DateTime)wartosc).ToString("yyyy-MM-dd HH:mm:ss.fff");
                            cmd.Parameters.Add(new SqliteParameter(nazwa, wartosc ?? DBNull.Value));
                        }
                        using (SqliteDataReader r = cmd.ExecuteReader())
                        {
                            var wynik = new Wynik();
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                wynik.Kolumny.Add(r.GetName(i));
                                wynik.Typy.Add(r.GetDataTypeName(i) ?? "");
                            }
                            while (r.Read())
                            {
                                var wiersz = new object[r.FieldCount];
                                for (int i = 0; i < r.FieldCount; i++) wiersz[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                                wynik.Wiersze.Add(wiersz);
                            }
                            r.Close();
                            wynik.Zmienione = wynik.Kolumny.Count > 0 ? wynik.Wiersze.Count : r.RecordsAffected;
                            wyniki.Add(wynik);
                        }
                    }
                }
            }
            return wyniki;
        }

        // T-SQL, którego SQLite nie zna; nazwy parametrów małymi literami, bo SQL Server ich wielkości nie rozróżnia
        private string Przetlumacz(string sql)
        {
            foreach (var f in funkcje)
            {
                sql = Regex.Replace(sql, @"(?:\bdbo\.)?\b" + f.Key + @"\s*\(([^()]*)\)", m =>
                {
                    string[] argumenty = m.Groups[1].Value.Split(',');
                    string tresc = f.Value.Value;
                    for (int i = 0; i < f.Value.Key.Length; i++)
                    {
                        tresc = Regex.Replace(tresc, f.Value.Key[i] + @"\b", "(" + argumenty[i].Trim() + ")", RegexOptions.IgnoreCase);
                    }
                    return tresc;
                }, RegexOptions.IgnoreCase);
            }
            sql = Regex.Replace(sql, @"'(?:[^']|'')*'|(?<!@)@\w+", m => m.Value[0] == '@' ? m.Value.ToLower() : m.Value);
            sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            // SQLite's datetime gives whole seconds, while SQL Server's getdate() also carries
            // milliseconds.
            sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bwith\s*\(\s*nolock\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"('(?:[^']|'')*')\s*\+", "$1 ||");
            sql = Regex.Replace(sql, @"\+\s*('(?:[^']|'')*')", "|| $1");
            return sql;
        }

        #endregion
    }
}
