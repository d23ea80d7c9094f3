/*
 * Runs parameterised SQL against MySQL for the data classes. Every public method opens its own
 * connection, binds its arguments through CreateCommand and disposes the connection before
 * returning, so no transaction or state spans two calls. GetList maps result columns onto model
 * properties by name, and GetModel takes the first of them.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;

namespace RalbeDex._0.Dal
{
    /// <summary>
    /// 数据库访问帮助类：连接串取自 App.config 的 "RalbeDex"，所有值都以参数传入。
    /// 参数按顺序对应 SQL 中的 @p0、@p1 ……
    /// </summary>
    public static class SqlHelper
    {
        static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["RalbeDex"].ConnectionString; }
        }

        static MySqlCommand CreateCommand(MySqlConnection conn, string sql, object[] args)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                // Argument i binds to @p followed by i: for ("... @p0 ... @p1", "A", null), @p0 is
                // "A" and @p1 is SQL NULL.
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>
        /// 执行增删改，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, args).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行插入，返回新记录的自增ID
        /// </summary>
        public static int Insert(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                MySqlCommand cmd = CreateCommand(conn, sql, args);
                cmd.ExecuteNonQuery();
                // LastInsertedId comes from this command's insert on its own connection, so
                // inserts made on other connections do not change it.
                return (int)cmd.LastInsertedId;
            }
        }

        /// <summary>
        /// 返回第一行第一列，没有时为 null
        /// </summary>
        public static object ExecuteScalar(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                object o = CreateCommand(conn, sql, args).ExecuteScalar();
                // Null covers both no rows and a NULL value in the first cell.
                return o == DBNull.Value ? null : o;
            }
        }

        public static DataTable GetDataTable(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                DataTable dt = new DataTable();
                // Fill reads every row into dt while the connection is open, so the table stays
                // usable after the connection closes.
                new MySqlDataAdapter(CreateCommand(conn, sql, args)).Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// 查询并按列名填充到实体的同名属性
        /// </summary>
        public static List<T> GetList<T>(string sql, params object[] args) where T : new()
        {
            List<T> list = new List<T>();
            DataTable dt = GetDataTable(sql, args);
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (DataColumn col in dt.Columns)
                {
                    // Column names must match property names exactly, case included; unmatched
                    // columns and NULL values are skipped, leaving the property's default.
                    PropertyInfo prop = typeof(T).GetProperty(col.ColumnName);
                    if (prop == null || dr[col] == DBNull.Value) continue;
                    // Nullable properties are converted to their underlying type, so a BIGINT
                    // value for an int? property goes through Convert.ChangeType to int.
                    Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    prop.SetValue(model, Convert.ChangeType(dr[col], type));
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 查询一条，没有时为 null
        /// </summary>
        public static T GetModel<T>(string sql, params object[] args) where T : class, new()
        {
            List<T> list = GetList<T>(sql, args);
            // Further rows are ignored.
            return list.Count > 0 ? list[0] : null;
        }
    }
}
