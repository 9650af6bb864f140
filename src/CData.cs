using System;
using System.Data;
using System.Xml;
using Framework;
namespace SchemaTrading {
	[Serializable]
	public class CData : CBaseDynamic, IComparable<CData> {
		/// <summary>
		/// These constants hide the base-class members of the same names, and the base reads them
		/// through the overridden properties below.
		/// </summary>
		public new const string TABLE_NAME = "tblData";
		public new const string VIEW_NAME  = "";
		public new const string ORDER_BY_COLS = "DataDate";
		public new const string SORTING_COLUMN = ""; // "" for none
		public new const string PRIMARY_KEY_NAME = "DataId";
		/*autogen: instance properties*/
		private double _atr = double.NaN;
		/*autogen: instance properties*/
		protected int _dataId;
		protected int _dataSeriesId;
		protected DateTime _dataDate;
		protected double _dataOpen;
		protected double _dataHigh;
		protected double _dataLow;
		protected double _dataClose;
		private CData _prev;
		private CData _next;
		private CSimulation _simulation;
		#region Use for tool only, not important for simulation
		public static int PERIOD_ADX = 14;
		public static int PERIOD_DM = 14;
		public static int PERIOD_TR = 14;
		/// <summary>
		/// The smoothing factor is 2/(1+period). With period 14 that is 2/15, about 0.1333, and the
		/// matching BETA is about 0.8667. Changing a PERIOD_ value changes every average that is
		/// computed after the change.
		/// </summary>
		public static double ALPHA_ADX { get { return (2.0 / (1.0 + PERIOD_ADX)); } }
		public static double ALPHA_DM { get { return (2.0 / (1.0 + PERIOD_DM)); } }
		public static double ALPHA_TR { get { return (2.0 / (1.0 + PERIOD_TR)); } }
		public static double BETA_ADX { get { return (1.0 - ALPHA_ADX); } }
		public static double BETA_DM { get { return (1.0 - ALPHA_DM); } }
		public static double BETA_TR { get { return (1.0 - ALPHA_TR); } }
		public static double STOP_RATIO = 1.5;
		public static double MIN_ADX = 15;
		public static double MIN_ADX_CHANGE = 1;
		public static DateTime FROM_DATE = DateTime.MinValue;
		public static DateTime TO_DATE = DateTime.MinValue;
		private double _adx = double.NaN;
		/// <summary>
		/// This is STOP_RATIO times the ATR. An ATR of 2 gives a StopLoss of 3, so a high of 50
		/// puts StopLong at 47 and a low of 45 puts StopShort at 48.
		/// </summary>
		public double StopLoss { get { return STOP_RATIO * AverageTrueRange; } }
		public double StopLong { get { return DataHigh-StopLoss; } }
		public double StopShort { get { return DataLow + StopLoss; } }
		private double _plusDI = double.NaN;
		private double _minusDI = double.NaN;
		private double _emaPlusDm = double.NaN;
		private double _emaMinusDm = double.NaN;
		public double ADX { 
			get {
				if( double.IsNaN(_adx) ) {
					// Each bar smooths ADX over the one before it, so the first read on a late bar
					// recurses back through the whole Prev chain, and the result is kept in _adx.
					// ADX_Item is a ratio from 0 to 1, and the factor of 100 puts ADX on a 0 to
					// 100 scale. With period 14, alpha is 2/15 (about 0.1333), so an ADX_Item of
					// 0.3 after a previous ADX of 20 gives 0.1333 * 30 + 0.8667 * 20, about 21.3.
					if( null != Prev ) _adx = ALPHA_ADX * 100 * ADX_Item + BETA_ADX * Prev.ADX;
					else if( null == Next || 0 == Prior.Count ) return 0;
					else return Prior.Last.ADX;
				}
				return _adx; 
			} 
		}
		/// <summary>
		/// When both DI values are 0, this is 0/0 and gives NaN.
		/// </summary>
		public double ADX_Item { get { return Math.Abs(PlusDI - MinusDI) / (PlusDI + MinusDI); } }
		/// <summary>
		/// The rise must be strictly more than MIN_ADX_CHANGE. With the default of 1, a move from
		/// 20 to 21 does not count, but a move from 20 to 21.5 does.
		/// </summary>
		public bool ADXIsRising { get { return Prev!=null && !double.IsNaN(Prev.ADX) && ADX>Prev.ADX && ADX-Prev.ADX>MIN_ADX_CHANGE; } }
		/// <summary>
		/// This is the smoothed +DM divided by the smoothed true range. NaN marks it as not yet
		/// computed, so after the first read the value stays fixed until ClearAllCalcs runs.
		/// </summary>
		public double PlusDI { get { if( double.IsNaN(_plusDI) ) _plusDI = ExponentialMovingAverage_PlusDM / AverageTrueRange;  return _plusDI; } }
		public double MinusDI { get { if( double.IsNaN(_minusDI) ) _minusDI = ExponentialMovingAverage_MinusDM / AverageTrueRange;  return _minusDI; } }
		/// <summary>
		/// Only the larger of the two moves counts, and only when it is positive. A high of 52
		/// after 50 and a low of 47 after 48 give an UpMove of 2 and a DownMove of 1, so PlusDM is
		/// 2 and MinusDM is 0. A tie gives 0 for both.
		/// </summary>
		public double PlusDM { get { if( UpMove > DownMove && UpMove > 0 ) return UpMove; else return 0; } }
		public double MinusDM { get { if( DownMove > UpMove && DownMove > 0 ) return DownMove; else return 0; } }
		/// <summary>
		/// On the first bar this is NaN, and every comparison with NaN is false, so both DM values
		/// come out as 0 there.
		/// </summary>
		private double UpMove { get { return Prev == null ? double.NaN : (DataHigh - Prev.DataHigh); } }
		private double DownMove { get { return Prev == null ? double.NaN : (Prev.DataLow - DataLow); } }
		public double ExponentialMovingAverage_PlusDM {
			get {
				if( double.IsNaN(_emaPlusDm) ) {
					// A bar with no Prev is the head of the loaded chain. If it is also alone, or
					// the database has no earlier bars, the average is seeded as alpha times this
					// bar's value. Otherwise it carries on from the last earlier bar in Prior, so
					// a list that starts part way through a history keeps its smoothing.
					if( null == Prev )
						if( null == Next || 0 == Prior.Count ) _emaPlusDm = ALPHA_DM * PlusDM;
						else _emaPlusDm = Prior.Last.ExponentialMovingAverage_PlusDM;
					else _emaPlusDm = ALPHA_DM * PlusDM + BETA_DM * Prev.ExponentialMovingAverage_PlusDM;
				}	
				return _emaPlusDm;
			}
		}
		public double ExponentialMovingAverage_MinusDM {
			get {
				if( double.IsNaN(_emaMinusDm) ) {
					// Uses the same seeding rule as ExponentialMovingAverage_PlusDM, with MinusDM
					// in place of PlusDM.
					if( null == Prev ) 
						if( null == Next || 0 == Prior.Count ) _emaMinusDm = ALPHA_DM * MinusDM;
						else _emaMinusDm = Prior.Last.ExponentialMovingAverage_MinusDM;
					else _emaMinusDm = ALPHA_DM * MinusDM + BETA_DM * Prev.ExponentialMovingAverage_MinusDM;
				}
				return _emaMinusDm;
			}
		}
		public double AverageTrueRange {
			get {
				if( double.IsNaN(_atr) ) {
					// Uses the same seeding rule as the directional-movement averages. It is kept
					// in _atr, and ClearAllCalcs resets it to NaN.
					if( null == Prev ) 
						if( null == Next || 0 == Prior.Count ) _atr = ALPHA_TR * TrueRange;
						else _atr = Prior.Last.AverageTrueRange;
					else _atr = ALPHA_TR * TrueRange + BETA_TR * Prev.AverageTrueRange;
				}
				return _atr;
			}
		}
		/// <summary>
		/// With no previous bar, this is just high minus low. Otherwise a gap to the previous close
		/// widens it: a high of 10, a low of 8 and a previous close of 11 give 11 - 8 = 3.
		/// </summary>
		public double TrueRange {
			get {
				if( null == Prev ) return DataHigh - DataLow;
				else return Max(DataHigh, Prev.DataClose) - Min(DataLow, Prev.DataClose);
			}
		}
		private static double Max(double a, double b) { return a>b ? a : b; }
		private static double Min(double a, double b) { return a<b ? a : b; }
		#endregion
		/// <summary>
		/// This is the fractional change of the simulated total from the previous bar. Totals of
		/// 100 and then 103 give 0.03. It is NaN on the first bar.
		/// </summary>
		public double Returns { get { return (Prev==null || double.IsNaN(Prev.SimulatedTotal)) ? double.NaN : ((SimulatedTotal - Prev.SimulatedTotal) / Prev.SimulatedTotal); } }
		public double Exposure { get { return Simulation.Exposure; } }
		/// <summary>
		/// This is NaN unless exposure is positive, so a flat position shows as blank and never as
		/// a division by zero.
		/// </summary>
		public double ExpAdjRet { get { return Exposure > 0 ? Returns/Exposure : double.NaN; } }
		public string GetString(EData column) {
			object value = GetData(column);
			// Notes is checked before the cast because it is the only column GetData returns as an
			// object and not a double. Every other case, Outlook included, comes back boxed as a
			// double.
			if( column == EData.Notes ) 
				return Notes.ToString();
			double val = (double)value;
			// NaN marks a value that is missing or not yet available, and it is shown as an empty
			// cell.
			if( double.IsNaN(val) ) return string.Empty;
			switch(column) {
				case EData.High: 
				case EData.Low: 
				case EData.Open: 
				case EData.Close: 
				case EData.StopLong: 
				case EData.StopShort:
					// The decimal places come from the series this bar belongs to, looked up by
					// DataSeriesId through the series cache.
					return val.ToString("F" + Series.SeriesDecimalPlaces);
				
				case EData.Returns: 
				case EData.ExpAdjRet: 
				case EData.Exposure: 
					// The spaces are removed because some cultures put a space before the percent
					// sign.
					return val.ToString("P4").Replace(" ", string.Empty);

				case EData.Total: 
				case EData.Held: 
				case EData.Long: 
				case EData.Short: 
					return val.ToString("C");
				case EData.PointValue: 
					return val.ToString("C4");
				case EData.Outlook: 
					// This reverses the double conversion in GetData to recover the enum name.
					return ((EOutlook)(int)val).ToString();

				case EData.ADX: 
					return val.ToString("F1");
				case EData.TrueRange:
				case EData.PlusDM:
				case EData.MinusDM:
				case EData.LongQty:
				case EData.ShortQty:
					return val.ToString("F3");

				case EData.ATR:
				case EData.AvgPlusDM:
				case EData.AvgMinusDM:
				case EData.PlusDI:
				case EData.MinusDI:
				case EData.ADX_Item:
				case EData.StopLoss: 
					return val.ToString("F6");
				default: 
					return val.ToString();
			}
		}
		public object GetData(EData column) {
			switch(column) {
				case EData.High: return DataHigh;
				case EData.Low: return DataLow;
				case EData.Open: return DataOpen;
				case EData.Close: return DataClose;
				case EData.ADX: return ADX;
				case EData.ADX_Item: return ADX_Item;
				case EData.ATR: return AverageTrueRange;
				case EData.AvgMinusDM: return ExponentialMovingAverage_MinusDM;
				case EData.AvgPlusDM: return ExponentialMovingAverage_PlusDM;
				case EData.MinusDI: return MinusDI;
				case EData.MinusDM: return MinusDM;
				case EData.PlusDI: return PlusDI;
				case EData.PlusDM: return PlusDM;
				case EData.TrueRange: return TrueRange;
				case EData.StopLoss: return StopLoss;
				case EData.ExpAdjRet: return ExpAdjRet;
				case EData.Returns: return Returns;
				case EData.Held: return SimulatedHeld;
				case EData.Long: return SimulatedLong;
				case EData.Short: return SimulatedShort;
				case EData.Total: return SimulatedTotal;
				case EData.Notes: return Notes;
				case EData.StopLong: return StopLong;
				case EData.StopShort: return StopShort;
				// This is cast through int so the value fits the double-only path in GetString.
				case EData.Outlook: return (double)(int)Outlook;
				case EData.Exposure: return Exposure;
				case EData.ShortQty: return SimulatedShortQty;
				case EData.LongQty: return SimulatedLongQty;
				case EData.PointValue: return SimulatedPointValue;
				// Any column added to EData has to be added here, in GetPropertyName and in
				// GetString, or this throws.
				default: throw new Exception("Unknown enum for CData.GetData: " + column);
			}
		}
		/// <summary>
		/// The returned strings must match property names in this class exactly, so renaming a
		/// property means updating this list.
		/// </summary>
		public static string GetPropertyName(EData column) {
			switch(column) {
				case EData.High: return "DataHigh";
				case EData.Low: return "DataLow";
				case EData.Open: return "DataOpen";
				case EData.Close: return "DataClose";
				case EData.ADX: return "ADX";
				case EData.ADX_Item: return "ADX_Item";
				case EData.ATR: return "AverageTrueRange";
				case EData.AvgMinusDM: return "ExponentialMovingAverage_MinusDM";
				case EData.AvgPlusDM: return "ExponentialMovingAverage_PlusDM";
				case EData.MinusDI: return "MinusDI";
				case EData.MinusDM: return "MinusDM";
				case EData.PlusDI: return "PlusDI";
				case EData.PlusDM: return "PlusDM";
				case EData.TrueRange: return "TrueRange";
				case EData.StopLoss: return "StopLoss";
				case EData.ExpAdjRet: return "ExpAdjRet";
				case EData.Returns: return "Returns";
				case EData.Held: return "SimulatedHeld";
				case EData.Long: return "SimulatedLong";
				case EData.Short: return "SimulatedShort";
				case EData.Total: return "SimulatedTotal";
				case EData.Notes: return "Notes";
				case EData.StopLong: return "StopLong";
				case EData.StopShort: return "StopShort";
				case EData.Outlook: return "Outlook";
				case EData.Exposure: return "Exposure";
				case EData.ShortQty: return "SimulatedShortQty";
				case EData.LongQty: return "SimulatedLongQty";
				case EData.PointValue: return "SimulatedPointValue";
				default: throw new Exception("Unknown enum for CData.GetPropertyName: " + column);
			}
		}
		public bool Long1 { get { return PlusDI >= MinusDI; } }
		/// <summary>
		/// The threshold is inclusive here, so an ADX exactly equal to MIN_ADX passes.
		/// </summary>
		public bool Long2 { get { return ADX >= MIN_ADX; } }
		public bool Long3 { get { return ADXIsRising; } }
		public bool Long { get { return Long1 && Long2 && Long3; } }
		public bool Short1 { get { return MinusDI >= PlusDI; } }
		/// <summary>
		/// The threshold is strict here, so an ADX exactly equal to MIN_ADX does not pass.
		/// </summary>
		public bool Short2 { get { return ADX > MIN_ADX; } }
		public bool Short3 { get { return ADXIsRising; } }
		public bool Short { get { return Short1 && Short2 && Short3; } }
		public bool Stop { get { 
			// A stop needs a previous close. Without one, this is false.
			if( null == Prev || double.IsNaN(Prev.DataClose) ) return false;
			double change = DataClose - Prev.DataClose;
			// Long1 is tested first, so when the two DI values are equal the long rule applies.
			if( Long1 ) return change > StopLoss;
			else if( Short1 ) return change < -StopLoss;
			return false;
		} }
		public string GetString(EDecision column) {	return GetDecision(column).ToString(); }
		public bool GetDecision(EDecision column) {
			switch(column) {
				case EDecision.Long: return Long;
                case EDecision.Long1: return Long1;
				case EDecision.Long2: return Long2;
				case EDecision.Long3: return Long3;
				case EDecision.Short: return Short;
				case EDecision.Short1: return Short1;
				case EDecision.Short2: return Short2;
				case EDecision.Short3: return Short3;
				case EDecision.Stop: return Stop;
				default: throw new Exception("Unknown enum for CData.GetDecision: " + column);
			}
		}
		/// <summary>
		/// These texts read MIN_ADX and MIN_ADX_CHANGE at call time, so they follow any change to
		/// those statics.
		/// </summary>
		public static string GetTooltip(EDecision column) {
			switch(column) {
				case EDecision.Long: return "Long1 AND Long2 AND Long3";
                case EDecision.Long1: return "PlusDI >= MinusDI";
				case EDecision.Long2: return "ADX >= " + MIN_ADX;
				case EDecision.Long3: return "ADX is rising, and has risen by more than " + MIN_ADX_CHANGE;
				case EDecision.Short: return "Short1 AND Short2 AND Short3";
				case EDecision.Short1: return "MinusDI >= PlusDI";
				case EDecision.Short2: return "ADX > " + MIN_ADX;
				case EDecision.Short3: return "ADX is rising, and has risen by more than " + MIN_ADX_CHANGE;
				case EDecision.Stop: return "DataClose - Prev.DataClose > StopLoss";
				default: throw new Exception("Unknown enum for CData.GetDecision: " + column);
			}
		}
		public static string GetPropertyName(EDecision column) {
			switch(column) {
				case EDecision.Long: return "Long";
                case EDecision.Long1: return "Long1";
				case EDecision.Long2: return "Long2";
				case EDecision.Long3: return "Long3";
				case EDecision.Short: return "Short";
				case EDecision.Short1: return "Short1";
				case EDecision.Short2: return "Short2";
				case EDecision.Short3: return "Short3";
				case EDecision.Stop: return "Stop";
				default: throw new Exception("Unknown enum for CData.GetPropertyName: " + column);
			}
		}
		/// <summary>
		/// Every Simulated property and Notes and Outlook read through Simulation, which must be
		/// set before they are read.
		/// </summary>
		public double SimulatedHeld { get { return Simulation.Held; } }
		public double SimulatedLong { get { return Simulation.LongCv; } }
		public double SimulatedLongQty { get { return Simulation.LongQty; } }
		public double SimulatedShort { get { return Simulation.ShortCv; } }
		public double SimulatedShortQty { get { return Simulation.ShortQty; } }
		public double SimulatedTotal { get { return Simulation.Total; } }
		public double SimulatedProfit { get { return Simulation.Profit; } }
		public CNoteList Notes { get { return Simulation.Notes; } }
		public EOutlook Outlook { get { return Simulation.Outlook; } }
		public double SimulatedPointValue { get { return Simulation.PointValue; } }
		private CDataList _prior = null;
		/// <summary>
		/// This is loaded on first use and then kept for the life of the instance. It queries every
		/// earlier bar of the same series and runs DoCalcs on them, so reading an indicator on the
		/// head bar can hit the database.
		/// </summary>
		private CDataList Prior {
			get {
				if( null == _prior ) {
					_prior = SelectPrior();
					_prior.DoCalcs();
				}
				return _prior; 
			} 
		}
		public CDataList SelectPrior() { return SelectPrior(DataDate, DataSeriesId); }
		public CDataList SelectPrior(DateTime date, int seriesId) {
			CCriteriaList c = new CCriteriaList("DataSeriesId", seriesId);
			// The comparison is strictly less than, so a row with the same date as this bar is
			// never part of Prior.
			c.Add(ORDER_BY_COLS, ESign.LessThan, date);
			return SelectWhere(c);
		}
		public CSeries Series { get { return CSeries.Cache.GetById(DataSeriesId); } }
		public CData Prev { get { return _prev; } set { _prev = value; } }
		public CData Next { get { return _next; } set { _next = value; } }
		public CSimulation Simulation { get { return _simulation; } set { _simulation = value; } }
		/// <summary>
		/// DateTime.MinValue in FROM_DATE or TO_DATE means that side has no bound. Both bounds are
		/// inclusive. The cache holds rows from every series.
		/// </summary>
		private static CDataList LoadCache() {
			CCriteriaList criteria = new CCriteriaList();
			if( FROM_DATE != DateTime.MinValue ) criteria.Add(ORDER_BY_COLS, ESign.GreaterThanEq, FROM_DATE);
            if (TO_DATE != DateTime.MinValue) criteria.Add(ORDER_BY_COLS, ESign.LessThanEq, TO_DATE);
			return new CData().SelectWhere(criteria);
		}
		/// <summary>
		/// This drops all computed values and also unlinks Prev and Next. The chain must be
		/// relinked before any indicator is read again, or each bar gets seeded as if it were the
		/// first.
		/// </summary>
		public void ClearAllCalcs() {
			_adx = double.NaN;
			_plusDI = double.NaN;
			_minusDI = double.NaN;
			_emaPlusDm = double.NaN;
			_emaMinusDm = double.NaN;
			_atr = double.NaN;
			Prev = null;
			Next = null;
		}
		private static string CACHE_KEY = typeof(CData).ToString();
		/// <summary>
		/// The list is sorted before it is stored, so cache readers see it in date order.
		/// </summary>
		private static void SetCache(string key, CDataList value) { if( null != value ) value.Sort(); CCache.Set(key, value); }
		private CData CacheGetById(CDataList list) { return list.GetById(DataId); }
		/// <summary>
		/// The copy constructor does not copy the id, so the copy is saved under its own key. It is
		/// saved right away, inside the transaction when one is given.
		/// </summary>
		public CData Clone(CDataSrc target, IDbTransaction txOrNull) {
			CData ret = new CData(this, target);
			ret.Save(txOrNull);
			return ret;
		}
		protected override void InitValues_Custom() {
		}
		protected override CDataSrc DefaultDataSrc() { return CDataSrc.Default; }
		protected override void ToXml_Custom(XmlWriter w) {
		}

