// Stand-in for the maker's base framework (namespace Framework), which is outside code: a small
// working replacement written from what SchemaTrading calls. Every value reaches the database as a
// parameter; identifiers are quoted so the PostgreSQL names keep their case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;

namespace Framework
{
	/// <summary>
	/// An entity whose SQL is built from TableName, PrimaryKeyName, OrderByColumns and ColumnNameValues().
	/// </summary>
	public abstract class CBaseDynamic : CBase
	{
		#region Construction
		protected CBaseDynamic() { }
		protected CBaseDynamic(CDataSrc dataSrc) : base(dataSrc) { }
		protected CBaseDynamic(int id) : base(id) { }
		protected CBaseDynamic(CDataSrc dataSrc, int id) : base(dataSrc, id) { }
		protected CBaseDynamic(CDataSrc dataSrc, int id, IDbTransaction txOrNull) : base(dataSrc, id, txOrNull) { }
		protected CBaseDynamic(CDataSrc dataSrc, IDataReader dr) : base(dataSrc, dr) { }
		protected CBaseDynamic(CDataSrc dataSrc, DataRow dr) : base(dataSrc, dr) { }
		#endregion

		#region Save and delete
		/// <summary>
		/// Inserts when the primary key is unset (int.MinValue) and reads the generated key back,
		/// else updates by key. A null transaction means a connection of its own.
		/// </summary>
		public void Save(IDbTransaction txOrNull)
		{
			bool insert = int.MinValue.Equals(PrimaryKeyValue);
			List<string> columns = new List<string>();
			List<object> values = new List<object>();
			foreach (KeyValuePair<string, object> each in ColumnNameValues())
			{
				if (each.Key == PrimaryKeyName && !(insert && InsertPrimaryKey)) continue;
				columns.Add(Quote(each.Key));
				values.Add(each.Value);
			}
			string sql;
			if (insert)
				sql = "INSERT INTO " + Quote(TableName) + " (" + string.Join(", ", columns) + ") VALUES (" + Params(values.Count) + ") RETURNING " + Quote(PrimaryKeyName);
			else
			{
				for (int i = 0; i < columns.Count; i++) columns[i] += " = @p" + i;
				values.Add(PrimaryKeyValue);
				sql = "UPDATE " + Quote(TableName) + " SET " + string.Join(", ", columns) + " WHERE " + Quote(PrimaryKeyName) + " = @p" + columns.Count;
			}
			object key = m_dataSrc.Execute(txOrNull, sql, values, cmd => cmd.ExecuteScalar());
			if (insert) PrimaryKeyValue = Convert.ToInt32(key);
			// inside a transaction the change may still roll back
			if (null != txOrNull) CacheClear();
			else if (insert) CacheInsert();
			else CacheUpdate();
		}

		public virtual void Delete(IDbTransaction txOrNull)
		{
			m_dataSrc.Execute(txOrNull, "DELETE FROM " + Quote(TableName) + " WHERE " + Quote(PrimaryKeyName) + " = @p0", new object[] { PrimaryKeyValue }, cmd => cmd.ExecuteNonQuery());
			if (null != txOrNull) CacheClear();
			else CacheDelete();
		}

		/// <summary>Deletes the item through its data source's BulkDelete, so its Delete(tx) runs in one transaction.</summary>
		protected void BulkDelete(CBase item)
		{
			item.DataSrc.BulkDelete(new CBase[] { item });
		}

		protected override bool Load(int id, IDbTransaction txOrNull)
		{
			string sql = "SELECT * FROM " + Quote(TableName) + " WHERE " + Quote(PrimaryKeyName) + " = @p0";
			return m_dataSrc.Execute(txOrNull, sql, new object[] { id }, cmd => {
				using (IDataReader dr = cmd.ExecuteReader())
				{
					if (!dr.Read()) return false;
					ReadColumns(dr);
					return true;
				}
			});
		}
		#endregion

