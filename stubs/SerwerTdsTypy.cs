// Zaślepka SQL Server, typy TDS: TYPE_INFO i wartości tych typów, których używają biblioteka i schemat.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public class Typ
    {
        public byte Kod;
        public int Dlugosc;

        public bool Plp
        {
            get { return Dlugosc == 0xFFFF; }
        }

        public bool Tekst
        {
            get { return Kod == 0xA7 || Kod == 0xE7 || Kod == 0xAF || Kod == 0xEF; }
        }

        public static Typ ZDeklaracji(string deklaracja, object przyklad)
        {
            string d = deklaracja.ToLower();
            Match rozmiar = Regex.Match(d, @"\((\d+)\)");
            if (d.Contains("bigint")) return new Typ { Kod = 0x26, Dlugosc = 8 };
            // This stub sends bit as a 4-byte int, unlike SQL Server, which describes bit columns
            // as BITN.
            if (d.Contains("int") || d == "bit") return new Typ { Kod = 0x26, Dlugosc = 4 };
            // Any declaration containing date, including plain date, becomes an 8-byte datetime
            // here, while SQL Server gives date and datetime2 their own types.
            if (d.Contains("date")) return new Typ { Kod = 0x6F, Dlugosc = 8 };
            // Here decimal and numeric become an 8-byte float, so their exact precision is lost,
            // unlike SQL Server, which sends them as DECIMALN or NUMERICN.
            if (d.Contains("real") || d.Contains("float") || d.Contains("decimal") || d.Contains("numeric")) return new Typ { Kod = 0x6D, Dlugosc = 8 };
            if (d.Contains("char") || d.Contains("text"))
            {
                bool unicode = d.StartsWith("n");
                int n = rozmiar.Success ? int.Parse(rozmiar.Groups[1].Value) * (unicode ? 2 : 1) : 0xFFFF;
                return new Typ { Kod = (byte)(unicode ? 0xE7 : 0xA7), Dlugosc = n };
            }
            if (przyklad is long || przyklad is int) return new Typ { Kod = 0x26, Dlugosc = 8 };
            if (przyklad is double) return new Typ { Kod = 0x6D, Dlugosc = 8 };
            if (przyklad is DateTime) return new Typ { Kod = 0x6F, Dlugosc = 8 };
            return new Typ { Kod = 0xE7, Dlugosc = 0xFFFF };
        }
    }

    public partial class SerwerTds
    {
        private static readonly DateTime Poczatek = new DateTime(1900, 1, 1);

        private static Typ CzytajTyp(BinaryReader r)
        {
            var t = new Typ { Kod = r.ReadByte() };
            switch (t.Kod)
            {
                case 0x30: case 0x32: t.Dlugosc = 1; break;
                case 0x34: t.Dlugosc = 2; break;
                case 0x38: t.Dlugosc = 4; break;
                case 0x7F: case 0x3E: case 0x3D: t.Dlugosc = 8; break;
                case 0x26: case 0x68: case 0x6D: case 0x6F: t.Dlugosc = r.ReadByte(); break;
                case 0xA7: case 0xE7: case 0xAF: case 0xEF:
                    t.Dlugosc = r.ReadUInt16();
                    // The five collation bytes are skipped, so the client's collation never
                    // affects decoding, and non-Unicode text is always read as Cp1250.
                    r.ReadBytes(5);
                    break;
                default:
                    // Types outside this list, such as decimal, uniqueidentifier or varbinary,
                    // throw in this stub, while SQL Server accepts them.
                    throw new NotSupportedException("TDS type 0x" + t.Kod.ToString("X2"));
            }
            return t;
        }

        private static object CzytajWartosc(BinaryReader r, Typ t)
        {
            byte[] b;
            if (t.Tekst)
            {
                if (t.Plp)
                {
                    if (r.ReadUInt64() == ulong.MaxValue) return null;
                    var m = new MemoryStream();
                    for (uint n = r.ReadUInt32(); n > 0; n = r.ReadUInt32()) m.Write(r.ReadBytes((int)n), 0, (int)n);
                    b = m.ToArray();
                }
                else
                {
                    int n = r.ReadUInt16();
                    if (n == 0xFFFF) return null;
                    b = r.ReadBytes(n);
                }
                return (t.Kod == 0xE7 || t.Kod == 0xEF ? Encoding.Unicode : Cp1250).GetString(b);
            }
            int dlugosc = t.Kod == 0x26 || t.Kod == 0x68 || t.Kod == 0x6D || t.Kod == 0x6F ? r.ReadByte() : t.Dlugosc;
            if (dlugosc == 0) return null;
            b = r.ReadBytes(dlugosc);
            switch (t.Kod)
            {
                case 0x6D: case 0x3E: return dlugosc == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case 0x6F: case 0x3D:
                    return Poczatek.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                case 0x30: case 0x32: case 0x68: return (long)b[0];
                case 0x34: return (long)BitConverter.ToInt16(b, 0);
                default: return dlugosc == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
            }
        }

        private static void PiszTyp(BinaryWriter w, Typ t)
        {
            w.Write(t.Kod);
            if (t.Tekst)
            {
                w.Write((ushort)t.Dlugosc);
                w.Write(Collation);
            }
            else
            {
                w.Write((byte)t.Dlugosc);
            }
        }

        private static void PiszWartosc(BinaryWriter w, Typ t, object v)
        {
            if (t.Tekst)
            {
                if (v == null)
                {
                    if (t.Plp) w.Write(ulong.MaxValue); else w.Write((ushort)0xFFFF);
                    return;
                }
                string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff") : Convert.ToString(v, CultureInfo.InvariantCulture);
                byte[] b = (t.Kod == 0xE7 ? Encoding.Unicode : Cp1250).GetBytes(s);
                if (t.Plp)
                {
                    w.Write((ulong)b.Length);
                    if (b.Length > 0)
                    {
                        w.Write(b.Length);
                        w.Write(b);
                    }
                    w.Write(0);
                }
                else
                {
                    w.Write((ushort)b.Length);
                    w.Write(b);
                }
                return;
            }
            if (v == null)
            {
                w.Write((byte)0);
                return;
            }
            w.Write((byte)t.Dlugosc);
            switch (t.Kod)
            {
                case 0x6D:
                    w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    break;
                case 0x6F:
                    DateTime d = v is DateTime ? (DateTime)v : DateTime.Parse(Convert.ToString(v), CultureInfo.InvariantCulture);
                    w.Write((int)(d.Date - Poczatek).TotalDays);
                    w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 3 / 10));
                    break;
                default:
                    long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    if (t.Dlugosc == 8) w.Write(l); else w.Write((int)l);
                    break;
            }
        }
    }
}
