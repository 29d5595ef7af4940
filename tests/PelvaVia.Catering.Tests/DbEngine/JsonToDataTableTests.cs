using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using DbEngine;
using MySql.Data.MySqlClient;
using WinPrintSrv;
using Xunit;

namespace PelvaVia.Catering.Tests.DbEngine
{
    /// <summary>
    /// APICommons.JsonToDataTable, which the print service uses for the server's printer lists, and
    /// DbEngine's MySqlDbOperate.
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

        [Fact]
        public void FailedQueryIsNotAnEmptyTable()
        {
            // MySqlDbOperate on a server that doesn't answer (nothing listens on port 1); its
            // constructor reads its connection settings from App.config, which the tests' config lacks.
            var db = (MySqlDbOperate)FormatterServices.GetUninitializedObject(typeof(MySqlDbOperate));
            typeof(MySqlDbOperate).GetField("conn", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(db, new MySqlConnection("Server=127.0.0.1;Port=1;Uid=pos;Pwd=pos;Connection Timeout=2"));

            Assert.Throws<MySqlException>(() => db.ExecuteDataTable("select 1"));
        }
    }
}
