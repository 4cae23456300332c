// Stand-in for the client of the report service, which runs SQL on the ERP's Oracle database;
// neither can be had here. This one runs the SQL as given, with its :NAME parameters, on a SQLite
// file, and creates the tables of schema.sql (beside the program) when the file is new.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private string file;

        public IntexReptServBLClient(string file)
        {
            this.file = file;
        }

        public DataSet Query(string sql, Dictionary<string, object> parameters)
        {
            bool created = !File.Exists(file);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                if (created)
                {
                    command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                    command.ExecuteNonQuery();
                }
                command.CommandText = sql;
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
                DataSet result = new DataSet();
                new SqliteDataAdapter(command).Fill(result);
                return result;
            }
        }
    }
}