		#region AUTOGENERATED CODE, DO NOT MODIFY!!!
		#region constructors
		public CData() {}
		public CData(CDataSrc dataSrc) : base(dataSrc) {}
		protected internal CData(int dataId) : base(dataId) {}
		protected internal CData(CDataSrc dataSrc, int dataId) : base(dataSrc, dataId) {}
		protected internal CData(CDataSrc dataSrc, int dataId, IDbTransaction txOrNull) : base(dataSrc, dataId, txOrNull) {}

		/// <summary>Copy constructor.</summary> <param name="original">. An instance of CData to copy.
		/// All properties are copied to the new instance. Note that the Id property IS copied,
		/// so in effect the new instance is usually a duplicate of the original.</param>
		/// <param name="target">. The new instance will be attached to the specified database.</param>
		public CData(CData original, CDataSrc target) {
			// Only the column values are copied. Prev, Next, Simulation and the computed values
			// start unset.
			m_dataSrc = target;
			_dataSeriesId = original.DataSeriesId;
			_dataDate = original.DataDate;
			_dataOpen = original.DataOpen;
			_dataHigh = original.DataHigh;
			_dataLow = original.DataLow;
			_dataClose = original.DataClose;
		}
		/// <summary>Reads automatic values from an IDataReader.</summary><param name="dataSrc"></param><param name="dr">,
		/// an open IDataReader whose Read() method has just returned true</param> <remarks>
		/// This is a protected internal constructor so it cannot be called directly. It makes available all of the
		/// automatically generated database properties to the constructing entity.</remarks>
		protected CData(CDataSrc dataSrc, IDataReader dr) : base(dataSrc, dr) {}
		/// <summary>Reads automatic values from a DataRow.</summary><param name="dataSrc"></param><param name="dr">, a
		/// DataRow with values loaded from a SELECT</param> <remarks> This is a protected internal constructor so it
		/// cannot be called directly. It makes available all of the automatically generated database properties to the
		/// constructing entity.</remarks>
		protected CData(CDataSrc dataSrc, DataRow dr) : base(dataSrc, dr) {}
		#endregion
		/// <summary>Overridable (non-abstract) method where all the class's automatic instance variables may be initialized.
		/// This is called by GenericInit, which is called only when an entire new instance is being
		/// initialized, NOT by GenericClear(), which is called only when an existing instance is being
		/// cleared and reused. Any initialization here is atop initialization in InitValues_Custom()
		/// From the user's perspective his own initialization in InitValues_Custom()
		/// and this generated initialization in InitValues_Auto() are simultaneous. That
		/// is, they are both considered the "constructor." </summary>
		protected override void InitValues_Auto() {
			// int.MinValue, DateTime.MinValue and NaN act as the markers for an unset value.
			_dataId = int.MinValue;
			_dataSeriesId = int.MinValue;
			_dataDate = DateTime.MinValue;
			_dataOpen = double.NaN;
			_dataHigh = double.NaN;
			_dataLow = double.NaN;
			_dataClose = double.NaN;
		}
		#region get/set methods
		/// <summary>DataId </summary> <returns> the value previously set by a call to SetDataId(). If the user has not
		/// called SetDataId since this instance was constructed, then the returned value will be default, generally
		/// int.MinValue</returns> <remarks> Note that this is an "get-only" property. You cannot change the DataId property
		/// explicitly. Instead, the value is determined by the database engine, and it is read back anytime this entity is
		/// saved via an Insert() or Update() method.</remarks>
		public int DataId { get { return _dataId; } }
		public int DataSeriesId { get { return _dataSeriesId; } set { _dataSeriesId = value; } }
		public DateTime DataDate { get { return _dataDate; } set { _dataDate = value; } }
		public double DataOpen { get { return _dataOpen; } set { _dataOpen = value; } }
		public double DataHigh { get { return _dataHigh; } set { _dataHigh = value; } }
		public double DataLow { get { return _dataLow; } set { _dataLow = value; } }
		public double DataClose { get { return _dataClose; } set { _dataClose = value; } }
		#endregion // get/set methods
		/// <summary></summary>
		public override string TableName { get { return TABLE_NAME; } }
		/// <summary></summary>
		protected override string OrderByColumns { get { return ORDER_BY_COLS; } }

