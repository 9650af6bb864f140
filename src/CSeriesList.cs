/*
 * Holds a list of CSeries and adds search, cloning, CSV export, save and delete helpers, lookup by
 * SeriesId, and portfolio statistics over all series together. Most statistics come from Totals,
 * which walks every calendar day from MinDate to MaxDate and sums each series' simulated total for
 * that day, filling _totals and _dates in step. Months, Quarters, Length, Wins, Losses, Flat, High
 * and Low all build on that result. These caches and the exposure caches are filled on first read
 * and kept, and Add and Remove here do not reset them, so read them only once the list's contents
 * are final.
 */
namespace SchemaTrading
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Collections.Generic;
	using Framework;
	using System.Web;
	using System.IO;

	/// <summary>CSeriesList represents a Collection of zero or more CSeries.</summary>
	[Serializable]
	public class CSeriesList : System.Collections.Generic.List<CSeries>
	{

		#region Properties

		/// <summary>
		/// Filled on first read of Ids and then kept, even if items are added or removed later.
		/// </summary>
		private List<int> _ids;

		/// <summary>
		/// Marked NonSerialized, so it is null after deserialization and Index rebuilds it on the
		/// next lookup.
		/// </summary>
		[NonSerialized]
		private
		Dictionary
		<int, CSeries> _index;

		#endregion

		#region Search

		/// <summary>
		/// Finds series whose SeriesName contains the term, ignoring case; a null, empty or blank
		/// term returns this same list rather than a copy.
		/// </summary>
		public 
		CSeriesList
		 Search(string
		nameOrId
		)
		{
			// Null becomes empty, and the term is trimmed and lowercased so Match can compare it
			// against a lowercased name.
			nameOrId = (
			nameOrId ?? string.Empty
			).Trim().ToLower();

			
			CSeriesList
			 __source = this;

			if(!
			string.IsNullOrEmpty(nameOrId)
			)
			{
				
				CSeriesList
				 __result = new 
					CSeriesList
				();

				
				foreach(
				CSeries
				 __each in 
				__source
				)
				{
					if(
					Match(nameOrId, __each)
					) __result.
						Add(__each)
						;

				}

				return 
					__result
					;

			}

			return 
				__source
				;

		}

		/// <summary>
		/// A series with a null SeriesName never matches a non-empty term; for example "abc"
		/// matches "XABCY" because "xabcy" contains "abc".
		/// </summary>
		private bool Match(string name, CSeries obj)
		{
			if(!string.IsNullOrEmpty(name))
			{
				if((null != obj.SeriesName)
					&&
					obj.SeriesName.ToLower().Contains(name))
					return true;
				else
					return false;
			}
			else 
				return true;
		}

		#endregion

		#region Clone

		/// <summary>
		/// Remote targets are cloned without a transaction; local targets clone inside one
		/// transaction that commits only if every item succeeds, and rolls back and rethrows
		/// otherwise. The connection is disposed either way.
		/// </summary>
		public CSeriesList Clone(CDataSrc
		target
		)
		{
			if(target is CDataSrcRemote)
				return Clone(
				target
				, null);
			
			IDbConnection
			 conn = 
				target.Local.Connection()
				;

			try
			{
				
				IDbTransaction
				 tx = 
					conn.BeginTransaction()
					;

				try
				{
					
					CSeriesList
					 clone = 
						Clone(target, tx)
						;

					
					tx.Commit()
					;

					return 
						clone
						;

				}
				catch
				{
					tx.Rollback();
					throw;
				}
			}
			finally
			{
				if(conn != null)
					conn.Dispose();
			}
		}

		public CSeriesList Clone(CDataSrc
		target
		, System.Data.IDbTransaction
		txOrNull
		)
		{
			
			CSeriesList
			 __source = this;

			
			// The result keeps the source order and is sized to Count up front.
			CSeriesList
			 __result = new 
				CSeriesList
				(Count);

			
			foreach(
			CSeries
			 __each in 
			__source
			)
			{
				 __result.
						Add(__each.Clone(target, txOrNull))
						;

			}

			return 
				__result
				;

		}

		#endregion

		#region ExportToCSV

		public void ExportToCsv(HttpResponse response)
		{
			ExportToCsv(response, "Series.csv");
		}

		/// <summary>
		/// CDataSrc.ExportToCsv is called on the response before any rows are written; the writer
		/// is flushed but not closed, and response.End finishes the response.
		/// </summary>
		public void ExportToCsv(HttpResponse response, string fileName)
		{
			CDataSrc.ExportToCsv(response, fileName);

			StreamWriter sw = new StreamWriter(response.OutputStream);
			ExportToCsv(sw);
			sw.Flush();

			response.End();
		}

		public void ExportToCsv(string filePath)
		{
			// StreamWriter with a path creates the file or overwrites an existing one.
			StreamWriter sw = new StreamWriter(filePath);
			ExportToCsv(sw);
			sw.Close();
		}

		protected void ExportToCsv(StreamWriter sw)
		{
			// The header order must match the data array below column for column, 13 entries in
			// each.
			string[] header = new string[] {
				"SeriesName",
				"Length",
				"From",
				"To",
				"Total",
				"Profit",
				"Returns",
				"Ann.Returns",
				"Avg.Exposure",
				"Max.Exposure",
				"Mean Closing",
				"Std.Dev.Closing",
				"Variance Closing"
			};

			CDataSrc.ExportToCsv(header, sw);

			foreach(
			CSeries
			 each in 
			this
			)
			{
				// Money values are formatted as currency and ratios as percentages, both using the
				// current culture.
				object[] data = new object[] {
					each.SeriesName,
					each.Length,
					each.From,
					each.To,
					each.Total.ToString("C"),
					each.Profit.ToString("C"),
					each.Returns.ToString("P"),
					each.AnnualisedReturns.ToString("P"),
					each.AverageExposure.ToString("P"),
					each.MaxExposure.ToString("P"),
					each.MeanClosing,
					each.StdDevClosing,
					each.VolatilityClosing
				};

				CDataSrc.ExportToCsv(data, sw);
			}
		}

		#endregion

		#region Totals

		/// <summary>
		/// Sums each series' Datas.SimulatedProfit, so it is 0.0 for an empty list.
		/// </summary>
		public double TotalProfit
		{
			get
			{
				
				double
				 result = 0.0;

				foreach(
				CSeries
				 each in 
				this
				)
					result +=
						each.Datas.SimulatedProfit
						;

				return 
					result
					;

			}
		}

		public double AverageAnnualisedReturns
		{
			get
			{
				
				double
				 result = 0.0;

				foreach(
				CSeries
				 each in 
				this
				)
					result +=
						each.Datas.AnnualisedReturns
						;

				// On an empty list this is 0.0 / 0, which gives NaN.
				return result /
					Count
					;

			}
		}

		public double TotalReturns
		{
			get
			{
				// Profit over the unleveraged pool, Count times CSimulation.START.
				return TotalProfit / PoolReal;
			}
		}

		/// <summary>
		/// Inclusive span: MinDate Jan 1 and MaxDate Jan 3 give Jan 4 minus Jan 1, which is 3 days.
		/// On an empty list MaxDate is DateTime.MinValue, so adding a day and subtracting
		/// DateTime.MaxValue gives a negative span.
		/// </summary>
		public TimeSpan TimeSpan
		{
			get
			{
				DateTime max = MaxDate;
				max = max.AddDays(1.0);
				return max.Subtract(MinDate);
			}
		}

		public int TotalDays
		{
			get
			{
				// The empty case is guarded because TimeSpan would be negative; the cast drops any
				// fractional day.
				return (
				Count
				) == 0 ? 0 : (int) TimeSpan.TotalDays;
			}
		}

		public double AnnualisedReturns
		{
			get
			{
				// Compounds the total return to a yearly rate: a 0.10 return over 730 days gives
				// 1.1^0.5 - 1, about 0.0488.
				return Math.Pow(TotalReturns + 1.0, 365.0 / TimeSpan.TotalDays) - 1.0;
			}
		}

		public double AverageExposure
		{
			get
			{
				
				double
				 result = 0.0;

				foreach(
				CSeries
				 each in 
				this
				)
					result +=
						each.AverageExposure
						;

				// Mean of the per-series AverageExposure values, and NaN when the list is empty.
				return result /
					Count
					;

			}
		}

		public DateTime MinDate
		{
			get
			{
				
				DateTime
				 result = DateTime.MaxValue;

				// Series whose From is DateTime.MinValue are skipped as unset; if none qualifies,
				// the result stays DateTime.MaxValue.
				foreach(
				CSeries
				 each in 
				this
				)
					if(
					each.From < result && each.From != DateTime.MinValue
					)
						
						result = 
							each.From
							;

				return 
					result
					;

			}
		}

		public DateTime MaxDate
		{
			get
			{
				
				DateTime
				 result = DateTime.MinValue;

				// Returns DateTime.MinValue when the list is empty.
				foreach(
				CSeries
				 each in 
				this
				)
					if(
					each.To > result
					)
						
						result = 
							each.To
							;

				return 
					result
					;

			}
		}

		/// <summary>
		/// NaN means not yet computed.
		/// </summary>
		double _maxTotalExposure = double.NaN;
		public double MaxTotalExposure
		{
			get
			{
				if(double.IsNaN(_maxTotalExposure))
				{
					
					double
					 result = 0.0;

					// The running maximum starts at 0.0, so the result is never below zero before
					// the LEVERAGE scaling.
					foreach(
					double
					 x in 
					TotalExposure
					)
						
						result = 
						Math.
						Max(
						result, x
						);


					_maxTotalExposure = CSimulation.LEVERAGE * result;
				}

				return _maxTotalExposure;
			}
		}

		double _averageTotalExposure = double.NaN;
		public double AverageTotalExposure
		{
			get
			{
				if(double.IsNaN(_averageTotalExposure))
				{
					
					double
					 result = 0.0;

					foreach(
					double
					 x in 
					TotalExposure
					)
						
						result += 
						x
						;


					// The average is over days that had data, not over all calendar days; if there
					// were none this is 0 / 0, the cache stays NaN, and every read computes it
					// again.
					_averageTotalExposure = CSimulation.LEVERAGE * result /
						TotalExposure.Count
						;
				}

				return _averageTotalExposure;
			}
		}

		List<double> _totalExposure = null;

		/// <summary>
		/// For each calendar day it sums Exposure over the series that have a record for that day,
		/// then divides by Count, the number of all series. With 4 series and records of 0.5 and
		/// 0.3 on a day, that day's value is 0.8 / 4 = 0.2. Days with no record in any series are
		/// left out.
		/// </summary>
		private List<double> TotalExposure
		{
			get
			{
				if(null == _totalExposure)
				{
					
					lock(
					this
					)
					{
						_totalExposure = new List<double>(TotalDays);


						for(
						DateTime cur = MinDate
						; cur <= MaxDate; cur = cur.AddDays(1.0))
						{
							
							double
							 total = 0.0;

							bool atLeastOne = false;
							foreach(
							CSeries
							 each in 
							this
							)
							{
								
								CData
								 data = 
									each.Datas.GetByDate(cur)
									;

								if(null != data)
								{
									atLeastOne = true;

									
									total += data.Exposure
										;


								}
							}


							// Dividing by the full Count means a series with no record that day
							// counts as zero exposure.
							total /= 
								Count
								;

							if(atLeastOne)
								_totalExposure.
									Add(total)
									;

						}
					}
				}

				return _totalExposure;
			}
		}

		public double PoolReal
		{
			get
			{
				// Unleveraged starting capital: one CSimulation.START for each series.
				return Count * CSimulation.START;
			}
		}

		public double PoolLeveraged
		{
			get
			{
				return PoolReal * CSimulation.LEVERAGE;
			}
		}

		public double ExposureAdjustedReturns
		{
			get
			{
				// Both operands are averages over series, and the result is NaN for an empty list.
				return AverageAnnualisedReturns / AverageExposure;
			}
		}

		public double ExposureAdjustedNetReturns
		{
			get
			{
				// Uses the portfolio-level figures built from the per-day totals, unlike
				// ExposureAdjustedReturns.
				return AnnualisedReturns / AverageTotalExposure;
			}
		}

		List<double> _totals = null;
		List<DateTime> _dates = null;

		/// <summary>
		/// Builds one combined total per calendar day that has a record in at least one series.
		/// _dates is filled at the same index, so Totals[i] belongs to Dates[i].
		/// </summary>
		public 
			List<double>
			 Totals
		{
			get
			{
				if(null == _totals)
				{
					
					lock(
					this
					)
					{
						_totals = new 
							List<double>
							(TotalDays);

						_dates = new 
							List<DateTime>
							(TotalDays);


						for(
						DateTime cur = MinDate
						; cur <= MaxDate; cur = cur.AddDays(1.0))
						{
							
							double
							 total = 0.0;

							bool atLeastOne = false;
							foreach(
							CSeries
							 each in 
							this
							)
							{
								
								CData
								 data = 
									each.Datas.GetByDate(cur)
									;

								if(null != data)
								{
									
									total += data.SimulatedTotal
										;

									atLeastOne = true;
								}
								else
								{
									// A series without a record that day adds START times LEVERAGE
									// if the day is before its From or it has no records at all.
									// Otherwise it adds the SimulatedTotal of its final record,
									// Datas.Last, so a finished series keeps counting at its end
									// value.
									if(cur < each.From || (0 == each.Datas.Count))
										total += CSimulation.START * CSimulation.LEVERAGE;
									else
										total += each.Datas.Last.SimulatedTotal;
								}
							}

							// A day is kept only if at least one series had a real record, so days
							// that are all carried-over values add no point.
							if(atLeastOne)
							{
								_totals.
									Add(total)
									;

								_dates.
									Add(cur)
									;

							}

						}


					}
				}

				return _totals;
			}
		}

		public 
			List<DateTime>
			 Dates
		{
			get
			{
				// Reading Totals fills _dates as well; the assignment only triggers that build.
				if(null == _dates)
					_totals = Totals;
				return _dates;
			}
		}

		List<DateTime> _months = null;

		/// <summary>
		/// Lists the first date in Dates of each run of the same month. For Jan 30, Jan 31 and Feb
		/// 1 it gives Jan 30 and Feb 1.
		/// </summary>
		public 
			List<DateTime>
			 Months
		{
			get
			{
				if(null == _months)
				{
					
					lock(
					this
					)
					{
						if(null == _months)
						{
							_months = new 
								List<DateTime>
								();

							
							DateTime
							 lastDate = DateTime.MinValue;
							foreach(
							DateTime
							 each in 
							Dates
							)
							{
								// Only the month number is compared, not the year.
								if(lastDate == DateTime.MinValue || lastDate.Month != each.Month)
								{
									lastDate = each;

									_months.
										Add(each)
										;

								}
							}
						}
					}
				}

				return _months;
			}
		}

		List<DateTime> _quarters = null;

		/// <summary>
		/// Keeps the first entry of Months, then every entry whose month is 3, 6, 9 or 12. For
		/// months Jan to Jul it gives Jan, Mar and Jun.
		/// </summary>
		public 
			List<DateTime>
			 Quarters
		{
			get
			{
				if(null == _quarters)
				{
					
					lock(
					this
					)
					{
						if(null == _quarters)
						{
							_quarters = new 
								List<DateTime>
								();

							
							DateTime
							 lastDate = DateTime.MinValue;
							foreach(
							DateTime
							 each in 
							Months
							)
							{
								if(lastDate == DateTime.MinValue || 0 == (each.Month % 3))
								{
									lastDate = each;

									_quarters.
										Add(each)
										;

								}
							}
						}
					}
				}

				return _quarters;
			}
		}

		/// <summary>
		/// int.MinValue means not yet counted. On an empty list DoCount returns early, so these
		/// getters return int.MinValue.
		/// </summary>
		int _wins = int.MinValue;
		int _losses = int.MinValue;
		int _flat = int.MinValue;

		public int Wins
		{
			get
			{
				if(int.MinValue == _wins)
					DoCount();
				return _wins;
			}
		}

		public int Losses
		{
			get
			{
				if(int.MinValue == _losses)
					DoCount();
				return _losses;
			}
		}

		public int Flat
		{
			get
			{
				if(int.MinValue == _flat)
					DoCount();
				return _flat;
			}
		}

		public double WinsPercent
		{
			get
			{
				// Length is Totals.Count, so these are fractions of the daily points; 0 / 0 gives
				// NaN.
				return ((double) Wins) / ((double) Length);
			}
		}

		public double LossesPercent
		{
			get
			{
				return ((double) Losses) / ((double) Length);
			}
		}

		public double FlatPercent
		{
			get
			{
				return ((double) Flat) / ((double) Length);
			}
		}

		/// <summary>
		/// Compares each daily total with the one before it. For totals 100, 110, 105, 105 it
		/// counts 1 win, 1 loss and 2 flat, with the first point counted as flat.
		/// </summary>
		void DoCount()
		{
			if(0 == Count)
				return;

			
			lock(
			this
			)
			{
				_wins = 0;
				_losses = 0;
				_flat = 0;

				double last = double.NaN;
				foreach(
				double
				 x in 
				Totals
				)
				{
					// The first total has nothing to compare against, so it counts as flat, and
					// so does an unchanged total. So Wins + Losses + Flat always equals Length.
					if(double.IsNaN(last))
						_flat++;
					else if(x > last)
						_wins++;
					else if(x < last)
						_losses++;
					else
						_flat++;

					last = x;
				}
			}
		}

		private double _low = double.NaN;
		public double Low
		{
			get
			{
				if(double.IsNaN(_low))
					DoHighLow();
				return _low;
			}
		}

		private double _high = double.NaN;
		public double High
		{
			get
			{
				if(double.IsNaN(_high))
					DoHighLow();
				return _high;
			}
		}

		public int Length
		{
			get
			{
				return Totals.Count;
			}
		}

		/// <summary>
		/// _high starts at 0.0, so High is never negative. If Totals is empty, _low stays positive
		/// infinity. NaN totals are skipped, and an empty list leaves both fields NaN so the next
		/// read tries again.
		/// </summary>
		void DoHighLow()
		{
			if(0 == Count)
				return;

			
			lock(
			this
			)
			{
				_low = double.PositiveInfinity;
				_high = 0.0;

				foreach(
				double
				 x in 
				Totals
				)
				{
					if(double.IsNaN(x))
						continue;
						
					if(_low > x)
						_low = x;
					if(_high < x)
						_high = x;
				}
			}
		}

		#endregion


		public CSeriesList()
		{
		}

		public CSeriesList(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// Items are copied through the Add override, so the index stays in step if it exists.
		/// </summary>
		public CSeriesList(CSeriesList list) : base(list.Count)
		{
			foreach (
			CSeries
			 each in list)
				this.Add(each);
		}

		/// <summary>
		/// Each element is cast to CSeries, so any other element type throws InvalidCastException.
		/// </summary>
		public CSeriesList(IList
			 list) : base(list.Count)
		{
			foreach(CSeries each in list)
				this.Add(each);
		}

		public CSeriesList Top(int count)
		{
			// Returns this same list when it has count items or fewer; otherwise a new list
			// holding the first page.
			return (this.Count > count) ? this.Page(count, 0) : this;
		}

		public CSeriesList Bottom(int count)
		{
			// A count larger than the list is reduced to Count, so the whole list is returned in
			// order; a negative count makes GetRange throw.
			if(count > this.Count)
				count = this.Count;

			return new CSeriesList(this.GetRange(Count - count, count));
		}

		public CSeriesList Page(int pageSize, int pageIndex)
		{
			return new CSeriesList(
				Framework.CUtilities.Page(this, pageSize, pageIndex));
		}

		public bool HaveSameValue(string propertyName)
		{
			return Framework.CReflection.HaveSameValue(this, propertyName);
		}

		public void SetSameValue(string propertyName, object value)
		{
			Framework.CReflection.SetSameValue(this, propertyName, value);
		}

		public CSeriesList SortBy(
			string
			 propertyName)
		{
			return SortBy(propertyName, false);
		}

		public CSeriesList SortBy(
			string
			 propertyName,
			bool
			 descending)
		{
			// Sorts a copy, so the order of this list never changes.
			CSeriesList result = new CSeriesList(this);
			if(0 == Count)
				return result;

			result.Sort(new CSeriesList_SortBy(propertyName, descending, this));
			return result;
		}

		/// <summary>
		/// Adapts the reflection-based GenericSortBy comparison to IComparer&lt;CSeries&gt; so
		/// List.Sort can use it.
		/// </summary>
		private class CSeriesList_SortBy : 
			CReflection.GenericSortBy,
			System.Collections.Generic.IComparer<CSeries>
		{
			public CSeriesList_SortBy(
				string propertyName, bool descending, IList list)
				: base(propertyName, descending, list)
			{
			}

			public int Compare(CSeries x, CSeries y)
			{
				return base.Compare(x, y);
			}
		}

		#region Save

		/// <summary>
		/// Save all items in the list. All item classes must be same type.
		/// </summary>
		public void SaveAll()
		{
			if(this.Count > 0)
			{
				// Every item is saved through the DataSrc of the first item; an empty list does
				// nothing.
				SaveAll(this[0].DataSrc);
			}
		}

		#region DeleteAll

		/// <summary>
		/// Delete all objects in the collection. The objects do not need
		/// to be of the same type.
		/// </summary>
		public void DeleteAll()
		{
			if(this.Count > 0)
			{
				DeleteAll(this[0].DataSrc);
			}
		}
		#endregion
		#region SaveAll (target)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// </summary>
		public void SaveAll(CDataSrc dataSrc)
		{
			dataSrc.BulkSave(this);
		}
		#endregion

		#region DeleteAll (target)

		/// <summary>
		/// Delete all items in this collection. The items do not need
		/// to be of the same type.
		/// </summary>
		public void DeleteAll(CDataSrc dataSrc)
		{
			dataSrc.BulkDelete(this);
		}
		#endregion
		#region SaveAll (tx)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// </summary>
		public void SaveAll(
			IDbTransaction txOrNull)
		{
			// Saves each item in list order using the caller's transaction or none; no transaction
			// is opened here.
			foreach(CSeries each in this)
			{
				each.Save(txOrNull);
			}
		}
		#endregion
		#region DeleteAll (Tx)

		/// <summary>
		/// Delete all items in this collection. The items do not need
		/// to be of the same type.
		/// </summary>
		public void DeleteAll(
			IDbTransaction txOrNull)
		{
			foreach(CSeries each in this)
			{
				each.Delete(txOrNull);
			}
		}
		#endregion
		#region SaveAll (IsolationLevel)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// The isolation level specified by txIsolationLevel will be
		/// used when the save runs in a database transaction.
		/// </summary>
		public void SaveAll(
			IsolationLevel txIsolationLevel)
		{
			if(this.Count > 0)
			{
				SaveAll(this[0].DataSrc, txIsolationLevel);
			}
		}
		#endregion

		#region DeleteAll (IsolationLevel)

		/// <summary>
		/// Delete all items within this collection. The items do not need
		/// to be of the same type.
		/// </summary>
		public void DeleteAll(
			IsolationLevel txIsolationLevel)
		{
			if(this.Count > 0)
			{
				DeleteAll(this[0].DataSrc, txIsolationLevel);
			}
		}
		#endregion
		#region SaveAll (target, IsolationLevel)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// This method is a combination of the overloaded methods
		/// SaveAll(dataSrc) and SaveAll(txIsolationLevel);
		/// </summary>
		public void SaveAll(
			CDataSrc dataSrc,
			IsolationLevel txIsolationLevel)
		{
			dataSrc.BulkSave(this, txIsolationLevel);
		}
		#endregion


		#region DeleteAll (CDataSrc, IsolationLevel)

		/// <summary>
		/// Delete all items within this collection. The items do not need
		/// to be of the same type.
		/// This method is a combination of the overloaded methods
		/// DeleteAll(dataSrc) and DeleteAll(txIsolationLevel);
		/// </summary>
		public void DeleteAll(
			CDataSrc dataSrc,
			IsolationLevel txIsolationLevel)
		{
			dataSrc.BulkDelete(this, txIsolationLevel);
		}
		#endregion

		#endregion

		#region Load methods

		#region Ids

		/// <summary>
		/// Holds SeriesId values in list order, built once and then cached.
		/// </summary>
		public List<int> Ids
		{
			get
			{
				if(null == _ids)
				{
					List<int> list = new List<int>(Count);
					foreach(CSeries each in this)
						list.Add(each.SeriesId);

					_ids = list;
				}

				return _ids;
			}
		}
		#endregion
		#region GetByIds method

		public CSeriesList GetByIds(List<int> ids)
		{
			// Results follow the order of ids, ids that are not found are skipped, and a repeated
			// id adds the same series again.
			CSeriesList result = new CSeriesList(ids.Count);
			
			foreach(int each in ids)
				if(null != GetById(each))
					result.Add(GetById(each));

			return result;
		}

		#endregion

		#endregion

		/// 
		/// <exclude/>
		///
		public new void Add(CSeries item)
		{
			// The dictionary is updated only if it has already been built. When a SeriesId
			// repeats, the index keeps the first item while the list holds both, so the counts
			// differ and Index rebuilds on the next lookup, keeping the later item.
			if(null != _index)
				if(!_index.ContainsKey(item.SeriesId))
					_index[item.SeriesId] = item;

			base.Add(item);
		}

		///
		/// <exclude/>
		///
		public new void Remove(CSeries item)
		{
			if(null != _index)
				if(_index.ContainsKey(item.SeriesId))
					_index.Remove(item.SeriesId);

			base.Remove(item);
		}

		/// 
		/// <exclude/>
		///
		public void Add(System.Collections.Generic.IList<CSeries> itemsToAdd)
		{
			foreach(CSeries item in itemsToAdd)
			{
				this.Add(item);
			}
		}

		///
		/// <exclude/>
		///
		public void Remove(System.Collections.Generic.IList<CSeries> itemsToRemove)
		{
			foreach(CSeries item in itemsToRemove)
			{
				this.Remove(item);
			}
		}
		#region GetById

		public CSeries GetById(int seriesId)
		{
			CSeries result = null;
			
			// TryGetValue leaves result null when the id is absent.
			Index.TryGetValue(seriesId, out result);
			
			return result;
		}

		#endregion
		private Dictionary<int, CSeries>
			 Index
		{
			get
			{
				// If the length of the index list is different than the number of
				// items in the collection, the index list is out of date.
				if(null != _index && _index.Count == this.Count)
					return _index;

				// A rebuild on each size mismatch also catches changes made through base List
				// methods such as Insert, but not a swap that keeps the count the same.
				_index = new Dictionary<int, CSeries>(Count);

				foreach(CSeries each in this)
				{
					_index[each.SeriesId] = each;
				}

				return _index;
			}
		}


	}
}
