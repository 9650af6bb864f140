// Stand-in for the maker's base framework (namespace Framework), which is outside code: an
// in-process cache.
using System.Collections.Generic;

namespace Framework
{
	public static class CCache
	{
		private static readonly Dictionary<string, object> _items = new Dictionary<string, object>();

		public static object Get(string key)
		{
			lock (_items)
			{
				object value;
				_items.TryGetValue(key, out value);
				return value;
			}
		}

		/// <summary>A null value clears the key.</summary>
		public static void Set(string key, object value)
		{
			lock (_items)
			{
				if (null == value) _items.Remove(key);
				else _items[key] = value;
			}
		}
	}
}
