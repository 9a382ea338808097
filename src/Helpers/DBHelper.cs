using Npgsql;
using System.Data;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// Runs a database function with its parameters, in their order, and fills a DataSet with its rows.
    /// </summary>
    public class DBHelper
    {
        private readonly string connectionString;

        public DBHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataSet ExecuteDataSetSP(string name, NpgsqlParameter[] parameters)
        {
            using var connection = new NpgsqlConnection(connectionString);
            var names = string.Join(",", parameters.Select(p => "@" + p.ParameterName.TrimStart('@')));
            using var command = new NpgsqlCommand("SELECT * FROM " + name + "(" + names + ")", connection);
            command.Parameters.AddRange(parameters);
            var ds = new DataSet();
            new NpgsqlDataAdapter(command).Fill(ds);
            return ds;
        }
    }
}
