// Stand-in for the maker's base framework (namespace Framework), which is outside code: the
// query criteria, paging and name-value types that SchemaTrading passes to its queries.
using System.Collections.Generic;

namespace Framework
{
	public enum ESign
	{
		EqualTo,
		LessThan,
		LessThanEq,
		GreaterThanEq,
	}

	/// <summary>One condition: column, sign, value.</summary>
	public class CCriteria
	{
		public string ColumnName { get; private set; }
		public ESign Sign { get; private set; }
		public object ColumnValue { get; private set; }

		public CCriteria(string columnName, ESign sign, object columnValue)
		{
			ColumnName = columnName;
			Sign = sign;
			ColumnValue = columnValue;
		}
	}

	/// <summary>Conditions that must all hold; an empty list selects every row.</summary>
	public class CCriteriaList : List<CCriteria>
	{
		public CCriteriaList() { }
		public CCriteriaList(string columnName, object columnValue) { Add(columnName, ESign.EqualTo, columnValue); }
		public void Add(string columnName, ESign sign, object columnValue) { Add(new CCriteria(columnName, sign, columnValue)); }
	}

	/// <summary>Page size and 1-based page number in; after the query, the row count and page count out.</summary>
	public class CPagingInfo
	{
		public int PageSize { get; set; }
		public int PageNumber { get; set; }
		public int RowCount { get; set; }
		public int PageCount { get; set; }
	}

	/// <summary>Ordered name/value pairs.</summary>
	public class CNameValueList : List<KeyValuePair<string, object>>
	{
		public void Add(string name, object value) { Add(new KeyValuePair<string, object>(name, value)); }
	}
}
