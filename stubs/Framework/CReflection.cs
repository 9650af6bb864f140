// Stand-in for the maker's base framework (namespace Framework), which is outside code: reads,
// sets and sorts on a property named at run time.
using System.Collections;
using System.Reflection;

namespace Framework
{
	public static class CReflection
	{
		/// <summary>True when every item holds the same value in that property.</summary>
		public static bool HaveSameValue(IList list, string propertyName)
		{
			for (int i = 1; i < list.Count; i++)
				if (!Equals(Value(list[0], propertyName), Value(list[i], propertyName))) return false;
			return true;
		}

		public static void SetSameValue(IList list, string propertyName, object value)
		{
			foreach (object each in list)
				each.GetType().GetProperty(propertyName).SetValue(each, value, null);
		}

		private static object Value(object item, string propertyName)
		{
			return item.GetType().GetProperty(propertyName).GetValue(item, null);
		}

		/// <summary>Compares two items of the list on the values of one property.</summary>
		public class GenericSortBy : IComparer
		{
			private readonly PropertyInfo _property;
			private readonly bool _descending;

			public GenericSortBy(string propertyName, bool descending, IList list)
			{
				_property = list[0].GetType().GetProperty(propertyName);
				_descending = descending;
			}

			public int Compare(object x, object y)
			{
				int result = Comparer.Default.Compare(_property.GetValue(x, null), _property.GetValue(y, null));
				return _descending ? -result : result;
			}
		}
	}
}
