/*
 * Wraps one MySQL connection, built from a server name plus the Database, User and Password app
 * settings, and runs SQL text through it. Every operation uses the shared conn field: the scalar
 * and non-query methods open it just before executing and close it in finally, while the
 * adapter-based methods let MySqlDataAdapter open and close it. Scalar and non-query failures come
 * back as sentinel values (null, 0 or -1), whereas table-filling failures are rethrown to the
 * caller.
 */
using MySql.Data.MySqlClient;
using System;
using System.Linq;
using System.Data;
using PelvaVia.Catering.Commons;

namespace DbEngine
{
    public class MySqlDbOperate
    {
        /// <summary>
        /// Built once in the constructor and never changed afterwards, so every command on this
        /// instance targets the same server and database.
        /// </summary>
        private string _strConnString = string.Empty;
        private string _DataBaseName = string.Empty;
        private string _ServerName = string.Empty;//服务器名称
        /// <summary>
        /// Shared by every method; it is closed between calls.
        /// </summary>
        protected MySqlConnection conn;

        public string DataBaseName
        {
            get { return _DataBaseName; }
        }

        public string ServerName
        {
            get { return _ServerName; }
        }

        private object lockThis = new object();

        /// <summary>
        /// 通过服务器名称打开一个数据库连接
        /// </summary>
        /// <param name="aServerName">服务器名称</param>
        public MySqlDbOperate(string aServerName)
        {
            _ServerName = aServerName;

            // Missing app settings come back as null, and string.Format in the connection string
            // turns a null into an empty value.
            _DataBaseName = System.Configuration.ConfigurationManager.AppSettings["Database"];
            string user = System.Configuration.ConfigurationManager.AppSettings["User"];
            // The stored Password setting is passed through EncodeHelper.DesDecrypt, and the
            // result is used as the password.
            string pwd = EncodeHelper.DesDecrypt(System.Configuration.ConfigurationManager.AppSettings["Password"]);


            // With server "db1" and database "shop", this yields
            // "Server=db1;Database=shop;Uid=...;pwd=...;".
            _strConnString = string.Format("Server={0};Database={1};Uid={2};pwd={3};", _ServerName, _DataBaseName, user, pwd);
            conn = new MySqlConnection(_strConnString);

        }

