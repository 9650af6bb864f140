using System;
using System.Data;
using System.Xml;
using Framework;

namespace SchemaTrading
{
	public partial class CSeries
	{
		#region Construction

		/// <summary>
		/// default ctor
		/// </summary>
		public CSeries()
			: base()
		{
		}

		/// <summary>
		/// ctor for covariant dataSrc
		/// </summary>
		public CSeries(CDataSrc dataSrc)
			: base(dataSrc)
		{
		}

		/// <summary>
		/// ctor for loading object from db if it exists or saving new instance if not
		/// </summary>
		protected internal CSeries(int seriesId)
			: base(
			#region boilerplate
			seriesId
			#endregion
			)
		{
		}

		/// <summary>
		/// ctor for ds param
		/// </summary>
		protected internal CSeries(CDataSrc dataSrc, int seriesId)
			: base(
			#region boilerplate
			dataSrc, seriesId
			#endregion
			)
		{
		}

		/// <summary>
		/// ctor for ds & sqltx params
		/// </summary>
		protected internal CSeries(CDataSrc dataSrc, int seriesId, IDbTransaction txOrNull)
			: base(
			#region boilerplate
			dataSrc, seriesId, txOrNull
			#endregion
			)
		{
		}

		/// <summary>
		/// custom init for custom ctors
		/// </summary>
		protected override void InitValues_Custom()
		{
			// Gives new series a usable point size instead of int.MinValue decimal places.
			_seriesDecimalPlaces = DEFAULT_DP;
		}

		/// <summary>
		/// provides the object context in which to do sql things
		/// this is a required method, serving the purpose of replacing
		/// what was formerly a static variable in the CBase implementation
		/// </summary>
		protected override CDataSrc DefaultDataSrc()
		{
			return CDataSrc.Default;
		}

		#endregion

		#region Custom storage

		/// <summary>
		/// Read from the shared data cache on each call; every statistic property below recomputes
		/// from this list, so repeated reads re-query the cache.
		/// </summary>
		public CDataList Datas { get { return CData.Cache.GetBySeriesId(SeriesId); } }
		protected CDataList Datas_(IDbTransaction tx) { return (new CData(DataSrc)).SelectBySeriesId(SeriesId, tx); }
		/// <summary>
		/// 0.1 raised to the number of decimal places, e.g. 2 gives 0.01.
		/// </summary>
		public double SeriesPointSize { get { return Math.Pow(0.1, SeriesDecimalPlaces); } }
		public double MeanPointValue { get { return SeriesPointSize / Datas.MeanClosing; } }
		public int Length { get { return Datas.Count; } }
		public DateTime From { get { return Datas.MinDate; } }
		public DateTime To { get { return Datas.MaxDate; } }
		public double Total { get { return Datas.SimulatedTotal; } }
		public double Profit { get { return Datas.SimulatedProfit; } }
		public double Returns { get { return Datas.SimulatedReturns; } }
		public double AnnualisedReturns { get { return Datas.AnnualisedReturns; } }
		public double AverageExposure { get { return Datas.AverageExposure; } }
		public double MaxExposure { get { return Datas.MaxExposure; } }
		public double ExposureAdjustedReturns { get { return Datas.ExposureAdjustedReturns; } }
		public double StdDevClosing { get { return Datas.StdDevClosing; } }
		public double MeanClosing { get { return Datas.MeanClosing; } }
		public double VolatilityClosing { get { return Datas.VolatilityClosing; } }
		public int Wins { get { return Datas.Wins; } }
		public int Losses { get { return Datas.Losses; } }
		public int Flat { get { return Datas.Flat; } }
		public double Low { get { return Datas.Low; } }
		public double High { get { return Datas.High; } }

		#endregion

		#region Custom Delete

		/// <summary>
		/// overrides base.Delete to add support for delete-cascade
		/// </summary>
		public override void Delete(IDbTransaction txOrNull)
		{
			// default to fast direct sql
			if (txOrNull == null)
				BulkDelete(this);
			else {
				// Child data rows are deleted before the series so the series row is not removed
				// while rows still point to it.
				Datas_(txOrNull).DeleteAll(txOrNull);
				base.Delete(txOrNull);
			}
		}

		#endregion

		#region Cache

		private static CSeriesList LoadCache()
		{
			return new CSeries().SelectAll();
		}

		/// <summary>
		/// Sorts before storing, so any list cached this way keeps the name order the cache code
		/// assumes.
		/// </summary>
		private static void SetCache(string key, CSeriesList value)
		{
			if (null != value)
				value.Sort();
			CCache.Set(key, value);
		}

		private CSeries CacheGetById(CSeriesList list)
		{
			return list.GetById(this.SeriesId);
		}

		#endregion

		#region Clone

		/// <summary>
		/// renders a copy of the source object - computing the primary key
		/// if applicable - optionally within the context of an external
		/// sql transaction. the caller is responsible for calling Save() one time
		/// sometime soon after getting back the object if it has not yet been inserted
		/// </summary>
		public CSeries Clone(CDataSrc target, IDbTransaction txOrNull)
		{
			// The clone has no id yet; saving here assigns it, so the caller gets back a stored
			// row.
			CSeries clone = new CSeries(this, target);
			clone.Save(txOrNull);	// required
			return clone;
		}

		#endregion

		#region Xml

		protected override void ToXml_Custom(XmlWriter w)
		{
		}

		#endregion
	}
}
