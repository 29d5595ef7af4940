/*
 * Checks PropertiesReader's parsing of properties files and its MySQL connection string. xUnit
 * builds a new instance per test, so every test gets a fresh temporary directory from the
 * constructor, writes its files there through Write, and has the directory removed recursively by
 * Dispose.
 */
using System;
using System.IO;
using PelvaVia.Catering.Update;
using Xunit;

namespace PelvaVia.Catering.Tests.Update
{
    public class UpdateSettingsTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps concurrent test instances from sharing a directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "upd_" + Guid.NewGuid().ToString("N"));

        public UpdateSettingsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ShippedJdbcProperties_GiveConnectionStringWithDecryptedPassword()
        {
            // This reads the jdbc.properties copied beside the test assembly, not a temporary
            // file, so it checks that the stored password comes out decrypted in the connection
            // string.
            using (var reader = new PropertiesReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jdbc.properties")))
            {
                Assert.StartsWith("server=127.0.0.1;user id=root;password=TestPass123;database=pzcatering;", reader.GetMysqlConnectionString());
                Assert.Contains("port=3306;", reader.GetMysqlConnectionString());
            }
        }

        [Fact]
        public void PropertiesFormat_SeparatorsCommentsAndEscapes()
        {
            // Traced: the "#" line and blank lines are skipped, "a = b" is trimmed, ':' and a
            // space also separate, and "e\=f" keeps its backslash in the key.
            string path = Write("a.properties", "# comment\na = b\nc:d\n\ne\\=f=g\nh i\n\n");
            using (var reader = new PropertiesReader(path))
            {
                Assert.Equal("b", reader.GetPropertiesValue("a"));
                Assert.Equal("d", reader.GetPropertiesValue("c"));
                Assert.Equal("g", reader.GetPropertiesValue("e\\=f"));
                Assert.Equal("i", reader.GetPropertiesValue("h"));
                // A missing key yields an empty string, not null or an exception.
                Assert.Equal("", reader.GetPropertiesValue("##"));
            }
        }

        [Fact]
        public void DuplicateKey_FailsTheLoad()
        {
            string path = Write("dup.properties", "a=1\na=2\n");
            // Loading throws rather than keeping either value.
            Assert.Throws<ArgumentException>(() => new PropertiesReader(path));
        }

        [Fact]
        public void UrlWithoutPort_GivesNoConnectionString()
        {
            string path = Write("jdbc.properties", "jdbc_url=jdbc:mysql://127.0.0.1/pzcatering\njdbc_username=root\njdbc_password=bzi2K5DQnskSpq0zpX/x/f==\n");
            using (var reader = new PropertiesReader(path))
            {
                // Without a port in jdbc_url no connection string is built, even though the user
                // and password are present.
                Assert.Equal(string.Empty, reader.GetMysqlConnectionString());
            }
        }
    }
}
