/*
 * Holds a list of CData records with lookup indexes by id, date and series id, which are built on
 * first use, plus CSV export, cloning to another data source and bulk save and delete. DoCalcs
 * walks the list in order, links each record to its neighbours and builds each CSimulation from
 * the previous record's, so list order sets the simulation path. Aggregate statistics (exposure,
 * closing-price moments, win and loss counts, simulated high and low) are cached in fields that
 * use NaN or int.MinValue as a not-yet-computed marker. Add and Remove never reset these caches.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;

using Framework;

namespace SchemaTrading
 {
	[Serializable]
	public class CDataList : List<CData>
	{
		[NonSerialized]
		private Dictionary<int, CDataList> _indexBySeriesId;
		[NonSerialized]
		private Dictionary<DateTime, CData> _indexByDate;
#region Search
		/// <summary>
		/// Returns this same instance, not a copy, when the filter is null or blank; otherwise
		/// returns a new list of items whose DataId text equals the trimmed, lowercased input, so "
		/// 42 " matches DataId 42.
		/// </summary>
		public CDataList Search(string nameOrId)
		{
			nameOrId = (nameOrId ?? string.Empty).Trim().ToLower();
			CDataList ret = this;
			if (!string.IsNullOrEmpty(nameOrId)) {
				var search = new CDataList();
				foreach (var obj in ret) {
					if (Match(nameOrId, obj))
						search.Add(obj);
				}
				return search;
			}
			return ret;
		}
		
		/// <summary>
		/// An empty name matches everything; otherwise the id must match exactly, so "4" does not
		/// match 42.
		/// </summary>
		private bool Match(string name, CData obj)
		{
			if (!string.IsNullOrEmpty(name))
				return obj.DataId.ToString() == name;
			return true;
		}
#endregion
#region Clone
		/// <summary>
		/// Remote targets get no transaction. For a local target, one transaction wraps every
		/// item's clone, so any failure rolls back all of them and the exception is rethrown. Once
		/// obtained, the connection is disposed on every path.
		/// </summary>
		public CDataList Clone(CDataSrc target)
		{
			if (target is CDataSrcRemote)
				return Clone(target, null);
			
			var conn = target.Local.Connection();
			try {
				var tx = conn.BeginTransaction();
				try {
					var ret = Clone(target, tx);
					tx.Commit();
					return ret;
				} catch {
					tx.Rollback();
					throw;
				}
			} finally {
				if (null != conn) conn.Dispose();
			}
		}

		/// <summary>
		/// Clones items one at a time in list order with the given transaction, which may be null.
		/// </summary>
		public CDataList Clone(CDataSrc target, IDbTransaction txOrNull)
		{
			var ret = new CDataList(this.Count);
			foreach (var obj in this) {
				ret.Add(obj.Clone(target, txOrNull));
			}
			return ret;
		}
#endregion
#region Export to CSV
		/// <summary>
		/// Calls CDataSrc.ExportToCsv(response, fileName) before any row is written. The writer is
		/// flushed before the response is ended, so buffered rows reach the client.
		/// </summary>
		public void ExportToCsv(HttpResponse response, string fileName, List<EData> columns, List<EDecision> decisions)
		{
			CDataSrc.ExportToCsv(response, fileName);
			var sw = new System.IO.StreamWriter(response.OutputStream);
			ExportToCsv(sw, columns, decisions);
			sw.Flush();
			response.End();
		}
		
		public void ExportToCsv(string filePath, List<EData> columns, List<EDecision> decisions)
		{
			var sw = new System.IO.StreamWriter(filePath);
			ExportToCsv(sw, columns, decisions);
			sw.Close();
		}
		
		/// <summary>
		/// Columns are Date, then one per EData, then one per EDecision labelled with its tooltip.
		/// Each row keeps that order, and the date is written as day, abbreviated month and
		/// four-digit year.
		/// </summary>
		protected void ExportToCsv(StreamWriter sw, List<EData> columns, List<EDecision> decisions)
		{
			var headers = new List<string>(1 + columns.Count + decisions.Count);
			headers.Add("Date");
			foreach (var eData in columns)
				headers.Add(eData.ToString());
			foreach (var eDecision in decisions)
				headers.Add(eDecision + " (" + CData.GetTooltip(eDecision) + ")");
			CDataSrc.ExportToCsv(headers.ToArray(), sw);
			
			foreach (CData data in this) {
				var row = new List<object>(1 + columns.Count + decisions.Count);
				row.Add(data.DataDate.ToString("d-MMM-yyyy"));
				foreach (var eData in columns)
					row.Add(data.GetData(eData));
				foreach (var eDecision in decisions)
					row.Add(data.GetDecision(eDecision));
				CDataSrc.ExportToCsv(row.ToArray(), sw);
			}
		}
#endregion
		/// <summary>
		/// MinDate and MaxDate read the first and last items, so they are only the real bounds when
		/// the list is sorted by date ascending. An empty list gives DateTime.MinValue for both.
		/// </summary>
		public DateTime MinDate {
			get { return this.Count == 0 ? DateTime.MinValue : this[0].DataDate; }
		}
		
		public DateTime MaxDate {
			get { return this.Count == 0 ? DateTime.MinValue : this[this.Count - 1].DataDate; }
		}
		
		/// <summary>
		/// Counts both end days, so three consecutive days give 3 and a single day gives 1.
		/// </summary>
		public TimeSpan TimeSpan {
			get {
				return this.Count == 0 ? TimeSpan.MinValue : MaxDate.AddDays(1).Subtract(MinDate);
			}
		}
		
		/// <summary>
		/// Truncates to whole days. On an empty list TimeSpan.MinValue gives a large negative
		/// number.
		/// </summary>
		public int TotalDays {
			get { return (int)TimeSpan.TotalDays; }
		}

		/// <summary>
		/// An unknown series id gets a new empty list, which is stored so that later calls return
		/// the same instance.
		/// </summary>
		public CDataList GetBySeriesId(int seriesId)
		{
			CDataList ret = null;
			if (!IndexBySeriesId.TryGetValue(seriesId, out ret)) {
				ret = new CDataList();
				IndexBySeriesId[seriesId] = ret;
			}
			return ret;
		}
		/// <summary>
		/// Built once by grouping the current items by DataSeriesId in list order, then DoCalcs
		/// runs on each group. That overwrites Prev, Next and Simulation on the shared CData
		/// objects so they point within their series. The index is never rebuilt, so items added
		/// later are missing from it.
		/// </summary>
		private Dictionary<int, CDataList> IndexBySeriesId {
			get {
				if (null == _indexBySeriesId) {
					var index = new Dictionary<int, CDataList>();
					CDataList smaller = null;
					foreach (var data in this) {
						if (!index.TryGetValue(data.DataSeriesId, out smaller)) {
							smaller = new CDataList();
							index[data.DataSeriesId] = smaller;
						}
						smaller.Add(data);
					}
					_indexBySeriesId = index;
					foreach (var smallerLists in index.Values)
						smallerLists.DoCalcs();
				}
				return _indexBySeriesId;
			}
		}
		
		/// <summary>
		/// Returns null unless some item has exactly this DateTime, time of day included.
		/// </summary>
		public CData GetByDate(DateTime date)
		{
			CData ret = null;
			IndexByDate.TryGetValue(date, out ret);
			return ret;
		}
		/// <summary>
		/// When items share a date the last one wins, so the index stays smaller than the list and
		/// the count check rebuilds it on each lookup.
		/// </summary>
		private Dictionary<DateTime, CData> IndexByDate {
			get {
				if (null == _indexByDate || _indexByDate.Count != this.Count) {
					_indexByDate = new Dictionary<DateTime, CData>(this.Count);
					foreach (var data in this) {
						_indexByDate[data.DataDate] = data;
					}
				}
				return _indexByDate;
			}
		}

		/// <summary>
		/// The order matters: each simulation is built from the previous record's simulation, which
		/// was set earlier in this same loop. Prev and Next each do IndexOf, so each step is linear
		/// and the whole call is quadratic.
		/// </summary>
		public void DoCalcs()
		{
			lock (this) {
				foreach (var data in this) {
					data.ClearAllCalcs();
					data.Prev = Prev(data);
					data.Next = Next(data);
					if (null == data.Prev)
						data.Simulation = new CSimulation(data);
					else
						data.Simulation = new CSimulation(data.Prev.Simulation, data);
				}
			}
		}
		public CData Last {
			get { return this.Count == 0 ? null : this[this.Count - 1]; }
		}

		/// <summary>
		/// Falls back to a lookup by id when this exact instance is absent, so a copy with the same
		/// id still finds its neighbour. The first item has no Prev and the last has no Next.
		/// </summary>
		public CData Prev(CData d) {
			int index = IndexOf(d);
			if (-1 == index) index = IndexOf(GetById(d.DataId));
			if (0 == index) return null;
			return this[index - 1];
		}
		
		public CData Next(CData d) {
			int index = IndexOf(d);
			if (-1 == index) index = IndexOf(GetById(d.DataId));
			if (Count - 1 == index) return null;
			return this[index + 1];
		}
		
		/// <summary>
		/// With no records the total equals LEVERAGE*START, so profit and returns are zero. Returns
		/// divide by START alone. Annualising compounds over TotalDays, e.g. 0.1 over 730 days
		/// gives 1.1^0.5-1 ≈ 0.0488.
		/// </summary>
		public double SimulatedTotal { get { return null == Last ? CSimulation.LEVERAGE * CSimulation.START : Last.SimulatedTotal; } }
		public double SimulatedProfit { get { return SimulatedTotal - CSimulation.LEVERAGE * CSimulation.START; } }
		public double SimulatedReturns { get { return SimulatedProfit / CSimulation.START; } }
		public double AnnualisedReturns { get { return Math.Pow(1 + SimulatedReturns, 365.0 / TotalDays) - 1; } }
		public double ExposureAdjustedReturns { get { return AnnualisedReturns / (AverageExposure * CSimulation.LEVERAGE); } }
		
		/// <summary>
		/// Needs every item's Simulation to be set, which DoCalcs does. On an empty list the result
		/// is 0/0, which is NaN, so the value is never cached and is recomputed on each read.
		/// </summary>
		private double _avgExp = double.NaN;
		public double AverageExposure {
			get {
				if (double.IsNaN(_avgExp)) {
					var sum = 0.0;
					foreach (var data in this) {
						sum += data.Simulation.Exposure;
					}
					_avgExp = sum / this.Count;
				}
				return _avgExp;
			}
		}
		/// <summary>
		/// Starts from 0, so an empty list or exposures that are all negative give 0.
		/// </summary>
		private double _maxExp = double.NaN;
		public double MaxExposure {
			get {
				if (double.IsNaN(_maxExp)) {
					var max = 0.0;
					foreach (var data in this) {
						max = Math.Max(max, data.Simulation.Exposure);
					}
					_maxExp = max;
				}
				return _maxExp;
			}
		}
		
		private double _sumClosing = double.NaN;
		public double SumClosing {
			get {
				if (double.IsNaN(_sumClosing)) {
					var sum = 0.0;
					foreach (var data in this) {
						sum += data.DataClose;
					}
					_sumClosing = sum;
				}
				return _sumClosing;
			}
		}

		private double _sumSquaresClosing = double.NaN;
		public double SumSquaresClosing {
			get {
				if (double.IsNaN(_sumSquaresClosing)) {
					var sum = 0.0;
					foreach (var data in this) {
						sum += Math.Pow(data.DataClose, 2);
					}
					_sumSquaresClosing = sum;
				}
				return _sumSquaresClosing;
			}
		}
		
		/// <summary>
		/// Population variance computed as E[x²] minus the squared mean. For closes 1, 2 and 3 that
		/// is 14/3-4 ≈ 0.667, giving a standard deviation of ≈ 0.816.
		/// </summary>
		public double MeanClosing { get { return this.SumClosing / this.Count; } }
		public double VolatilityClosing { get { return this.SumSquaresClosing / this.Count - Math.Pow(this.MeanClosing, 2); } }
		public double StdDevClosing { get { return Math.Sqrt(this.VolatilityClosing); } }

		/// <summary>
		/// One DoCount call fills Wins, Losses and Flat together. On an empty list DoCount returns
		/// early, so all three stay at int.MinValue.
		/// </summary>
		private int _wins = int.MinValue;
		public int Wins {
			get {
				if (int.MinValue == _wins) DoCount();
				return _wins;
			}
		}
		private int _losses = int.MinValue;
		public int Losses {
			get {
				if (int.MinValue == _losses) DoCount();
				return _losses;
			}
		}
		private int _flat = int.MinValue;
		public int Flat {
			get {
				if (int.MinValue == _flat) DoCount();
				return _flat;
			}
		}
		
		/// <summary>
		/// These are fractions from 0 to 1, not percentages.
		/// </summary>
		public double WinsPercent { get { return Wins / (double)Count; } }
		public double LossesPercent { get { return Losses / (double)Count; } }
		public double FlatPercent { get { return Flat / (double)Count; } }

		/// <summary>
		/// NaN or zero Returns count as flat, so Wins+Losses+Flat always equals Count.
		/// </summary>
		private void DoCount()
		{
			if (Count == 0) return;
			lock (this) {
				_wins = 0;
				_losses = 0;
				_flat = 0;
				foreach (var data in this) {
					if (double.IsNaN(data.Returns) || 0 == data.Returns)
						_flat++;
					else if (data.Returns > 0)
						_wins++;
					else
						_losses++;
				}
			}
		}

		private double _low = double.NaN;
		private double _high = double.NaN;
		public double Low {
			get {
				if (double.IsNaN(_low)) DoHighLow();
				return _low;
			}
		}
		public double High {
			get {
				if (double.IsNaN(_high)) DoHighLow();
				return _high;
			}
		}
		/// <summary>
		/// Low and High track SimulatedTotal. High starts at 0, so it stays 0 when every total is
		/// negative. An empty list leaves both as NaN.
		/// </summary>
		private void DoHighLow()
		{
			if (Count == 0) return;
			lock (this) {
				_low = double.PositiveInfinity;
				_high = 0;
				foreach (var data in this) {
					if (_low > data.SimulatedTotal)
						_low = data.SimulatedTotal;
					if (_high < data.SimulatedTotal)
						_high = data.SimulatedTotal;
				}
			}
		}
		
		#region General constructors
		public CDataList() {}
		
		public CDataList(int capacity) : base(capacity) {}
		
		public CDataList(CDataList list) : base(list.Count)
		{
			foreach (var item in list) {
				base.Add(item);
			}
		}
		
		/// <summary>
		/// Each element is cast to CData, so an element of any other type throws
		/// InvalidCastException.
		/// </summary>
		public CDataList(IList list) : base(list.Count)
		{
			foreach (CData item in list) {
				base.Add(item);
			}
		}
		#endregion
		#region List manipulation
		/// <summary>
		/// Returns a CDataList holding the first items (top) of the list.
		/// </summary>
		public CDataList Top(int count)
		{
			// When count covers the whole list this returns the same instance, so changes to the
			// result also change this list; otherwise it returns a new list holding page 0.
			if (count >= this.Count) return this; //why bother
			return Page(count, 0);
		}
		
		/// <summary>
		/// Returns a new CDataList holding the last items (bottom) of the list.
		/// </summary>
		public CDataList Bottom(int count)
		{
			if (count > this.Count) count = this.Count;
			return new CDataList(this.GetRange(this.Count - count, count));
		}
		
		/// <summary>
		/// Returns a new CDataList that is a Paged subset of the current list, pageSize items from the index asked for.
		/// </summary>
		/// <param name="pageSize">Size of the subset page to return</param>
		/// <param name="pageIndex">Index of the subset page to return</param>
		/// <returns>CDataList that is a paged subset of the current list</returns>
		/// <see cref="CUtilities.Page"/>
		public CDataList Page(int pageSize, int pageIndex)
		{
			return new CDataList(CUtilities.Page(this, pageSize, pageIndex));
		}
		#endregion
		#region Reflection manipulation
		public bool HaveSameValue(string propertyName)
		{
			return CReflection.HaveSameValue(this, propertyName);
		}
		public void SetSameValue(string propertyName, object value)
		{
			CReflection.SetSameValue(this, propertyName, value);
		}
		public CDataList SortBy(string propertyName) { return SortBy(propertyName, false); }
		/// <summary>
		/// Sorts a copy and leaves this list in its original order.
		/// </summary>
		public CDataList SortBy(string propertyName, bool descending)
		{
			var ret = new CDataList(this);
			if (this.Count == 0) return ret;
			ret.Sort(new CDataList_SortBy(propertyName, descending, this));
			return ret;
		}
		private class CDataList_SortBy : CReflection.GenericSortBy, IComparer<CData>
		{
			public CDataList_SortBy(string propertyName, bool descending, IList list) : base(propertyName, descending, list) { }
			public int Compare(CData x, CData y) { return base.Compare(x, y); }
		}
		#endregion
		#region Database actions
		/// <summary>
		/// The overloads without a source use the first item's DataSrc; on an empty list they do
		/// nothing.
		/// </summary>
		public void SaveAll ()
		{
			if (Count > 0) {
				SaveAll(this[0].DataSrc);
			}
		}
		public void DeleteAll ()
		{
			if (Count > 0) {
				DeleteAll(this[0].DataSrc);
			}
		}

	    public void SaveAll (CDataSrc dataSrc)
	    {
			dataSrc.BulkSave(this);
	    }
	    
	    public void DeleteAll (CDataSrc dataSrc)
	    {
	        dataSrc.BulkDelete(this);
	    }

	    /// <summary>
	    /// Saves items one at a time, in list order, with the given transaction.
	    /// </summary>
	    public void SaveAll (IDbTransaction txOrNull)
	    {
	        foreach (var item in this) {
				item.Save(txOrNull);
			}
	    }
	    
	    public void DeleteAll (IDbTransaction txOrNull)
	    {
	        foreach (var item in this) {
				item.Delete(txOrNull);
			}
	    }
	    


		public void SaveAll (IsolationLevel txIsolationLevel)
		{
			if (Count > 0) {
				SaveAll(this[0].DataSrc, txIsolationLevel);
			}
		}
		public void DeleteAll(IsolationLevel txIsolationLevel)
		{
			if (Count > 0) {
				DeleteAll(this[0].DataSrc, txIsolationLevel);
			}
		}

	    public void SaveAll (CDataSrc dataSrc, IsolationLevel txIsolationLevel)
	    {
			dataSrc.BulkSave(this, txIsolationLevel);
	    }
	    
	    public void DeleteAll (CDataSrc dataSrc, IsolationLevel txIsolationLevel)
	    {
	        dataSrc.BulkDelete(this, txIsolationLevel);
	    }

		#endregion
		#region Array access
		/// <summary>
		/// Cached on first read and not refreshed by Add or Remove.
		/// </summary>
		private List<int> _ids;
		public List<int> Ids {
			get {
				if (null == _ids) {
					var list = new List<int>(Count);
					foreach (var data in this) {
						list.Add(data.DataId);
					}
					_ids = list;
				}
				return _ids;
			}
		}
		#endregion
		#region Lookup
		/// <summary>
		/// Keeps the order of the given ids and skips unknown ones. A repeated id adds the same
		/// item twice.
		/// </summary>
		public CDataList GetByIds(List<int> ids)
		{
			var ret = new CDataList(ids.Count);
			foreach (var id in ids) {
				if (null != GetById(id)) ret.Add(GetById(id));
			}
			return ret;
		}
		
		//we want to guarrantee unique & don't want to lock when we only read
		[NonSerialized]
		private Dictionary<int, CData> _index;
		/// <summary>
		/// The item is always appended, but the index is updated only when it already exists and
		/// does not yet hold this id. With a duplicate id the index count then lags the list count,
		/// so the next GetById rebuilds it, and the rebuild keeps the later item.
		/// </summary>
		public new void Add(CData item)
		{
			if (null != _index && !_index.ContainsKey(item.DataId)) {
				_index[item.DataId] = item;
				if (null != _indexByDate)
					_indexByDate[item.DataDate] = item;
			}
			base.Add(item);
		}

		/// <summary>
		/// Index entries are removed by key, even when that key maps to a different item with the
		/// same id or date. The next count mismatch then forces a rebuild.
		/// </summary>
		public new void Remove(CData item)
		{
			if (null != _index && _index.ContainsKey(item.DataId))
				_index.Remove(item.DataId);
			if (null != _indexByDate && _indexByDate.ContainsKey(item.DataDate))
				_indexByDate.Remove(item.DataDate);
			base.Remove(item);
		}
		
		public void Add(IList<CData> itemsToAdd)
		{
			foreach (var item in itemsToAdd) Add(item);
		}
		
		public void Remove(IList<CData> itemsToRemove)
		{
			foreach (var item in itemsToRemove) Remove(item);
		}
		
		public CData GetById(int dataId)
		{
			CData ret = null;
			if (Index.TryGetValue(dataId, out ret))
				return ret;
			return null;
		}
		
		/// <summary>
		/// Rebuilt whenever its size differs from the list's, which picks up changes made through
		/// List methods that the new Add and Remove do not cover.
		/// </summary>
		private Dictionary<int, CData> Index {
			get {
				if (null == _index || _index.Count != Count) {
					_index = new Dictionary<int, CData>(Count);
					foreach (var item in this) {
						_index[item.DataId] = item;
					}
				}
				return _index;
			}
		}
		#endregion
	}
}
