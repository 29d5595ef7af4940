/*
 * Runs a SQL script file against MySQL and reports the outcome as a bool, with failure text in the
 * out parameter. A missing script counts as success. Otherwise PropertiesReader builds the
 * connection string, a connection is opened, and the whole UTF-8 script text runs through
 * MySqlScript.
 */
using System;
using System.IO;
using System.Text;
using MySql.Data.MySqlClient;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// Runs the update package's database script (sql\update.sql) against the store server's
    /// MySQL, whose connection the API's jdbc.properties gives.
    /// </summary>
    public static class MySqlDb
    {
        /// <summary>
        /// 执行升级脚本；包里没有脚本时无需更新，返回true
        /// </summary>
        /// <param name="scriptFile">升级脚本文件</param>
        /// <param name="jdbcPropertiesFilePath">jdbc.properties文件</param>
        /// <param name="error">失败原因</param>
        public static bool AutoUpdateMySqlDb(string scriptFile, string jdbcPropertiesFilePath, out string error)
        {
            error = string.Empty;
            if (!File.Exists(scriptFile))
            {
                return true;
            }
            try
            {
                string connectionString;
                // The reader is disposed as soon as the connection string has been read, before
                // any connection is attempted.
                using (PropertiesReader reader = new PropertiesReader(jdbcPropertiesFilePath))
                {
                    connectionString = reader.GetMysqlConnectionString();
                }
                if (string.IsNullOrEmpty(connectionString))
                {
                    error = "jdbc.properties中的数据库连接信息不完整";
                    return false;
                }
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    conn.Open();
                    // MySqlScript runs the delimiter-separated statements one after another on
                    // this open connection.
                    MySqlScript script = new MySqlScript(conn, File.ReadAllText(scriptFile, Encoding.UTF8));
                    script.Execute();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures from reading the properties, opening the connection or running the
                // script all end here; only the exception message is kept.
                error = ex.Message;
                return false;
            }
        }
    }
}
