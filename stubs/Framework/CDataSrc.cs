// Stand-in for the maker's base framework (namespace Framework), which is outside code: a small
// working replacement written from what SchemaTrading calls. A data source is a PostgreSQL
// database reached through Npgsql.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using Npgsql;

namespace Framework
{
	public class CDataSrc
	{
		private static CDataSrc _default;
		private readonly string _connectionString;

		public CDataSrc(string connectionString)
		{
			_connectionString = connectionString;
		}

		/// <summary>From the calling program's config file: appSettings key ConnectionString.</summary>
		public static CDataSrc Default
		{
			get
			{
				if (null == _default)
					_default = new CDataSrc(ConfigurationManager.AppSettings["ConnectionString"]);
				return _default;
			}
		}

		/// <summary>The source that connects to its database directly.</summary>
		public CDataSrc Local { get { return this; } }

		/// <summary>A new open connection; the caller disposes it.</summary>
		public IDbConnection Connection()
		{
			NpgsqlConnection conn = new NpgsqlConnection(_connectionString);
			conn.Open();
			return conn;
		}

		/// <summary>Runs one command, its values as parameters @p0, @p1...; a null transaction means a connection of its own.</summary>
		internal T Execute<T>(IDbTransaction txOrNull, string sql, IList<object> values, Func<IDbCommand, T> run)
		{
			IDbConnection conn = null == txOrNull ? Connection() : txOrNull.Connection;
			try
			{
				using (IDbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = sql;
					cmd.Transaction = txOrNull;
					for (int i = 0; i < values.Count; i++)
					{
						IDbDataParameter p = cmd.CreateParameter();
						p.ParameterName = "p" + i;
						p.Value = values[i] ?? DBNull.Value;
						cmd.Parameters.Add(p);
					}
					return run(cmd);
				}
			}
			finally
			{
				if (null == txOrNull) conn.Dispose();
			}
		}

		#region Bulk actions
		public void BulkSave(IList items) { BulkSave(items, IsolationLevel.ReadCommitted); }
		public void BulkSave(IList items, IsolationLevel txIsolationLevel) { InTransaction(items, txIsolationLevel, (item, tx) => item.Save(tx)); }
		public void BulkDelete(IList items) { BulkDelete(items, IsolationLevel.ReadCommitted); }
		public void BulkDelete(IList items, IsolationLevel txIsolationLevel) { InTransaction(items, txIsolationLevel, (item, tx) => item.Delete(tx)); }

		/// <summary>One transaction around the action on every item, rolled back when one fails.</summary>
		private void InTransaction(IList items, IsolationLevel txIsolationLevel, Action<CBaseDynamic, IDbTransaction> action)
		{
			using (IDbConnection conn = Connection())
			{
				IDbTransaction tx = conn.BeginTransaction(txIsolationLevel);
				try
				{
					foreach (CBaseDynamic item in items) action(item, tx);
					tx.Commit();
				}
				catch
				{
					tx.Rollback();
					throw;
				}
			}
		}
		#endregion

		#region Export to CSV
		/// <summary>Clears the response and makes it a CSV download with that file name.</summary>
		public static void ExportToCsv(HttpResponse response, string fileName)
		{
			response.Clear();
			response.ContentType = "text/csv";
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
		}

		/// <summary>Writes one CSV line; a value holding a comma, quote or line break is quoted.</summary>
		public static void ExportToCsv(object[] values, StreamWriter sw)
		{
			string[] cells = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				string cell = null == values[i] ? string.Empty : values[i].ToString();
				if (cell.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
					cell = "\"" + cell.Replace("\"", "\"\"") + "\"";
				cells[i] = cell;
			}
			sw.WriteLine(string.Join(",", cells));
		}
		#endregion
	}

	/// <summary>
	/// Stand-in for a remote data source: here it works on the same kind of local database.
	/// </summary>
	public class CDataSrcRemote : CDataSrc
	{
		public CDataSrcRemote(string connectionString) : base(connectionString) { }
	}
}