		#region Queries
		protected IList SelectAll() { return SelectAll(OrderByColumns, null); }
		protected IList SelectAll(string orderBy) { return SelectAll(orderBy, null); }
		protected IList SelectWhere(string colName, ESign sign, object colValue) { return SelectWhere(colName, sign, colValue, null); }
		protected IList SelectWhere(CCriteria where) { return SelectWhere(where, null); }
		protected IList SelectWhere(CCriteriaList where) { return SelectWhere(where, null, OrderByColumns, null); }
		protected IList SelectWhere(CCriteriaList where, string tableOrJoin, string orderBy) { return SelectWhere(where, tableOrJoin, orderBy, null); }
		/// <summary>The given where-clause is used as it is.</summary>
		protected IList SelectWhere(string unsafeWhereClause) { return Query("SELECT * FROM " + Quote(TableName) + " WHERE " + unsafeWhereClause + OrderBy(OrderByColumns), null, new object[0]); }
		protected IList SelectById(int id) { return SelectById(id, null); }
		protected IList SelectByIds(List<int> ids) { return SelectByIds(ids, null); }
		protected int SelectCount(CCriteriaList where)
		{
			List<object> values = new List<object>();
			return Convert.ToInt32(m_dataSrc.Execute(null, "SELECT COUNT(*) FROM " + Quote(TableName) + Where(where, values), values, cmd => cmd.ExecuteScalar()));
		}

		protected IList SelectAll(CPagingInfo pi) { return SelectWhere(pi, new CCriteriaList()); }
		protected IList SelectWhere(CPagingInfo pi, string name, ESign sign, object value) { return SelectWhere(pi, new CCriteria(name, sign, value)); }
		protected IList SelectWhere(CPagingInfo pi, CCriteria criteria) { return SelectWhere(pi, new CCriteriaList { criteria }); }
		protected IList SelectWhere(CPagingInfo pi, CCriteriaList criteria) { return SelectWhere(pi, criteria, null); }
		/// <summary>Reads the page that pi asks for, and sets its RowCount and PageCount.</summary>
		protected IList SelectWhere(CPagingInfo pi, CCriteriaList criteria, string viewOrJoin)
		{
			List<object> values = new List<object>();
			string from = " FROM " + (viewOrJoin ?? Quote(TableName)) + Where(criteria, values);
			pi.RowCount = Convert.ToInt32(m_dataSrc.Execute(null, "SELECT COUNT(*)" + from, values, cmd => cmd.ExecuteScalar()));
			pi.PageCount = (pi.RowCount + pi.PageSize - 1) / pi.PageSize;
			values.Add(pi.PageSize);
			values.Add((pi.PageNumber - 1) * pi.PageSize);
			return Query("SELECT *" + from + OrderBy(OrderByColumns) + " LIMIT @p" + (values.Count - 2) + " OFFSET @p" + (values.Count - 1), null, values);
		}

		protected IList SelectAll(IDbTransaction tx) { return SelectAll(OrderByColumns, tx); }
		protected IList SelectAll(string orderBy, IDbTransaction tx) { return SelectWhere(new CCriteriaList(), null, orderBy, tx); }
		protected IList SelectWhere(string columnName, object columnValue, IDbTransaction tx) { return SelectWhere(new CCriteriaList(columnName, columnValue), tx); }
		protected IList SelectWhere(string columnName, ESign sign, object columnValue, IDbTransaction tx) { return SelectWhere(new CCriteria(columnName, sign, columnValue), tx); }
		protected IList SelectWhere(CCriteria criteria, IDbTransaction tx) { return SelectWhere(new CCriteriaList { criteria }, tx); }
		protected IList SelectWhere(CCriteriaList criteria, IDbTransaction tx) { return SelectWhere(criteria, null, OrderByColumns, tx); }
		protected IList SelectWhere(CCriteriaList criteria, string tableOrJoin, IDbTransaction tx) { return SelectWhere(criteria, tableOrJoin, OrderByColumns, tx); }
		protected IList SelectById(int id, IDbTransaction tx) { return SelectWhere(new CCriteriaList(PrimaryKeyName, id), tx); }
		protected IList SelectByIds(List<int> ids, IDbTransaction tx) { return Query("SELECT * FROM " + Quote(TableName) + " WHERE " + Quote(PrimaryKeyName) + " = ANY(@p0)" + OrderBy(OrderByColumns), tx, new object[] { ids.ToArray() }); }

		protected IList SelectWhere(CCriteriaList criteria, string tableOrJoin, string orderBy, IDbTransaction tx)
		{
			List<object> values = new List<object>();
			return Query("SELECT * FROM " + (tableOrJoin ?? Quote(TableName)) + Where(criteria, values) + OrderBy(orderBy), tx, values);
		}

		private IList Query(string sql, IDbTransaction tx, IList<object> values)
		{
			return m_dataSrc.Execute(tx, sql, values, cmd => {
				using (IDataReader dr = cmd.ExecuteReader()) return MakeList(dr);
			});
		}
		#endregion

