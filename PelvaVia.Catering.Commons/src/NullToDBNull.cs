/*
 * Replaces each null parameter Value with DBNull.Value in place so it is sent as SQL NULL; a null
 * array throws.
 */
using System;
using System.Data.SqlClient;

namespace PelvaVia.Catering.Commons
{
    public static class NullToDBNull
    {
        public static void Conver(SqlParameter[] param)
        {
            foreach (var item in param)
            {
                if (item.Value == null)
                {
                    item.Value = DBNull.Value;
                }
            }
        }
    }
}
