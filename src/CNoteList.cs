/*
 * Holds trade notes as a list and renders them as HTML through the shared utility. It reports
 * whether any note records a stopped long or short position; an empty list reports false for both.
 */
using System.Collections.Generic;

namespace SchemaTrading
{
	public class CNoteList : List<CNote>
	{
		public CNoteList()
			: base()
		{
		}

		public override string ToString()
		{
			return Framework.CUtilities.ListToHtml(this);
		}

		public bool LongWasStopped
		{
			get
			{
				foreach (CNote noteSold in this)
					if (noteSold.LongWasStopped) return true;
				return false;
			}
		}

		public bool ShortWasStopped
		{
			get
			{
				foreach (CNote noteSold in this)
					if (noteSold.ShortWasStopped) return true;
				return false;
			}
		}
	}
}
