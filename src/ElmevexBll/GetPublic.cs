/*
 * Reads single values and whole result sets from the SQLite database named by the "shop"
 * connection string. Each public call opens its own connection through Open and disposes it before
 * returning, so no connection is shared between calls. GetMember and GetNumber both go through
 * GetValue, which builds its SQL by joining the field, table and condition text and returns the
 * first column of the first row. GetVipPrice passes the product id as a parameter instead.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;
namespace ElmevexBll
{
    /// <summary>
    /// GetPublic 公共数据读取(SQLite，连接串为 Web.config 的 shop)
    /// </summary>
    public class GetPublic
    {
        /// <summary>
        /// 读取表中符合条件的第一行的字段
        /// </summary>
        /// <param name="StrWhere">条件</param>
        /// <param name="StrField">字段</param>
        /// <param name="StrTable">表名</param>
        /// <returns>字段的值，没有时为空串</returns>
        public string GetMember(string StrWhere, string StrField, string StrTable)
        {
            // Convert.ToString turns both a missing row (null) and a NULL field (DBNull) into an
            // empty string, so the caller cannot tell them apart.
            return Convert.ToString(GetValue(StrWhere, StrField, StrTable));
        }

        /// <summary>
        /// 读取表中符合条件的第一行的数字字段
        /// </summary>
        /// <returns>字段的值，为空或没有时为 0</returns>
        public int GetNumber(string StrWhere, string StrField, string StrTable)
        {
            object Value = GetValue(StrWhere, StrField, StrTable);
            // Both cases return 0 here, because Convert.ToInt32 would throw on DBNull.
            if (Value == null || Value == DBNull.Value)
                return 0;
            return Convert.ToInt32(Value);
        }

        /// <summary>
        /// 执行查询，返回全部结果
        /// </summary>
        /// <param name="StrSql">查询语句</param>
        /// <returns></returns>
        public DataSet GetList(string StrSql)
        {
            using (SqliteConnection conn = Open())
            {
                DataSet ds = new DataSet();
                // The connection is already open, so Fill leaves it open and the using block
                // closes it afterwards. The filled DataSet stays usable after that.
                new SqliteDataAdapter(StrSql, conn).Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// 商品的会员价
        /// </summary>
        /// <param name="id">商品编号</param>
        /// <returns>会员价，没有该商品时为 0</returns>
        public float GetVipPrice(int id)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = new SqliteCommand("Select vipprice from product where id = @id", conn))
            {
                cmd.Parameters.AddWithValue("@id", id);
                object Value = cmd.ExecuteScalar();
                // A product id with no row gives null, and a NULL vipprice gives DBNull; both
                // become 0.
                if (Value == null || Value == DBNull.Value)
                    return 0;
                return Convert.ToSingle(Value);
            }
        }

        private object GetValue(string StrWhere, string StrField, string StrTable)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = new SqliteCommand("Select " + StrField + " from " + StrTable + " where " + StrWhere, conn))
            {
                // ExecuteScalar yields the first column of the first matching row, or null when no
                // row matches.
                return cmd.ExecuteScalar();
            }
        }

        private static SqliteConnection Open()
        {
            // The caller owns the returned open connection and must dispose it. A missing "shop"
            // entry makes the indexer return null, and this line then throws.
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["shop"].ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
