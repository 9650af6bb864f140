// Stand-in for the maker's base framework (namespace Framework), which is outside code: reads
// column values and maps the unset markers (int.MinValue, NaN, DateTime.MinValue, null) to and
// from database nulls.
using System;
using System.Data;
using System.Globalization;

namespace Framework
{
	public static class CAdoData
	{
		public static int GetInt(IDataReader dr, string name) { return ToInt(dr[name]); }
		public static int GetInt(DataRow dr, string name) { return ToInt(dr[name]); }
		public static double GetDbl(IDataReader dr, string name) { return ToDbl(dr[name]); }
		public static double GetDbl(DataRow dr, string name) { return ToDbl(dr[name]); }
		public static DateTime GetDate(IDataReader dr, string name) { return ToDate(dr[name]); }
		public static DateTime GetDate(DataRow dr, string name) { return ToDate(dr[name]); }
		public static string GetStr(IDataReader dr, string name) { return ToStr(dr[name]); }
		public static string GetStr(DataRow dr, string name) { return ToStr(dr[name]); }

		private static int ToInt(object value) { return value is DBNull ? int.MinValue : Convert.ToInt32(value, CultureInfo.InvariantCulture); }
		private static double ToDbl(object value) { return value is DBNull ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture); }
		private static DateTime ToDate(object value) { return value is DBNull ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture); }
		private static string ToStr(object value) { return value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture); }

		public static object NullVal(int value) { return int.MinValue == value ? (object)DBNull.Value : value; }
		public static object NullVal(double value) { return double.IsNaN(value) ? (object)DBNull.Value : value; }
		public static object NullVal(DateTime value) { return DateTime.MinValue == value ? (object)DBNull.Value : value; }
		public static object NullVal(string value) { return null == value ? (object)DBNull.Value : value; }
	}
}
