using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace Torletia.Install.Wizard.Data
{
	/// <summary>
	/// Runs the installer's SQL against the database chosen on the SQL Server step.
	/// </summary>
	public class DatabaseHelper
	{
		private static string m_connectionString;

		/// <summary>
		/// Set by the SQL Server step once a connection with it has opened.
		/// </summary>
		public static string ConnectionString
		{
			get { return m_connectionString; }
			set { m_connectionString = value; }
		}

		/// <summary>
		/// The Value of the tblSettings row named key, or null when there is none.
		/// </summary>
		public static string GetSetting(string key)
		{
			using (SqlConnection connection = new SqlConnection(m_connectionString))
			{
				SqlCommand command = new SqlCommand("SELECT Value FROM tblSettings WHERE Name = @Name", connection);
				command.Parameters.AddWithValue("@Name", key);
				connection.Open();
				return command.ExecuteScalar() as string;
			}
		}

		/// <summary>
		/// Runs a script inside transaction, one command per batch; a line holding only GO ends a
		/// batch.
		/// </summary>
		public void ExecuteNonQueryBatch(StreamReader reader, SqlTransaction transaction)
		{
			StringBuilder batch = new StringBuilder();
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
				{
					ExecuteNonQuery(batch.ToString(), transaction);
					batch.Length = 0;
				}
				else
				{
					batch.AppendLine(line);
				}
			}
			ExecuteNonQuery(batch.ToString(), transaction);
		}

		private static void ExecuteNonQuery(string sql, SqlTransaction transaction)
		{
			// A script ending in GO leaves an empty last batch.
			if (sql.Trim().Length == 0)
				return;
			new SqlCommand(sql, transaction.Connection, transaction).ExecuteNonQuery();
		}
	}
}
