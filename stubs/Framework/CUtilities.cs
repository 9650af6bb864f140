// Stand-in for the maker's base framework (namespace Framework), which is outside code: list
// paging and HTML rendering.
using System.Collections;
using System.Text;
using System.Web;

namespace Framework
{
	public static class CUtilities
	{
		/// <summary>The items of one page; pageIndex counts from 0.</summary>
		public static IList Page(IList list, int pageSize, int pageIndex)
		{
			ArrayList page = new ArrayList(pageSize);
			for (int i = pageSize * pageIndex; i < list.Count && i < pageSize * (pageIndex + 1); i++)
				page.Add(list[i]);
			return page;
		}

		/// <summary>Each item's ToString(), HTML-encoded, one per line.</summary>
		public static string ListToHtml(IList list)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object each in list)
				sb.Append(HttpUtility.HtmlEncode(each.ToString())).Append("<br />");
			return sb.ToString();
		}
	}
}
