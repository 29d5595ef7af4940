using System.Data;
using WinPrintSrv;
using Xunit;

namespace PelvaVia.Catering.Tests.DbEngine
{
    /// <summary>
    /// APICommons.JsonToDataTable, which the print service uses for the server's printer lists.
    /// </summary>
    public class JsonToDataTableTests
    {
        [Fact]
        public void KeepsAFieldWhoseFirstValueIsNull()
        {
            // The first printer has no backup printer; the second has one.
            DataTable printers = APICommons.JsonToDataTable(
                "[{\"pdguid\":\"p1\",\"bypdid\":null},{\"pdguid\":\"p2\",\"bypdid\":7}]");

            Assert.Equal(2, printers.Rows.Count);
            Assert.Equal(7, printers.Rows[1]["bypdid"]);
        }
    }
}
