// Zaślepka SQL Server, SqlBulkCopy: metadane tabeli, insert bulk i komunikat BulkLoad.
using System.Collections.Generic;
using System.IO;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Stubs
{
    public partial class SerwerTds
    {
        private List<Wynik> PartiaSpecjalna(string sql)
        {
            return null;
        }

        private void BulkLoad(BinaryReader r, BinaryWriter w)
        {
            Done(w, 0xFD, 0x02, 0);
        }
    }
}