		#region sorting
		/// <summary>Sorts ok. Sorts by the (nullable) order-by columns (maybe better to implement
		/// IComparable separately?) System.Array.Sort sorts in ascending order using this function.</summary> <param
		/// name="other">, another instance of this entity</param> <returns>*</returns>
		public int CompareTo(CData other) {
			// Bars are ordered by date only, so bars from different series with the same date
			// compare as equal.
			return DataDate.CompareTo(other.DataDate);
		}
		#endregion
		/// <summary>PK is populated by Insert(), Insert(IDbTransaction), or InsertForeign() methods.</summary>
		protected override bool InsertPrimaryKey { get { return false; } }
		/// <summary></summary>
		protected override string PrimaryKeyName { get { return PRIMARY_KEY_NAME; } }
		/// <summary></summary>
		protected override object PrimaryKeyValue { get { return _dataId; }
			set { _dataId = (int)value; }
		}
		#region factory producing generic entity
		/// <summary></summary>
		/// <param name="row">, </param>
		protected override CBase MakeFrom(DataRow row) {
			return new CData(DataSrc, row);
		}
		/// <summary></summary>
		/// <param name="dr">, </param>
		protected override CBase MakeFrom(IDataReader dr) {
			return new CData(DataSrc, dr);
		}
		/// <summary></summary> <returns></returns>
		protected override System.Collections.IList MakeList() {
			return new CDataList();
		}
		/// <summary></summary>
		/// <param name="capacity">, </param>
		protected override System.Collections.IList MakeList(int capacity) {
			return new CDataList(capacity);
		}
		#endregion // factory producing generic entity
		#region load/save methods
		/// <summary>Assumes we are positioned on a valid row</summary> <param name="dr">, a postioned data reader, ala
		/// DataAccessObject.SelectOne</param>
		protected override void ReadColumns(IDataReader dr) {
			_dataId = CAdoData.GetInt(dr, PRIMARY_KEY_NAME);
			_dataSeriesId = CAdoData.GetInt(dr, "DataSeriesId");
			_dataDate = CAdoData.GetDate(dr, "DataDate");
			_dataOpen = CAdoData.GetDbl(dr, "DataOpen");
			_dataHigh = CAdoData.GetDbl(dr, "DataHigh");
			_dataLow = CAdoData.GetDbl(dr, "DataLow");
			_dataClose = CAdoData.GetDbl(dr, "DataClose");
		}
		/// <summary>Assumes we are positioned on a valid row</summary> <param name="dr">, a row of DataRow from a
		/// dataset returned by DataAcessObject.SelectMany, et al</param>
		protected override void ReadColumns(DataRow dr) {
			_dataId = CAdoData.GetInt(dr, PRIMARY_KEY_NAME);
			_dataSeriesId = CAdoData.GetInt(dr, "DataSeriesId");
			_dataDate = CAdoData.GetDate(dr, "DataDate");
			_dataOpen = CAdoData.GetDbl(dr, "DataOpen");
			_dataHigh = CAdoData.GetDbl(dr, "DataHigh");
			_dataLow = CAdoData.GetDbl(dr, "DataLow");
			_dataClose = CAdoData.GetDbl(dr, "DataClose");
		}
		/// <summary></summary>
		protected override CNameValueList ColumnNameValues() {
			CNameValueList nvc = new CNameValueList();
			nvc.Add(PRIMARY_KEY_NAME, CAdoData.NullVal(_dataId));
			nvc.Add("DataSeriesId", CAdoData.NullVal(_dataSeriesId));
			nvc.Add("DataDate", CAdoData.NullVal(_dataDate));
			nvc.Add("DataOpen", CAdoData.NullVal(_dataOpen));
			nvc.Add("DataHigh", CAdoData.NullVal(_dataHigh));
			nvc.Add("DataLow", CAdoData.NullVal(_dataLow));
			nvc.Add("DataClose", CAdoData.NullVal(_dataClose));
			return nvc;
		}
		#endregion // load/save methods