		#region Lists from database functions and data sets
		/// <summary>Calls the database function of that name and lists the rows it returns.</summary>
		protected IList MakeList(string storedProcName, IDbTransaction txOrNull) { return MakeList(storedProcName, new object[0], txOrNull); }
		protected IList MakeList(string storedProcName, object[] parameters, IDbTransaction txOrNull) { return Query("SELECT * FROM " + Quote(storedProcName) + "(" + Params(parameters.Length) + ")", txOrNull, parameters); }
		protected IList MakeList(string storedProcName, CNameValueList parameters, IDbTransaction txOrNull)
		{
			List<string> args = new List<string>();
			List<object> values = new List<object>();
			foreach (KeyValuePair<string, object> each in parameters)
			{
				args.Add(Quote(each.Key) + " => @p" + values.Count);
				values.Add(each.Value);
			}
			return Query("SELECT * FROM " + Quote(storedProcName) + "(" + string.Join(", ", args) + ")", txOrNull, values);
		}
		protected IList MakeList(string storedProcName, List<object> parameters, IDbTransaction txOrNull) { return MakeList(storedProcName, parameters.ToArray(), txOrNull); }
		protected IList MakeList(string storedProcName, int param1, IDbTransaction txOrNull) { return MakeList(storedProcName, new object[] { param1 }, txOrNull); }
		protected IList MakeList(string storedProcName, string param1, IDbTransaction txOrNull) { return MakeList(storedProcName, new object[] { param1 }, txOrNull); }

		protected IList MakeList(DataSet ds) { return MakeList(ds.Tables[0]); }
		protected IList MakeList(DataTable dt) { return MakeList(dt.Rows); }
		protected IList MakeList(DataRowCollection rows)
		{
			IList list = MakeList(rows.Count);
			foreach (DataRow row in rows) list.Add(MakeFrom(row));
			return list;
		}
		protected IList MakeList(IDataReader dr)
		{
			IList list = MakeList();
			while (dr.Read()) list.Add(MakeFrom(dr));
			return list;
		}
		protected IList MakeList(object drOrDs)
		{
			if (drOrDs is IDataReader) return MakeList((IDataReader)drOrDs);
			if (drOrDs is DataSet) return MakeList((DataSet)drOrDs);
			if (drOrDs is DataTable) return MakeList((DataTable)drOrDs);
			if (drOrDs is DataRowCollection) return MakeList((DataRowCollection)drOrDs);
			if (drOrDs is byte[]) return MakeList((byte[])drOrDs);
			throw new ArgumentException("Cannot make a list from " + drOrDs);
		}
		/// <summary>A gzip-compressed DataSet in XML.</summary>
		protected IList MakeList(byte[] gzip)
		{
			DataSet ds = new DataSet();
			using (GZipStream zip = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
				ds.ReadXml(zip);
			return MakeList(ds);
		}
		#endregion

		#region SQL text
		private static string Quote(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }

		private static string Params(int count)
		{
			string[] names = new string[count];
			for (int i = 0; i < count; i++) names[i] = "@p" + i;
			return string.Join(", ", names);
		}

		private static string Where(CCriteriaList criteria, List<object> values)
		{
			if (0 == criteria.Count) return string.Empty;
			List<string> terms = new List<string>();
			foreach (CCriteria each in criteria)
			{
				terms.Add(Quote(each.ColumnName) + Operator(each.Sign) + "@p" + values.Count);
				values.Add(each.ColumnValue);
			}
			return " WHERE " + string.Join(" AND ", terms);
		}

		private static string Operator(ESign sign)
		{
			switch (sign)
			{
				case ESign.LessThan: return " < ";
				case ESign.LessThanEq: return " <= ";
				case ESign.GreaterThanEq: return " >= ";
				default: return " = ";
			}
		}

		/// <summary>Comma-separated column names, each optionally followed by ASC or DESC.</summary>
		private static string OrderBy(string columns)
		{
			if (string.IsNullOrEmpty(columns)) return string.Empty;
			List<string> terms = new List<string>();
			foreach (string each in columns.Split(','))
			{
				string[] words = each.Trim().Split(new char[] { ' ' }, 2);
				terms.Add(Quote(words[0]) + (words.Length > 1 ? " " + words[1] : string.Empty));
			}
			return " ORDER BY " + string.Join(", ", terms);
		}
		#endregion
	}
}
