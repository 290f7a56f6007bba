/*
 * Reads a named connection string from the application configuration when constructed, then fills
 * a new DataTable from each SQL text through a SqlDataAdapter.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DataBase
{
    public class SqlServer
    {
        private string connectionString;

        public SqlServer(string name)
        {
            // A name missing from the configuration gives a null entry, so construction throws
            // NullReferenceException here.
            connectionString = ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }

        public DataTable DataTable(string sql)
        {
            DataTable table = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, connectionString))
            {
                adapter.Fill(table);
            }
            return table;
        }
    }
}