        /// <summary>
        /// 执行SQL语句，支持事务方式
        /// </summary>
        /// <param name="sql">执行的语句</param>
        /// <param name="bTran">true支持事务 false不支持事务</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, bool bTran)
        {
            // With bTran false, the call goes to the parameterless overload, which returns -1 on
            // failure instead of 0.
            if (bTran)
            {
                int result = 0;

                MySqlCommand myCommand = new MySqlCommand(sql, conn);
                myCommand.CommandTimeout = 180;
                // Open and BeginTransaction sit outside the try, so a failure there throws to the
                // caller instead of returning 0.
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();
                try
                {
                    myCommand.Transaction = tran;
                    result = myCommand.ExecuteNonQuery();
                    tran.Commit();
                }
                catch
                {
                    // On any execution error the statement's changes are undone, and the caller
                    // sees 0, the same as a statement that affected no rows.
                    tran.Rollback();
                    result = 0;
                }
                finally
                {
                    conn.Close();
                }
                return result;
            }
            else
            {
                return ExecuteNonQuery(sql);
            }

        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数，默认不启用事务
        /// </summary>
        /// <param name="sql">执行的语句</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql)
        {
            // The cast selects the IDataParameter[] overload rather than the bool one.
            return ExecuteNonQuery(sql, (IDataParameter[])null);
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数，默认不启用事务
        /// </summary>
        /// <param name="sql">执行的语句</param>
        /// <param name="parameters">sql语句中的参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, IDataParameter[] parameters)
        {
            MySqlCommand mysql = new MySqlCommand(sql, conn);
            if (parameters != null)
            {
                foreach (IDataParameter temp in parameters)
                {
                    // Each parameter object is attached to this command, and the finally block
                    // detaches it again.
                    mysql.Parameters.Add(temp);
                }
            }
            try
            {
                conn.Open();
                return mysql.ExecuteNonQuery();
            }
            catch
            {
                // Any error, including a failure to open, is reported as -1 rather than thrown.
                return -1;
            }
            finally
            {
                // Clearing detaches the caller's parameter objects, so the same array can be added
                // to a later command.
                mysql.Parameters.Clear();
                conn.Close();
            }
        }

        /// <summary>
        /// 得到查询语句的行数
        /// </summary>
        /// <param name="sql">要执行的sql查询语句</param>
        /// <returns>返回查询的结果</returns>
        public int GetCount(string sql)
        {
            // ExecuteScalar returns null both for an error and for an empty result, so both cases
            // give 0 here.
            object count = ExecuteScalar(sql);
            if (count == null)
                return 0;
            try
            {
                // A value of 42 becomes "42" and then 42. A DBNull becomes "", which makes the
                // conversion fail and return 0. A count above int.MaxValue overflows and also
                // returns 0.
                return Convert.ToInt32(count.ToString());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 查询服务器当前时间
        /// </summary>
        /// <returns>服务器当前时间</returns>
        public DateTime GetServerDateTime()
        {
            // The time comes from the database server, not this machine, except when the query
            // fails.
            object serverNow = ExecuteScalar("select now();");

            if (serverNow == null)
                return DateTime.Now;
            else
            {
                // The text is parsed with the current culture's date format.
                return DateTime.Parse(serverNow.ToString());
            }
        }

        /// <summary>
        /// 执行一条sql语句，返回执行结果里的第一行，第一列
        /// </summary>
        /// <param name="sql">要执行的SQL语句</param>
        /// <returns>返回执行结果</returns>
        public object ExecuteScalar(string sql)
        {
            MySqlCommand mysql = new MySqlCommand(sql, conn);
            try
            {
                conn.Open();
                return mysql.ExecuteScalar();
            }
            catch
            {
                // Errors are swallowed, so callers cannot tell a failed query from one returning
                // no rows.
                return null;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行一条sql语句，返回执行结果里的第一行，第一列
        /// </summary>
        /// <param name="sql">要执行的SQL语句</param>
        /// <returns>返回执行结果</returns>
        public object ExecuteScalar(string sql, out string errormsg)
        {
            MySqlCommand mysql = new MySqlCommand(sql, conn);
            try
            {
                conn.Open();
                // The message is set before executing, so an exception from Open skips this line;
                // errormsg is still assigned in the catch blocks.
                errormsg = "";
                return mysql.ExecuteScalar();
            }
            catch (MySqlException e)
            {
                errormsg = e.Message;
                return null;
            }
            catch (Exception error)
            {
                errormsg = error.Message;
                return null;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行一条查询语句，把结果填充到传入的DataTable当中
        /// </summary>
        /// <param name="sql">要执行的查询语句</param>
        /// <param name="dt">要填充的DataTable</param>
        public void FillDataTable(string sql, DataTable dt)
        {
            MySqlDataAdapter mda = new MySqlDataAdapter();
            MySqlCommand mysql = new MySqlCommand(sql, conn);

            try
            {
                mda.SelectCommand = mysql;
                // Fill opens and closes the connection itself. On error the exception goes to the
                // caller, and dt keeps whatever rows were added before the failure, possibly none.
                mda.Fill(dt);
            }
            catch
            { throw; }
            finally
            {
            }
        }

        /// <summary>
        /// 执行一条sql语句，返回一个DataTable
        /// </summary>
        /// <param name="sql">要执行的SQL语句</param>
        /// <returns>返回一个DataTable</returns>
        public DataTable ExecuteDataTable(string sql)
        {
            DataTable dt = new DataTable();
            MySqlDataAdapter mda = new MySqlDataAdapter();
            MySqlCommand mysql = new MySqlCommand(sql, conn);

            try
            {
                mda.SelectCommand = mysql;
                mda.Fill(dt);
            }
            catch (MySqlException error)
            {
                throw;
            }
            catch (Exception error)
            {
                throw;
            }
            finally
            {
            }

            // A failed query throws to the caller, as in FillDataTable, so an empty table means the
            // query found no rows.
            return dt;
        }


        /// <summary>
        /// 将DataTable更新到对应的数据库当中去（暂时只支持修改后的更新）
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int UpdateTable(DataTable dt)
        {
            // The adapter selects every column of the table named by dt.TableName, and the builder
            // derives its insert, update and delete commands from that query. This means
            // dt.TableName must name the database table, and update and delete need a primary key.
            MySqlDataAdapter adapter = new MySqlDataAdapter("select * from " + dt.TableName, conn);
            MySqlCommandBuilder builder = new MySqlCommandBuilder(adapter);
            // Update returns the number of rows the commands affected.
            return adapter.Update(dt);
        }
    }
}
