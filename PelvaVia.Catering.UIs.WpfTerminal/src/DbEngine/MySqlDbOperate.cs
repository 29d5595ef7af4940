/*
 * Wraps one MySQL connection built from application settings and provides helpers that each open
 * it, run one statement and close it again. The constructor combines the given server name with
 * the Database and User app settings and the DES-decrypted Password setting. Most helpers turn
 * failures into return values (0, -1 or null), while the DataTable methods let exceptions reach
 * the caller.
 */
using System;
using System.Data;
using System.Configuration;
using MySql.Data.MySqlClient;
using PelvaVia.Catering.Commons;

namespace DbEngine
{
    public class MySqlDbOperate
    {
        /// <summary>
        /// The single connection used by all methods; the helpers open and close it per call rather
        /// than keeping it open.
        /// </summary>
        protected MySqlConnection conn;
        private string _strConnString = string.Empty;
        private string _DataBaseName = string.Empty;
        public string DataBaseName
        {
            get { return _DataBaseName; }
        }

        private string _ServerName = string.Empty;
        public string ServerName
        {
            get { return _ServerName; }
        }
        private object lockThis = new object();
        public MySqlDbOperate(string aServerName)
        {
            _ServerName = aServerName;
            _DataBaseName = ConfigurationManager.AppSettings["Database"];

            string uid = ConfigurationManager.AppSettings["User"];
            string pwd = EncodeHelper.DesDecrypt(ConfigurationManager.AppSettings["Password"]);

            _strConnString = string.Format(@"Server={0};Database={1};Uid={2};pwd={3};", _ServerName, _DataBaseName, uid, pwd);

            conn = new MySqlConnection(_strConnString);
        }

        /// <summary>
        /// With bTran, runs the statement in a transaction with a 180-second timeout and returns
        /// the affected row count. If execution or commit fails, it rolls back and returns 0;
        /// errors while opening the connection or starting the transaction are not caught here.
        /// Without bTran, it runs through the overload below, which reports failure as -1.
        /// </summary>
        public int ExecuteNonQuery(string sql, bool bTran)
        {
            if (bTran)
            {
                int result = 0;
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.CommandTimeout = 180;
                conn.Open();
                MySqlTransaction ts = conn.BeginTransaction();
                try
                {
                    cmd.Transaction = ts;
                    result = cmd.ExecuteNonQuery();
                    ts.Commit();
                }
                catch
                {
                    ts.Rollback();
                    result = 0;
                }
                finally
                {
                    conn.Close();
                }
                return result;
            }
            return ExecuteNonQuery(sql);
        }

        public int ExecuteNonQuery(string sql)
        {
            return this.ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// Each element must be a MySqlParameter, because the loop casts to it. Returns the
        /// affected row count, or -1 when opening or execution fails.
        /// </summary>
        public int ExecuteNonQuery(string sql, IDataParameter[] parameters)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);

            if (parameters != null)
            {
                foreach (MySqlParameter para in parameters)
                {
                    cmd.Parameters.Add(para);
                }
            }
            int result;
            try
            {
                conn.Open();
                result = cmd.ExecuteNonQuery();
            }
            catch
            {
                result = -1;
            }
            finally
            {
                cmd.Parameters.Clear();
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads the first column of the first row as an int, giving 0 when the query fails,
        /// returns nothing, or yields non-integer text. Example: "42" gives 42, while a SQL NULL
        /// (DBNull, whose text is empty) or "3.5" makes Convert.ToInt32 throw and gives 0.
        /// </summary>
        public int GetCount(string sql)
        {
            object v = this.ExecuteScalar(sql);
            if (v == null)
            {
                return 0;
            }
            try
            {
                int result = System.Convert.ToInt32(v.ToString());
                return result;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the database server's clock and falls back to the local clock if the query fails.
        /// The value passes through text, so parsing depends on the current culture.
        /// </summary>
        public System.DateTime GetServerDateTime()
        {
            object v = this.ExecuteScalar("select now();");
            if (v == null)
            {
                return System.DateTime.Now;
            }
            return System.DateTime.Parse(v.ToString());
        }
        /// <summary>
        /// Returns null both on failure and when the query returns no rows, so callers cannot tell
        /// the two apart.
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            MySqlCommand cmd = new MySqlCommand(sql, this.conn);
            object result;
            try
            {
                this.conn.Open();
                result = cmd.ExecuteScalar();
            }
            catch
            {
                result = null;
            }
            finally
            {
                this.conn.Close();
            }
            return result;
        }

        public void FillDataTable(string sql, DataTable dt)
        {
            MySqlDataAdapter da = new MySqlDataAdapter();
            MySqlCommand cmd = new MySqlCommand(sql, this.conn);
            try
            {
                da.SelectCommand = cmd;
                // The adapter opens and closes the connection itself; errors go to the caller,
                // leaving dt filled as far as it got.
                da.Fill(dt);
            }
            catch
            {
                throw;
            }
        }

        public DataTable ExecuteDataTable(string sql)
        {
            DataTable dt = new DataTable();
            MySqlDataAdapter da = new MySqlDataAdapter();

            MySqlCommand cmd = new MySqlCommand(sql, this.conn);
            try
            {
                da.SelectCommand = cmd;
                da.Fill(dt);
            }
            catch (MySqlException ex1)
            {
                throw;
            }
            catch (Exception ex2)
            {
                throw;
            }
            // A failed query throws to the caller, as in FillDataTable, so an empty table means the
            // query found no rows.
            return dt;
        }

        /// <summary>
        /// Writes the pending changes in dt back to the table named by dt.TableName. The command
        /// builder attaches insert, update and delete commands to the adapter, derived from the
        /// select * query. Update and delete need the table to have a primary key. Update returns
        /// the number of rows changed.
        /// </summary>
        public int UpdateTable(DataTable dt)
        {
            MySqlConnection conn = this.conn;
            MySqlDataAdapter dataAdapter = new MySqlDataAdapter("select * from " + dt.TableName, conn);
            new MySqlCommandBuilder(dataAdapter);
            return dataAdapter.Update(dt);
        }
    }
}
