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

#line 1 "Macro=CSeriesList.summary"
	/// <summary>CSeriesList represents a Collection of zero or more CSeries.</summary>
#line default
#line 11 "CSeriesList.cs"
	[Serializable]
#line 11 "CSeriesList.cs"
	public class CSeriesList : System.Collections.Generic.List<CSeries>
	{
#line 1 "Macro=CSeriesList.Load.Specify.Proc"

#line default
#line 2 "Macro=CSeriesList.Properties"
		#region Properties

		private List<int> _ids;

		[NonSerialized]
		private
#line 6 "Macro=CSeriesList.Properties"
		Dictionary
#line default
#line 6 "Macro=CSeriesList.Properties"
		<int, CSeries> _index;

		#endregion

#line 2 "Macro=CSeriesList.Search.Proc"
		#region Search

		public 
#line 5 "Macro=CSeriesList.Search.Proc"
		CSeriesList
#line default
#line 5 "Macro=CSeriesList.Search.Proc"
		 Search(string
#line 5 "Macro=CSeriesList.Search.Proc"
		nameOrId
#line default
#line 5 "Macro=CSeriesList.Search.Proc"
		)
		{
#line 5 "Macro=CSeriesList.Search.Proc"
			// The term is trimmed and lowercased once, so Match can do a case-insensitive
			// contains. An empty term returns this same list, not a copy.
			nameOrId = (
#line 5 "Macro=CSeriesList.Search.Proc"
			nameOrId ?? string.Empty
#line default
#line 5 "Macro=CSeriesList.Search.Proc"
			).Trim().ToLower();

			
#line 7 "Macro=CSeriesList.Search.Proc"
			CSeriesList
#line default
#line 7 "Macro=CSeriesList.Search.Proc"
			 __source = this;

			if(!
#line 9 "Macro=CSeriesList.Search.Proc"
			string.IsNullOrEmpty(nameOrId)
#line default
#line 9 "Macro=CSeriesList.Search.Proc"
			)
			{
				
#line 11 "Macro=CSeriesList.Search.Proc"
				CSeriesList
#line default
#line 11 "Macro=CSeriesList.Search.Proc"
				 __result = new 
#line 11 "Macro=CSeriesList.Search.Proc"
					CSeriesList
#line default
#line 11 "Macro=CSeriesList.Search.Proc"
				();

				
#line 13 "Macro=CSeriesList.Search.Proc"
				foreach(
#line default
#line 13 "Macro=CSeriesList.Search.Proc"
				CSeries
#line 13 "Macro=CSeriesList.Search.Proc"
				 __each in 
#line 13 "Macro=CSeriesList.Search.Proc"
				__source
#line default
#line 13 "Macro=CSeriesList.Search.Proc"
				)
				{
					if(
#line 14 "Macro=CSeriesList.Search.Proc"
					Match(nameOrId, __each)
#line default
#line 14 "Macro=CSeriesList.Search.Proc"
					) __result.
#line 15 "Macro=CSeriesList.Search.Proc"
						Add(__each)
#line default
#line 15 "Macro=CSeriesList.Search.Proc"
						;

				}

				return 
#line 19 "Macro=CSeriesList.Search.Proc"
					__result
#line default
#line 19 "Macro=CSeriesList.Search.Proc"
					;

			}

			return 
#line 22 "Macro=CSeriesList.Search.Proc"
				__source
#line default
#line 22 "Macro=CSeriesList.Search.Proc"
				;

		}

		private bool Match(string name, CSeries obj)
		{
			if(!string.IsNullOrEmpty(name))
			{
				// Series with a null name never match a non-empty term.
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

#line 2 "Macro=CSeriesList.Clone"
		#region Clone

		public CSeriesList Clone(CDataSrc
#line 5 "Macro=CSeriesList.Clone"
		target
#line default
#line 5 "Macro=CSeriesList.Clone"
		)
		{
			// Remote sources are cloned without a local transaction. Local sources clone inside
			// one transaction that is rolled back if any item fails, and the connection is always
			// disposed.
			if(target is CDataSrcRemote)
				return Clone(
#line 7 "Macro=CSeriesList.Clone"
				target
#line default
#line 7 "Macro=CSeriesList.Clone"
				, (IDbTransaction)null);
			
#line 8 "Macro=CSeriesList.Clone"
			IDbConnection
#line default
#line 8 "Macro=CSeriesList.Clone"
			 conn = 
#line 8 "Macro=CSeriesList.Clone"
				target.Local.Connection()
#line default
#line 8 "Macro=CSeriesList.Clone"
				;

			try
			{
				
#line 11 "Macro=CSeriesList.Clone"
				IDbTransaction
#line default
#line 11 "Macro=CSeriesList.Clone"
				 tx = 
#line 11 "Macro=CSeriesList.Clone"
					conn.BeginTransaction()
#line default
#line 11 "Macro=CSeriesList.Clone"
					;

				try
				{
					
#line 14 "Macro=CSeriesList.Clone"
					CSeriesList
#line default
#line 14 "Macro=CSeriesList.Clone"
					 clone = 
#line 14 "Macro=CSeriesList.Clone"
						Clone(target, tx)
#line default
#line 14 "Macro=CSeriesList.Clone"
						;

					
#line 16 "Macro=CSeriesList.Clone"
					tx.Commit()
#line default
#line 16 "Macro=CSeriesList.Clone"
					;

					return 
#line 17 "Macro=CSeriesList.Clone"
						clone
#line default
#line 17 "Macro=CSeriesList.Clone"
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
#line 8 "Macro=CSeriesList.Clone.Tx"
		target
#line default
#line 8 "Macro=CSeriesList.Clone.Tx"
		, System.Data.IDbTransaction
#line 8 "Macro=CSeriesList.Clone.Tx"
		txOrNull
#line default
#line 8 "Macro=CSeriesList.Clone.Tx"
		)
		{
			
#line 10 "Macro=CSeriesList.Clone.Tx"
			CSeriesList
#line default
#line 10 "Macro=CSeriesList.Clone.Tx"
			 __source = this;

			
#line 12 "Macro=CSeriesList.Clone.Tx"
			CSeriesList
#line default
#line 12 "Macro=CSeriesList.Clone.Tx"
			 __result = new 
#line 12 "Macro=CSeriesList.Clone.Tx"
				CSeriesList
#line default
#line 12 "Macro=CSeriesList.Clone.Tx"
				(Count);

			
#line 13 "Macro=CSeriesList.Clone.Tx"
			foreach(
#line default
#line 13 "Macro=CSeriesList.Clone.Tx"
			CSeries
#line 13 "Macro=CSeriesList.Clone.Tx"
			 __each in 
#line 13 "Macro=CSeriesList.Clone.Tx"
			__source
#line default
#line 13 "Macro=CSeriesList.Clone.Tx"
			)
			{
				 __result.
#line 14 "Macro=CSeriesList.Clone.Tx"
						Add(__each.Clone(target, txOrNull))
#line default
#line 14 "Macro=CSeriesList.Clone.Tx"
						;

			}

			return 
#line 17 "Macro=CSeriesList.Clone.Tx"
				__result
#line default
#line 17 "Macro=CSeriesList.Clone.Tx"
				;

		}

		#endregion

#line 2 "Macro=CSeriesList.ExportToCSV"
		#region ExportToCSV

		public void ExportToCsv(HttpResponse response)
		{
			ExportToCsv(response, "Series.csv");
		}

		public void ExportToCsv(HttpResponse response, string fileName)
		{
			// The response is prepared for a CSV download before anything is written. End stops
			// the request after the flush, so nothing more can be written.
			CDataSrc.ExportToCsv(response, fileName);

			StreamWriter sw = new StreamWriter(response.OutputStream);
			ExportToCsv(sw);
			sw.Flush();

			response.End();
		}

		public void ExportToCsv(string filePath)
		{
			// The writer is closed only on success, so an exception while writing leaves the file
			// handle open until finalisation.
			StreamWriter sw = new StreamWriter(filePath);
			ExportToCsv(sw);
			sw.Close();
		}

		protected void ExportToCsv(StreamWriter sw)
		{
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
#line default
#line 49 "Macro=CSeriesList.ExportToCSV"
			CSeries
#line 49 "Macro=CSeriesList.ExportToCSV"
			 each in 
#line 49 "Macro=CSeriesList.ExportToCSV"
			this
#line default
#line 49 "Macro=CSeriesList.ExportToCSV"
			)
			{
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

#line 2 "Macro=CSeriesList.Totals"
		#region Totals

		public double TotalProfit
		{
			get
			{
				
#line 6 "Macro=CSeriesList.Totals"
				double
#line default
#line 6 "Macro=CSeriesList.Totals"
				 result = 0.0;

				foreach(
#line default
#line 7 "Macro=CSeriesList.Totals"
				CSeries
#line 7 "Macro=CSeriesList.Totals"
				 each in 
#line 7 "Macro=CSeriesList.Totals"
				this
#line default
#line 7 "Macro=CSeriesList.Totals"
				)
					result +=
#line default
#line 8 "Macro=CSeriesList.Totals"
						each.Datas.SimulatedProfit
#line 8 "Macro=CSeriesList.Totals"
						;

				return 
#line 9 "Macro=CSeriesList.Totals"
					result
#line default
#line 9 "Macro=CSeriesList.Totals"
					;

			}
		}

		public double AverageAnnualisedReturns
		{
			get
			{
				
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				double
#line default
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				 result = 0.0;

				foreach(
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				CSeries
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				 each in 
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				this
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				)
					result +=
#line default
#line 6 "Macro=CSeriesList.StatisticAdjustments"
						each.Datas.AnnualisedReturns
#line 6 "Macro=CSeriesList.StatisticAdjustments"
						;

				// Plain mean over series, not weighted by length. On an empty list this is 0 / 0,
				// which gives NaN.
				return result /
#line 7 "Macro=CSeriesList.StatisticAdjustments"
					Count
#line default
#line 7 "Macro=CSeriesList.StatisticAdjustments"
					;

			}
		}

		public double TotalReturns
		{
			get
			{
				// The return is relative to the unleveraged pool, START for each series.
				return TotalProfit / PoolReal;
			}
		}

		public TimeSpan TimeSpan
		{
			get
			{
				DateTime max = MaxDate;
				// One day is added so the span counts both end days. From and To on the same day
				// give 1 day, not 0.
				max = max.AddDays(1.0);
				return max.Subtract(MinDate);
			}
		}

		public int TotalDays
		{
			get
			{
				return (
#line default
#line 9 "Macro=CSeriesList.StatisticAdjustments"
				Count
#line 9 "Macro=CSeriesList.StatisticAdjustments"
				) == 0 ? 0 : (int) TimeSpan.TotalDays;
			}
		}

		public double AnnualisedReturns
		{
			get
			{
				// Compound annualisation over the calendar span. For example, a 10% return over
				// 730 days gives 1.1^(365/730) - 1, about 4.88%. On an empty list, MinDate is the
				// maximum DateTime and MaxDate is the minimum, so the span is negative.
				return Math.Pow(TotalReturns + 1.0, 365.0 / TimeSpan.TotalDays) - 1.0;
			}
		}

		public double AverageExposure
		{
			get
			{
				
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				double
#line default
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				 result = 0.0;

				foreach(
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				CSeries
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				 each in 
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				this
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				)
					result +=
#line default
#line 6 "Macro=CSeriesList.StatisticAdjustments"
						each.AverageExposure
#line 6 "Macro=CSeriesList.StatisticAdjustments"
						;

				return result /
#line 7 "Macro=CSeriesList.StatisticAdjustments"
					Count
#line default
#line 7 "Macro=CSeriesList.StatisticAdjustments"
					;

			}
		}

		public DateTime MinDate
		{
			get
			{
				
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				DateTime
#line default
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				 result = DateTime.MaxValue;

				foreach(
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				CSeries
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				 each in 
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				this
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				)
					if(
#line 6 "Macro=CSeriesList.StatisticAdjustments"
					each.From < result && each.From != DateTime.MinValue
#line default
#line 6 "Macro=CSeriesList.StatisticAdjustments"
					)
						
#line 7 "Macro=CSeriesList.StatisticAdjustments"
						result = 
#line 7 "Macro=CSeriesList.StatisticAdjustments"
							each.From
#line default
#line 7 "Macro=CSeriesList.StatisticAdjustments"
							;

				return 
#line 8 "Macro=CSeriesList.StatisticAdjustments"
					result
#line default
#line 8 "Macro=CSeriesList.StatisticAdjustments"
					;

			}
		}

		public DateTime MaxDate
		{
			get
			{
				
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				DateTime
#line default
#line 4 "Macro=CSeriesList.StatisticAdjustments"
				 result = DateTime.MinValue;

				foreach(
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				CSeries
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				 each in 
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				this
#line default
#line 5 "Macro=CSeriesList.StatisticAdjustments"
				)
					if(
#line 6 "Macro=CSeriesList.StatisticAdjustments"
					each.To > result
#line default
#line 6 "Macro=CSeriesList.StatisticAdjustments"
					)
						
#line 7 "Macro=CSeriesList.StatisticAdjustments"
						result = 
#line 7 "Macro=CSeriesList.StatisticAdjustments"
							each.To
#line default
#line 7 "Macro=CSeriesList.StatisticAdjustments"
							;

				return 
#line 8 "Macro=CSeriesList.StatisticAdjustments"
					result
#line default
#line 8 "Macro=CSeriesList.StatisticAdjustments"
					;

			}
		}

		double _maxTotalExposure = double.NaN;
		public double MaxTotalExposure
		{
			get
			{
				if(double.IsNaN(_maxTotalExposure))
				{
					
#line 9 "Macro=CSeriesList.StatisticAdjustments"
					double
#line default
#line 9 "Macro=CSeriesList.StatisticAdjustments"
					 result = 0.0;

					foreach(
#line default
#line 10 "Macro=CSeriesList.StatisticAdjustments"
					double
#line 10 "Macro=CSeriesList.StatisticAdjustments"
					 x in 
#line 10 "Macro=CSeriesList.StatisticAdjustments"
					TotalExposure
#line default
#line 10 "Macro=CSeriesList.StatisticAdjustments"
					)
						
#line 11 "Macro=CSeriesList.StatisticAdjustments"
						result = 
#line default
#line 11 "Macro=CSeriesList.StatisticAdjustments"
						Math.
#line 11 "Macro=CSeriesList.StatisticAdjustments"
						Max(
#line 11 "Macro=CSeriesList.StatisticAdjustments"
						result, x
#line 11 "Macro=CSeriesList.StatisticAdjustments"
						);


					// The daily exposure figures are scaled by LEVERAGE here and in
					// AverageTotalExposure, but not in TotalExposure itself.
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
					
#line 17 "Macro=CSeriesList.StatisticAdjustments"
					double
#line default
#line 17 "Macro=CSeriesList.StatisticAdjustments"
					 result = 0.0;

					foreach(
#line default
#line 18 "Macro=CSeriesList.StatisticAdjustments"
					double
#line 18 "Macro=CSeriesList.StatisticAdjustments"
					 x in 
#line 18 "Macro=CSeriesList.StatisticAdjustments"
					TotalExposure
#line default
#line 18 "Macro=CSeriesList.StatisticAdjustments"
					)
						
#line 19 "Macro=CSeriesList.StatisticAdjustments"
						result += 
#line default
#line 19 "Macro=CSeriesList.StatisticAdjustments"
						x
#line default
#line 19 "Macro=CSeriesList.StatisticAdjustments"
						;


					// The average is over the days that had data, not over TotalDays.
					_averageTotalExposure = CSimulation.LEVERAGE * result /
#line 21 "Macro=CSeriesList.StatisticAdjustments"
						TotalExposure.Count
#line default
#line 21 "Macro=CSeriesList.StatisticAdjustments"
						;
				}

				return _averageTotalExposure;
			}
		}

		List<double> _totalExposure = null;

		private List<double> TotalExposure
		{
			get
			{
				// The cached list is built only once and is never cleared. Adding or removing
				// series after the first read leaves it stale. The same holds for Totals, Dates,
				// Months, Quarters, the win and loss counts, the high and low, and Ids.
				if(null == _totalExposure)
				{
					
#line 52 "Macro=CSeriesList.StatisticAdjustments"
					lock(
#line default
#line 52 "Macro=CSeriesList.StatisticAdjustments"
					this
#line default
#line 52 "Macro=CSeriesList.StatisticAdjustments"
					)
					{
						_totalExposure = new List<double>(TotalDays);


						for(
#line 57 "Macro=CSeriesList.StatisticAdjustments"
						DateTime cur = MinDate
#line default
#line 57 "Macro=CSeriesList.StatisticAdjustments"
						; cur <= MaxDate; cur = cur.AddDays(1.0))
						{
							
#line 59 "Macro=CSeriesList.StatisticAdjustments"
							double
#line default
#line 59 "Macro=CSeriesList.StatisticAdjustments"
							 total = 0.0;

							bool atLeastOne = false;
							foreach(
#line default
#line 61 "Macro=CSeriesList.StatisticAdjustments"
							CSeries
#line 61 "Macro=CSeriesList.StatisticAdjustments"
							 each in 
#line 61 "Macro=CSeriesList.StatisticAdjustments"
							this
#line default
#line 61 "Macro=CSeriesList.StatisticAdjustments"
							)
							{
								
#line 63 "Macro=CSeriesList.StatisticAdjustments"
								CData
#line default
#line 63 "Macro=CSeriesList.StatisticAdjustments"
								 data = 
#line 63 "Macro=CSeriesList.StatisticAdjustments"
									each.Datas.GetByDate(cur)
#line default
#line 63 "Macro=CSeriesList.StatisticAdjustments"
									;

								if(null != data)
								{
									atLeastOne = true;

									
#line 67 "Macro=CSeriesList.StatisticAdjustments"
									total += data.Exposure
#line default
#line 67 "Macro=CSeriesList.StatisticAdjustments"
										;


								}
							}


							// The exposure is divided by the whole series count, not by the number
							// of series with data that day. For example, three series where only
							// one has exposure 0.6 on a day give 0.2 for that day.
							total /= 
#line 72 "Macro=CSeriesList.StatisticAdjustments"
								Count
#line default
#line 72 "Macro=CSeriesList.StatisticAdjustments"
								;

							if(atLeastOne)
								_totalExposure.
#line 75 "Macro=CSeriesList.StatisticAdjustments"
									Add(total)
#line default
#line 75 "Macro=CSeriesList.StatisticAdjustments"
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
				return AverageAnnualisedReturns / AverageExposure;
			}
		}

		public double ExposureAdjustedNetReturns
		{
			get
			{
				return AnnualisedReturns / AverageTotalExposure;
			}
		}

		List<double> _totals = null;
		List<DateTime> _dates = null;

		public 
#line 5 "Macro=CSeriesList.Totals"
			List<double>
#line default
#line 5 "Macro=CSeriesList.Totals"
			 Totals
		{
			get
			{
				if(null == _totals)
				{
					
#line 9 "Macro=CSeriesList.Totals"
					// Unlike Months and Quarters, there is no second null check inside the lock.
					// _totals is assigned before it is filled, so another thread can see a list
					// that is not yet complete.
					lock(
#line default
#line 9 "Macro=CSeriesList.Totals"
					this
#line default
#line 9 "Macro=CSeriesList.Totals"
					)
					{
						_totals = new 
#line 11 "Macro=CSeriesList.Totals"
							List<double>
#line default
#line 11 "Macro=CSeriesList.Totals"
							(TotalDays);

						_dates = new 
#line 12 "Macro=CSeriesList.Totals"
							List<DateTime>
#line default
#line 12 "Macro=CSeriesList.Totals"
							(TotalDays);


						// The walk goes day by day from MinDate to MaxDate inclusive. A day is
						// recorded only if at least one series has data on it, so Totals and Dates
						// stay aligned index for index, and weekends or gaps with no data in any
						// series are skipped.
						for(
#line 14 "Macro=CSeriesList.Totals"
						DateTime cur = MinDate
#line default
#line 14 "Macro=CSeriesList.Totals"
						; cur <= MaxDate; cur = cur.AddDays(1.0))
						{
							
#line 16 "Macro=CSeriesList.Totals"
							double
#line default
#line 16 "Macro=CSeriesList.Totals"
							 total = 0.0;

							bool atLeastOne = false;
							foreach(
#line default
#line 18 "Macro=CSeriesList.Totals"
							CSeries
#line 18 "Macro=CSeriesList.Totals"
							 each in 
#line 18 "Macro=CSeriesList.Totals"
							this
#line default
#line 18 "Macro=CSeriesList.Totals"
							)
							{
								
#line 20 "Macro=CSeriesList.Totals"
								CData
#line default
#line 20 "Macro=CSeriesList.Totals"
								 data = 
#line 20 "Macro=CSeriesList.Totals"
									each.Datas.GetByDate(cur)
#line default
#line 20 "Macro=CSeriesList.Totals"
									;

								if(null != data)
								{
									
#line 23 "Macro=CSeriesList.Totals"
									total += data.SimulatedTotal
#line default
#line 23 "Macro=CSeriesList.Totals"
										;

									atLeastOne = true;
								}
								else
								{
									// A series with no data on this day still adds to the day's
									// total. Before it starts, or when it has no data at all, it
									// adds the leveraged starting stake. After it ends, or in a
									// gap, it adds its last total. So a series that has not
									// started counts as START * LEVERAGE, for example 1000 * 2 =
									// 2000 per series.
									if(cur < each.From || (0 == each.Datas.Count))
										total += CSimulation.START * CSimulation.LEVERAGE;
									else
										total += each.Datas.Last.SimulatedTotal;
								}
							}

							if(atLeastOne)
							{
								_totals.
#line 36 "Macro=CSeriesList.Totals"
									Add(total)
#line default
#line 36 "Macro=CSeriesList.Totals"
									;

								_dates.
#line 37 "Macro=CSeriesList.Totals"
									Add(cur)
#line default
#line 37 "Macro=CSeriesList.Totals"
									;

							}

						}


					}
				}

				return _totals;
			}
		}

		public 
#line 8 "Macro=CSeriesList.Totals"
			List<DateTime>
#line default
#line 8 "Macro=CSeriesList.Totals"
			 Dates
		{
			get
			{
				// Reading Totals fills _dates as a side effect. The assignment only forces that to
				// happen.
				if(null == _dates)
					_totals = Totals;
				return _dates;
			}
		}

		List<DateTime> _months = null;

		public 
#line 5 "Macro=CSeriesList.MonthQuarterAdjustments"
			List<DateTime>
#line default
#line 5 "Macro=CSeriesList.MonthQuarterAdjustments"
			 Months
		{
			get
			{
				if(null == _months)
				{
					
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					lock(
#line default
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					this
#line default
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					)
					{
						if(null == _months)
						{
							_months = new 
#line 12 "Macro=CSeriesList.MonthQuarterAdjustments"
								List<DateTime>
#line default
#line 12 "Macro=CSeriesList.MonthQuarterAdjustments"
								();

							
#line 13 "Macro=CSeriesList.MonthQuarterAdjustments"
							DateTime
#line default
#line 13 "Macro=CSeriesList.MonthQuarterAdjustments"
							 lastDate = DateTime.MinValue;
							foreach(
#line default
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							DateTime
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							 each in 
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							Dates
#line default
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							)
							{
								// A date is kept whenever its month differs from the last kept
								// date's month. That gives the first trading day of each month, as
								// long as Dates is in ascending order.
								if(lastDate == DateTime.MinValue || lastDate.Month != each.Month)
								{
									lastDate = each;

									_months.
#line 18 "Macro=CSeriesList.MonthQuarterAdjustments"
										Add(each)
#line default
#line 18 "Macro=CSeriesList.MonthQuarterAdjustments"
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

		public 
#line 5 "Macro=CSeriesList.MonthQuarterAdjustments"
			List<DateTime>
#line default
#line 5 "Macro=CSeriesList.MonthQuarterAdjustments"
			 Quarters
		{
			get
			{
				if(null == _quarters)
				{
					
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					lock(
#line default
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					this
#line default
#line 9 "Macro=CSeriesList.MonthQuarterAdjustments"
					)
					{
						if(null == _quarters)
						{
							_quarters = new 
#line 12 "Macro=CSeriesList.MonthQuarterAdjustments"
								List<DateTime>
#line default
#line 12 "Macro=CSeriesList.MonthQuarterAdjustments"
								();

							
#line 13 "Macro=CSeriesList.MonthQuarterAdjustments"
							DateTime
#line default
#line 13 "Macro=CSeriesList.MonthQuarterAdjustments"
							 lastDate = DateTime.MinValue;
							foreach(
#line default
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							DateTime
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							 each in 
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							Months
#line default
#line 14 "Macro=CSeriesList.MonthQuarterAdjustments"
							)
							{
								// The first month is always kept. After that, only months 3, 6, 9
								// and 12 are kept, for example Jan, Mar, Jun, Sep, Dec.
								if(lastDate == DateTime.MinValue || 0 == (each.Month % 3))
								{
									lastDate = each;

									_quarters.
#line 18 "Macro=CSeriesList.MonthQuarterAdjustments"
										Add(each)
#line default
#line 18 "Macro=CSeriesList.MonthQuarterAdjustments"
										;

								}
							}
						}
					}
				}

				return _quarters;
			}
		}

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
				// Length is the number of recorded days, not the number of series. On an empty
				// list the days are 0, so these ratios divide by zero.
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

		void DoCount()
		{
			// On an empty list the counters stay at int.MinValue, so Wins, Losses and Flat return
			// int.MinValue. Each read of them calls DoCount again.
			if(0 == Count)
				return;

			
#line 22 "Macro=CSeriesList.Totals"
			lock(
#line default
#line 22 "Macro=CSeriesList.Totals"
			this
#line default
#line 22 "Macro=CSeriesList.Totals"
			)
			{
				_wins = 0;
				_losses = 0;
				_flat = 0;

				double last = double.NaN;
				foreach(
#line default
#line 29 "Macro=CSeriesList.Totals"
				double
#line 29 "Macro=CSeriesList.Totals"
				 x in 
#line 29 "Macro=CSeriesList.Totals"
				Totals
#line default
#line 29 "Macro=CSeriesList.Totals"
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

		void DoHighLow()
		{
			// On an empty list the low and high stay NaN, so Low and High return NaN. Each read of
			// them calls DoHighLow again.
			if(0 == Count)
				return;

			
#line 8 "Macro=CSeriesList.Totals"
			lock(
#line default
#line 8 "Macro=CSeriesList.Totals"
			this
#line default
#line 8 "Macro=CSeriesList.Totals"
			)
			{
				_low = double.PositiveInfinity;
				// The high starts at zero, not negative infinity, so if every total is zero or
				// below, High stays at zero.
				_high = 0.0;

				foreach(
#line 12 "Macro=CSeriesList.Totals"
				double
#line 12 "Macro=CSeriesList.Totals"
				 x in 
#line 12 "Macro=CSeriesList.Totals"
				Totals
#line default
#line 12 "Macro=CSeriesList.Totals"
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

#line 2 "Macro=CSeriesList.SpecializedConstructors.Protected"
#line default
#line 4 "Macro=CSeriesList.SpecializedConstructors.Protected"

		public CSeriesList()
		{
		}

		public CSeriesList(int capacity) : base(capacity)
		{
		}

		public CSeriesList(CSeriesList list) : base(list.Count)
		{
			foreach (
#line default
#line 12 "Macro=CSeriesList.SpecializedConstructors.Protected"
			CSeries
#line default
#line 12 "Macro=CSeriesList.SpecializedConstructors.Protected"
			 each in list)
				this.Add(each);
		}

		public CSeriesList(IList
#line default
#line 15 "Macro=CSeriesList.SpecializedConstructors.Protected"
			 list) : base(list.Count)
		{
			foreach(CSeries each in list)
				this.Add(each);
		}

#line 2 "Macro=CSeriesList.TopBottomPage.AtClass"
		public CSeriesList Top(int count)
		{
			// When count is at least Count, this returns this same list, not a copy. Bottom and
			// Page always return new lists.
			return (this.Count > count) ? this.Page(count, 0) : this;
		}

		public CSeriesList Bottom(int count)
		{
			// Count is clamped so GetRange stays in range. A negative count still throws.
			if(count > this.Count)
				count = this.Count;

			return new CSeriesList(this.GetRange(Count - count, count));
		}

		public CSeriesList Page(int pageSize, int pageIndex)
		{
			return new CSeriesList(
				Framework.CUtilities.Page(this, pageSize, pageIndex));
		}

#line 2 "Macro=CSeriesList.SetSameValue.AtClass"
		public bool HaveSameValue(string propertyName)
		{
			return Framework.CReflection.HaveSameValue(this, propertyName);
		}

		public void SetSameValue(string propertyName, object value)
		{
			Framework.CReflection.SetSameValue(this, propertyName, value);
		}

#line 2 "Macro=CSeriesList.Sorting"
		public CSeriesList SortBy(
#line 3 "Macro=CSeriesList.Sorting"
			string
#line default
#line 3 "Macro=CSeriesList.Sorting"
			 propertyName)
		{
			return SortBy(propertyName, false);
		}

		public CSeriesList SortBy(
#line default
#line 6 "Macro=CSeriesList.Sorting"
			string
#line 6 "Macro=CSeriesList.Sorting"
			 propertyName,
#line 6 "Macro=CSeriesList.Sorting"
			bool
#line 6 "Macro=CSeriesList.Sorting"
			 descending)
		{
			CSeriesList result = new CSeriesList(this);
			if(0 == Count)
				return result;

			// The original list is passed to the comparer, while the copy is the one that is
			// sorted, so this list keeps its order.
			result.Sort(new CSeriesList_SortBy(propertyName, descending, this));
			return result;
		}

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

#line 2 "Macro=CSeriesList.Save.ToDB"
		#region Save

		/// <summary>
		/// Save all items in the list. All item classes must be same type.
		/// </summary>
		public void SaveAll()
		{
			if(this.Count > 0)
			{
				// The data source of the first item is used for the whole list. Nothing is saved
				// when the list is empty.
				SaveAll(this[0].DataSrc);
			}
		}

#line 1 "Macro=CSeriesList.DeleteAll.Proc"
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
#line 1 "Macro=CSeriesList.Save.All.Proc"
		#region SaveAll (target)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// </summary>
		public void SaveAll(CDataSrc dataSrc)
		{
			dataSrc.BulkSave(this);
		}
		#endregion

#line 1 "Macro=CSeriesList.Delete.All.Proc"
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
#line 1 "Macro=CSeriesList.Save.All.Tx.Proc"
		#region SaveAll (tx)

		/// <summary>
		/// Save all items in this list. All item classes must be same type.
		/// </summary>
		public void SaveAll(
			IDbTransaction txOrNull)
		{
			foreach(CSeries each in this)
			{
				each.Save(txOrNull);
			}
		}
		#endregion
#line 1 "Macro=CSeriesList.Delete.All.Tx.Proc"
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
#line 1 "Macro=CSeriesList.Save.All.txIsolation.Proc"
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

#line 1 "Macro=CSeriesList.Delete.All.txIsolation.Proc"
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
#line 1 "Macro=CSeriesList.Save.All.txIsolation.target.Proc"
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

#line 1 "Macro=CSeriesList.Delete.All.txIsolation.target.Proc"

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

#line 2 "Macro=CSeriesList.Load.Specify.Methods"
		#region Load methods

		#region Ids

		public List<int> Ids
		{
			get
			{
				// The id list is cached on the first read and is not updated by Add or Remove.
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
			CSeriesList result = new CSeriesList(ids.Count);
			
			// The lookup runs twice for each id. Ids not in the list are skipped, and duplicate
			// ids add the same series again.
			foreach(int each in ids)
				if(null != GetById(each))
					result.Add(GetById(each));

			return result;
		}

		#endregion

		#endregion

#line 2 "Macro=CSeriesList.Properties.Specify.Methods"
		/// 
		/// <exclude/>
		///
		public new void Add(CSeries item)
		{
			// The index is updated only if it already exists, and the first series with a given id
			// wins. The Index getter rebuilds it whenever its size differs from Count.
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
#line 2 "Macro=CSeriesList.GetById.Method"
		#region GetById

		public CSeries GetById(int seriesId)
		{
			CSeries result = null;
			
			Index.TryGetValue(seriesId, out result);
			
			return result;
		}

		#endregion
#line 2 "Macro=CSeriesList.Index.Property"
		private Dictionary<int, CSeries>
			 Index
		{
			get
			{
				// If the length of the index list is different than the number of
				// items in the collection, the index list is out of date.
				if(null != _index && _index.Count == this.Count)
					return _index;

				_index = new Dictionary<int, CSeries>(Count);

				foreach(CSeries each in this)
				{
					_index[each.SeriesId] = each;
				}

				return _index;
			}
		}

#line default

#line 24 "Macro=CSeriesList.summary"
	}
}