		#region Novel find methods
		#region Non-db methods
		/// <summary>Return an object CollectionBase collection of all the elements in this table.</summary>
		public new CDataList SelectAll() { return (CDataList)base.SelectAll(); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, ordered by the given columns</summary>
		/// <param name="orderBy">. Must be a comma-separated list of the column names for ordering.</param>
		public new CDataList SelectAll(string orderBy) { return (CDataList)base.SelectAll(orderBy); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, filtered according to the given
		/// search criteria.</summary>
		/// <param name="colName">. Must be a valid column name, rendered in the form VARIABLE = 'VALUE', where
		/// VARIABLE is the column name and VALUE is the requested value. Can also use >, <, etc., not just =, but you
		/// must provide the appropriate symbol.</param>
		/// <param name="colValue">. The value of col_name to search for.
		protected CDataList SelectWhere(string colName, ESign sign, object colValue) { return (CDataList)base.SelectWhere(colName, sign, colValue); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, filtered according to the
		/// requirements in the given CCriteria object.</summary>
		protected CDataList SelectWhere(CCriteria where) { return (CDataList)base.SelectWhere(where); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table satisfying all
		/// the criteria in the collection</summary>
		protected CDataList SelectWhere(CCriteriaList where) { return (CDataList)base.SelectWhere(where); }
		protected CDataList SelectWhere(CCriteriaList where, string tableOrJoin) { return (CDataList)base.SelectWhere(where, tableOrJoin, OrderByColumns); }
		/// <summary>NOT STANDARD. Return an object CollectionBase collection of all the elements in this table satisfying all the criteria in the collection</summary>
		protected CDataList SelectWhere(CCriteriaList where, string tableOrJoin, string orderBy) { return (CDataList)base.SelectWhere(where, tableOrJoin, orderBy); }
		/// <summary>Arbitrary where-clause is not necessary portable or safe from sql injection attacks. Consider using the
		/// parameterised query interfaces (or a stored proc)</summary>
		/// <param name="unsafeWhereClause">, not safe from sql injection attacks because it is a string that is not
		/// parameterised</param>
		[Obsolete("Arbitrary where-clause is not necessary portable or safe from sql injection attacks. Consider using the parameterised query interfaces (or a stored proc)")]
		protected CDataList SelectWhere(string unsafeWhereClause) { return (CDataList)base.SelectWhere(unsafeWhereClause); }
		protected CDataList SelectById(int dataId) { return (CDataList)base.SelectById(dataId); }
		protected CDataList SelectByIds(System.Collections.Generic.List<int> ids) { return (CDataList)base.SelectByIds(ids); }
		#endregion
		#region Non-Transactional IPaged find methods (pi is MODIFIED by these methods)
		/// <summary></summary>
		/// <param name="pi">, pi.MaxResults specifies the maximum number of rows to return. --NOTE-- MyGeneration has
		/// somewhat inappropriately named this the "PageSize". pi.PageNumber specifies the starting row. Rows are counted
		/// starting from 1. pi.PageNumber = 2 and pi.MaxResults = 3 would return results #4, #5 and #6. The maximum of
		/// pi.PageNumber is obviously constrained by the number of databse rows. pi.PageCount is set to the number of
		/// database rows modulo pi.MaxResults. NOTE we do not fork a new query to determine this values; rather we set the
		/// PageCount to an expression that will be evaluated by the database engine during the query that actually retrieves
		/// the rows of data. </param>
		/// <returns>THIS METHOD MODIFIES THE STATE OF parameter pi, setting the DataRowCount and PageCount.</returns>
		protected CDataList SelectAll(CPagingInfo pi) { return (CDataList)base.SelectAll(pi); }
		protected CDataList SelectWhere(CPagingInfo pi, string name, ESign sign, object value) { return (CDataList)base.SelectWhere(pi, name, sign, value); }
		/// <summary></summary>
		/// <param name="pi">, pi.MaxResults specifies the maximum number of rows to return. --NOTE-- MyGeneration has
		/// somewhat inappropriately named this the "PageSize". pi.PageNumber specifies the starting row. Rows are counted
		/// starting from 1. pi.PageNumber = 2 and pi.MaxResults = 3 would return results #4, #5 and #6. The maximum of
		/// pi.PageNumber is obviously constrained by the number of databse rows. pi.PageCount is set to the number of database
		/// rows modulo pi.MaxResults.</param>
		/// <param name="criteria">, search criteria to apply to the returned results</param>
		/// <remarks>NOTE we do not fork a new query to determine pi.RowCount and pi.PageCount; rather we set the values of
		/// these variables in pi to expressions that will be evaluated by the database engine during the query that actually
		/// retrieves the rows of data. The net result is that the caller has two ways of determining a result set's length:
		/// one way is by reading the values in the collection's returned PagingInfo object pi; however, after any given fetch
		/// the values of pi.PageCount and pi.RowCount will not reflect the actual number of results returned; rather they will
		/// contain the result of the SQL "expressions" that were set up in the generated query; rather they will contain the
		/// result of the SQL expressions that were set up the generated query. The other way, of course, is simply to call the
		/// collection's Count property.</remarks>
		protected CDataList SelectWhere(CPagingInfo pi, CCriteria criteria) { return (CDataList)base.SelectWhere(pi, criteria); }
		/// <summary></summary>
		/// <returns>THIS METHOD MODIFIES THE STATE OF parameter pi, setting the DataRowCount and PageCount.</returns>
		protected CDataList SelectWhere(CPagingInfo pi, CCriteriaList criteria) { return (CDataList)base.SelectWhere(pi, criteria); }
		/// <summary></summary>
		protected CDataList SelectWhere(CPagingInfo pi, CCriteriaList criteria, string viewOrJoin) { return (CDataList)base.SelectWhere(pi, criteria, viewOrJoin); }
		#endregion // Non-Transactional IPaged find methods
		#region Transactional find methods
		/// <summary>Return an object CollectionBase collection of all the elements in this table.</summary>
		internal CDataList SelectAll(IDbTransaction tx) { return (CDataList)base.SelectAll(tx); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, ordered by the given columns</summary>
		/// <param name="orderBy">. Must be a comma-separated list of the column names for ordering.</param>
		internal CDataList SelectAll(string orderBy, IDbTransaction tx) { return (CDataList)base.SelectAll(orderBy, tx); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, filtered according to the given search criteria.</summary>
		/// <param name="columnName">. Must be a valid column name, rendered in the form VARIABLE = 'VALUE', where VARIABLE is
		/// the column name and VALUE is the requested value. Can also use >, <, etc., not just =, but you must provide the
		/// appropriate symbol.</param>
		/// <param name="columnValue">. The value of col_name to search for.</param>
		/// <param name="tx"></param>
		internal CDataList SelectWhere(string columnName, object columnValue, IDbTransaction tx) { return (CDataList)base.SelectWhere(columnName, columnValue, tx); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, filtered according to the
		/// given search criteria.</summary>
		/// <param name="columnName">. Must be a valid column name, rendered in the form VARIABLE = 'VALUE', where VARIABLE is
		/// the column name and VALUE is the requested value. Can also use >, <, etc., not just =, but you must provide the
		/// appropriate symbol.</param>
		internal CDataList SelectWhere(string columnName, ESign sign, object columnValue, IDbTransaction tx) { return (CDataList)base.SelectWhere(columnName, sign, columnValue, tx); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table, filtered according to the requirements
		/// in the given CCriteria object.</summary>
		internal CDataList SelectWhere(CCriteria criteria, IDbTransaction tx) { return (CDataList)base.SelectWhere(criteria, tx); }
		/// <summary>Return an object CollectionBase collection of all the elements in this table satisfying all the criteria in the collection</summary>
		internal CDataList SelectWhere(CCriteriaList criteria, IDbTransaction tx) { return (CDataList)base.SelectWhere(criteria, tx); }
		internal CDataList SelectWhere(CCriteriaList criteria, string tableOrJoin, IDbTransaction tx) { return (CDataList)base.SelectWhere(criteria, tableOrJoin, tx); }
		/// <summary>NOT STANDARD. Return an object CollectionBase collection of all the elements in this table satisfying all
		/// a.the criteria in the collection</summary>
		internal CDataList SelectWhere(CCriteriaList criteria, string tableOrJoin, string orderBy, IDbTransaction tx) { return (CDataList)base.SelectWhere(criteria, tableOrJoin, orderBy, tx); }
		internal CDataList SelectById(int dataId, IDbTransaction tx) { return (CDataList)base.SelectById(dataId, tx); }
		internal CDataList SelectByIds(System.Collections.Generic.List<int> ids, IDbTransaction tx) { return (CDataList)base.SelectByIds(ids, tx); }
		#endregion // Transactional find methods
		#region Stored proc and miscellaneous queries
		protected CDataList MakeList(string storedProcName, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, txOrNull); }
		/// <summary>NOT necessarily key order: consider Sort() method if you need that.</summary> <param
		/// name="storedProcName">, the name of a stored procedure. NOTE that only non-transactional methods can be called
		/// with a stored proc. Use the ADO methods in CDataAccessStreaming or the low-level methods in CDataAccessSql</param>
		/// <param name="parameters">, an sequence of input parameters for the stored proc</param>
		protected CDataList MakeList(string storedProcName, object[] parameters, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, parameters, txOrNull); }
		protected CDataList MakeList(string storedProcName, CNameValueList parameters, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, parameters, txOrNull); }
		protected CDataList MakeList(string storedProcName, System.Collections.Generic.List<object> parameters, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, parameters, txOrNull); }
		protected CDataList MakeList(string storedProcName, int param1, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, param1, txOrNull); }
		protected CDataList MakeList(string storedProcName, string param1, IDbTransaction txOrNull) { return (CDataList)base.MakeList(storedProcName, param1, txOrNull); }

		protected CDataList MakeList(DataSet ds) { return (CDataList)base.MakeList(ds); }
		protected CDataList MakeList(DataTable dt) { return (CDataList)base.MakeList(dt); }
		protected CDataList MakeList(DataRowCollection rows) { return (CDataList)base.MakeList(rows); }
		protected CDataList MakeList(IDataReader dr) { return (CDataList)base.MakeList(dr); }
		protected CDataList MakeList(object drOrDs) { return (CDataList)base.MakeList(drOrDs); }
		protected CDataList MakeList(byte[] gzip) { return (CDataList)base.MakeList(gzip); }
		#endregion // Stored proc and miscellaneous queries
		#region Selection by foreign id (or other column aliasing) methods
		protected CDataList SelectBySeriesId(int dataSeriesId) { return SelectWhere(new CCriteriaList("DataSeriesId", dataSeriesId)); }
		protected CDataList SelectBySeriesId(CPagingInfo pi, int dataSeriesId) { return SelectWhere(pi, new CCriteriaList("DataSeriesId", dataSeriesId)); }
		protected int SelectCountBySeriesId(int dataSeriesId) { return SelectCount(new CCriteriaList("DataSeriesId", dataSeriesId)); }
		internal CDataList SelectBySeriesId(int dataSeriesId, IDbTransaction tx) { return SelectWhere(new CCriteriaList("DataSeriesId", dataSeriesId), tx); }
		#endregion // Selection by foreign id methods
		#endregion // Novel find methods
		#region Cache methods
		public static CDataList Cache {
			get { 
				// This checks once without the lock and again inside it, so the rows load only
				// once when several threads find the cache empty.
				CDataList ret = (CDataList)CCache.Get(CACHE_KEY); 
				if( ret == null ) {
					//!!! lock critical section, preferable minimal code within critical section
					lock(typeof(CDataList)) { ret = (CDataList)CCache.Get(CACHE_KEY); if( ret == null ) { ret = LoadCache(); Cache = ret; } }
				}
				return ret; 
			}
			set { CCache.Set(CACHE_KEY, value); }
		}
		protected override void CacheDelete() { 
			if( CacheIsNull ) return;
			//!!! lock critical section
			lock(typeof(CDataList)) {
				// The cached list is never changed in place. A copy is edited and then swapped in,
				// so readers holding the old list are not disturbed.
				CDataList list = new CDataList(Cache);
				int count = list.Count;
				list.Remove(this);
				// If this instance is not the cached object, the entry with the same DataId is
				// removed instead.
				if( count == list.Count ) list.Remove(CacheGetById(list)); // association by PK
				Cache = list;
			}
		} 
		protected override void CacheInsert() { 
			if( CacheIsNull ) return;
			//!!! lock critical section
			lock(typeof(CDataList)) { CDataList list = new CDataList(Cache); list.Add(this); list.Sort(); Cache = list; }
		} 
		protected override void CacheUpdate() {
			if( CacheIsNull ) return;
			//!!! lock critical section
			lock(typeof(CDataList)) {
				CDataList list = new CDataList(Cache);
				// If the cache holds a different object for this row, it is replaced by this
				// instance before the list is sorted again.
				if( !list.Contains(this) ) { list.Remove(CacheGetById(list)); list.Add(this); } // if it accidentally became unsynchronized
				list.Sort(); Cache = list;
			}
		}
		protected override void CacheClear() { Cache = null; }
		/// <summary>No lock but only an atomic get, thus does not guarantee reading a "consistent" value. Besides, the property
		/// Cache can be set to 'null' anytime, making this value inconsistent in two different ways. Favor qualifier "IsNull"
		/// over "IsNotNull"; thus any incorrect reading is likely to produce a positive result (will avoid doing cache-related work).
		/// Also note that this pattern takes advantage of order of evaluation in C# (short circuiting of Boolean operators).</summary>
		protected static bool CacheIsNull { get { return(null == CCache.Get(CACHE_KEY));}}
		#endregion
		#region xml externalizaiton
		/// <summary></summary> <param name="w">, </param>
		protected override void ToXml_Autogenerated(XmlWriter w) {
			Store(w, PRIMARY_KEY_NAME, DataId);
			Store(w, "DataSeriesId", DataSeriesId);
			Store(w, "DataDate", DataDate);
			Store(w, "DataOpen", DataOpen);
			Store(w, "DataHigh", DataHigh);
			Store(w, "DataLow", DataLow);
			Store(w, "DataClose", DataClose);
		}
		#endregion // xml externalizaiton

		#endregion // AUTO GENERATED CODE
	}
}
