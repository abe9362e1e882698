/*
 * Converts amounts between units of one physical quantity and maps unit names to typed units. Each
 * quantity has an enum of units and a static table giving each unit's size in the base unit whose
 * entry is 1 (kg, l, m3, m, m2), so any conversion factor is the quotient of two table entries.
 * String-based calls first resolve a name through the is...Unit matchers, always tried in the
 * order weight, litre volume, cubic volume, length, area, pieces, so the first enum that knows a
 * name wins. Pieces have no table; piece names convert only to each other, with factor 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer
{
	public class MeasurementUnitConverter
	{
		#region Enums
		public enum AreaUnitEnum
		{
			m2 = 0,
			cm2,
			mm2,
			km2,
			dm2
		}

		public enum LengthUnitEnum
		{
			m = 0,
			cm,
			mm,
			km
		}

		public enum PiecesUnitEnum
		{
			ks = 0
		}

		public enum QuantityEnum
		{
			Weight = 0,
			Volume_lt,
			Volume_m3,
			Length,
			Area,
			Pieces
		}

		/// <summary>
		/// Pairs a unit with its quantity; GetAllUnits yields one per enum member, so l and ml
		/// appear twice, once under Volume_lt and once under Volume_m3.
		/// </summary>
		public struct UnitInfo
		{
			public QuantityEnum Quantity;
			public Enum Unit;
		}

		public enum VolumeLTUnitEnum
		{
			l = 0,
			dl,
			ml
		}

		/// <summary>
		/// Cubic-metre scale; its l and ml share names with VolumeLTUnitEnum, and every name lookup
		/// in this class resolves those two names to the litre enum first.
		/// </summary>
		public enum VolumeM3UnitEnum
		{
			m3 = 0,
			cm3,
			mm3,
			l,
			ml
		}

		public enum WeightUnitEnum
		{
			kg = 0,
			g,
			mg,
			t,
			dag
		}
		#endregion

		#region Constants
		/// <summary>
		/// Coefficient tables keyed by unit, filled once by the init methods below; a unit value
		/// missing from its table makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		private static Dictionary<WeightUnitEnum, decimal> _weightCoeffs = initWeightCoeffs();
		private static Dictionary<VolumeLTUnitEnum, decimal> _volumeLTCoeffs = initVolumeLTCoeffs();
		private static Dictionary<VolumeM3UnitEnum, decimal> _volumeM3Coeffs = initVolumeM3Coeffs();
		private static Dictionary<LengthUnitEnum, decimal> _lengthCoeffs = initLengthCoeffs();
		private static Dictionary<AreaUnitEnum, decimal> _areaCoeffs = initAreaCoeffs();

		#endregion

		#region Constructors and Destructors
		#endregion

		#region Properties

		#endregion

		#region Methods
		#region Init methods
		private static Dictionary<WeightUnitEnum, decimal> initWeightCoeffs()
		{
			Dictionary<WeightUnitEnum, decimal> items = new Dictionary<WeightUnitEnum, decimal>();
			items.Add(WeightUnitEnum.kg, 1.0M);
			items.Add(WeightUnitEnum.g, 0.001M);
			items.Add(WeightUnitEnum.mg, 0.000001M);
			items.Add(WeightUnitEnum.t, 1000.0M);
			items.Add(WeightUnitEnum.dag, 0.01M);
			return items;
		}

		private static Dictionary<VolumeLTUnitEnum, decimal> initVolumeLTCoeffs()
		{
			Dictionary<VolumeLTUnitEnum, decimal> items = new Dictionary<VolumeLTUnitEnum, decimal>();
			items.Add(VolumeLTUnitEnum.l, 1.0M);
			items.Add(VolumeLTUnitEnum.dl, 0.1M);
			items.Add(VolumeLTUnitEnum.ml, 0.001M);
			return items;
		}

		private static Dictionary<LengthUnitEnum, decimal> initLengthCoeffs()
		{
			Dictionary<LengthUnitEnum, decimal> items = new Dictionary<LengthUnitEnum, decimal>();
			items.Add(LengthUnitEnum.m, 1.0M);
			items.Add(LengthUnitEnum.cm, 0.01M);
			items.Add(LengthUnitEnum.mm, 0.001M);
			items.Add(LengthUnitEnum.km, 1000);
			return items;
		}

		private static Dictionary<AreaUnitEnum, decimal> initAreaCoeffs()
		{
			Dictionary<AreaUnitEnum, decimal> items = new Dictionary<AreaUnitEnum, decimal>();
			items.Add(AreaUnitEnum.m2, 1.0M);
			// Area factors are the squares of the length factors: cm is 0.01 m, so cm2 is 0.0001
			// m2, and km2 is 1000 squared = 1000000 m2.
			items.Add(AreaUnitEnum.cm2, 0.0001M);
			items.Add(AreaUnitEnum.mm2, 0.000001M);
			items.Add(AreaUnitEnum.km2, 1000000);
			items.Add(AreaUnitEnum.dm2, 0.01M);
			return items;
		}

		private static Dictionary<VolumeM3UnitEnum, decimal> initVolumeM3Coeffs()
		{
			Dictionary<VolumeM3UnitEnum, decimal> items = new Dictionary<VolumeM3UnitEnum, decimal>();
			items.Add(VolumeM3UnitEnum.m3, 1.0M);
			items.Add(VolumeM3UnitEnum.cm3, 0.000001M);
			// Cubic factors are the cubes of the length factors, so mm3 is 0.001 cubed; l and ml
			// equal dm3 and cm3, hence 0.001 and 0.000001 m3.
			items.Add(VolumeM3UnitEnum.mm3, 0.000000001M);
			items.Add(VolumeM3UnitEnum.l, 0.001M);
			items.Add(VolumeM3UnitEnum.ml, 0.000001M);
			return items;
		}
		#endregion

		/// <summary>
		/// Compares the name with each member name ignoring case, so "KG" and "kg" both give kg; on
		/// no match it returns false and leaves result at the base unit, which callers do not use.
		/// The four matchers below work the same way on their own enums.
		/// </summary>
		private static bool isWeightUnit(string unit, out WeightUnitEnum result)
		{
			result = WeightUnitEnum.kg;
			foreach (object item in Enum.GetValues(typeof(WeightUnitEnum)))
			{
				if (string.Compare(item.ToString(), unit, true) == 0)
				{
					result = (WeightUnitEnum)item;
					return true;
				}
			}
			return false;
		}

		private static bool isVolumeLTUnit(string unit, out VolumeLTUnitEnum result)
		{
			result = VolumeLTUnitEnum.l;
			foreach (object item in Enum.GetValues(typeof(VolumeLTUnitEnum)))
			{
				if (string.Compare(item.ToString(), unit, true) == 0)
				{
					result = (VolumeLTUnitEnum)item;
					return true;
				}
			}
			return false;
		}

		private static bool isVolumeM3Unit(string unit, out VolumeM3UnitEnum result)
		{
			result = VolumeM3UnitEnum.m3;
			foreach (object item in Enum.GetValues(typeof(VolumeM3UnitEnum)))
			{
				if (string.Compare(item.ToString(), unit, true) == 0)
				{
					result = (VolumeM3UnitEnum)item;
					return true;
				}
			}
			return false;
		}

		private static bool isLengthUnit(string unit, out LengthUnitEnum result)
		{
			result = LengthUnitEnum.m;
			foreach (object item in Enum.GetValues(typeof(LengthUnitEnum)))
			{
				if (string.Compare(item.ToString(), unit, true) == 0)
				{
					result = (LengthUnitEnum)item;
					return true;
				}
			}
			return false;
		}

		private static bool isAreaUnit(string unit, out AreaUnitEnum result)
		{
			result = AreaUnitEnum.m2;
			foreach (object item in Enum.GetValues(typeof(AreaUnitEnum)))
			{
				if (string.Compare(item.ToString(), unit, true) == 0)
				{
					result = (AreaUnitEnum)item;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Pieces match spellings rather than enum names: exactly ks or st, or any name starting
		/// with kus, all compared in lower case; null or empty gives false.
		/// </summary>
		private static bool isPieceUnit(string unit, out PiecesUnitEnum result)
		{
			result = PiecesUnitEnum.ks;

			if (string.IsNullOrEmpty(unit)) return false;
			if (((unit.ToLower() == "ks")) || (unit.ToLower() == "st") || unit.ToLower().StartsWith("kus"))
			{
				// v novej lokalizacii je na to ks.1 az ks.5 - na to nie je brana ohlad
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lists every member of the quantity's enum in ascending value order; a value outside
		/// QuantityEnum throws ArgumentOutOfRangeException.
		/// </summary>
		public static Enum[] GetUnits(QuantityEnum quantity)
		{
			switch (quantity)
			{
				case QuantityEnum.Weight:
					return Enum.GetValues(typeof(WeightUnitEnum)).Cast<Enum>().ToArray();
				case QuantityEnum.Volume_lt:
					return Enum.GetValues(typeof(VolumeLTUnitEnum)).Cast<Enum>().ToArray();
				case QuantityEnum.Volume_m3:
					return Enum.GetValues(typeof(VolumeM3UnitEnum)).Cast<Enum>().ToArray();
				case QuantityEnum.Length:
					return Enum.GetValues(typeof(LengthUnitEnum)).Cast<Enum>().ToArray();
				case QuantityEnum.Area:
					return Enum.GetValues(typeof(AreaUnitEnum)).Cast<Enum>().ToArray();
				case QuantityEnum.Pieces:
					return Enum.GetValues(typeof(PiecesUnitEnum)).Cast<Enum>().ToArray();
				default: throw new ArgumentOutOfRangeException();
			}
		}
		/// <summary>
		/// Lazily yields one UnitInfo per unit, quantity by quantity, rebuilding the unit arrays on
		/// each enumeration.
		/// </summary>
		public static IEnumerable<UnitInfo> GetAllUnits()
		{
			foreach (QuantityEnum quantity in Enum.GetValues(typeof(QuantityEnum)))
			{
				foreach (Enum unit in GetUnits(quantity))
				{
					yield return new UnitInfo {Quantity = quantity, Unit = unit};
				}
			}
		}
		

		/// <summary>
		/// The factor to multiply an amount by is from/to of the base-unit sizes: km to cm gives
		/// 1000 / 0.01 = 100000, so 2 km is 200000 cm.
		/// </summary>
		public static decimal GetConversionCoefficient(LengthUnitEnum fromUnit, LengthUnitEnum toUnit)
		{
			decimal fromCoeff = _lengthCoeffs[fromUnit];
			decimal toCoeff = _lengthCoeffs[toUnit];
			return fromCoeff / toCoeff;
		}

		/// <summary>
		/// Same quotient on weights: g to kg gives 0.001 / 1 = 0.001, t to kg gives 1000.
		/// </summary>
		public static decimal GetConversionCoefficient(WeightUnitEnum fromUnit, WeightUnitEnum toUnit)
		{
			decimal fromCoeff = _weightCoeffs[fromUnit];
			decimal toCoeff = _weightCoeffs[toUnit];
			return fromCoeff / toCoeff;
		}
		/// <summary>
		/// Returns the factor that turns an amount in fromUnit into toUnit, or null when both names
		/// are not units of the same quantity, for example kg to l. Order of checks matters only
		/// for names shared by several enums: l and ml are litre units before cubic-metre ones.
		/// </summary>
		public static decimal? GetConversionCoefficient(string fromUnit, string toUnit)
		{
			decimal fromUnitCoeff;
			decimal toUnitCoeff;
			// Both names must match the same enum; if only one does, the && fails and the next
			// quantity is tried. Example: l to m3 fails the litre test on m3, then both match the
			// cubic-metre enum, giving 0.001 / 1 = 0.001.
			if (isWeightUnit(fromUnit, out WeightUnitEnum fromWeight) && isWeightUnit(toUnit, out WeightUnitEnum toWeight))
			{
				fromUnitCoeff = _weightCoeffs[fromWeight];
				toUnitCoeff = _weightCoeffs[toWeight];
			}
			else if (isVolumeLTUnit(fromUnit, out VolumeLTUnitEnum fromVolLT) && isVolumeLTUnit(toUnit, out VolumeLTUnitEnum toVolLT))
			{
				fromUnitCoeff = _volumeLTCoeffs[fromVolLT];
				toUnitCoeff = _volumeLTCoeffs[toVolLT];
			}
			else if (isVolumeM3Unit(fromUnit, out VolumeM3UnitEnum fromVolM3) && isVolumeM3Unit(toUnit, out VolumeM3UnitEnum toVolM3))
			{
				fromUnitCoeff = _volumeM3Coeffs[fromVolM3];
				toUnitCoeff = _volumeM3Coeffs[toVolM3];
			}
			else if (isLengthUnit(fromUnit, out LengthUnitEnum fromLength) && isLengthUnit(toUnit, out LengthUnitEnum toLength))
			{
				fromUnitCoeff = _lengthCoeffs[fromLength];
				toUnitCoeff = _lengthCoeffs[toLength];
			}
			else if (isAreaUnit(fromUnit, out AreaUnitEnum fromArea) && isAreaUnit(toUnit, out AreaUnitEnum toArea))
			{
				fromUnitCoeff = _areaCoeffs[fromArea];
				toUnitCoeff = _areaCoeffs[toArea];
			}
			else if (isPieceUnit(fromUnit, out PiecesUnitEnum fromPiece) && isPieceUnit(toUnit, out PiecesUnitEnum toPiece))
			{
				// Any two piece names are the same unit, so the factor is 1 without a table
				// lookup.
				return 1;
			}
			else
				return null;

			// Reached only from the five table branches, where both coefficients are set; ml to l
			// gives 0.001 / 1 = 0.001.
			return fromUnitCoeff / toUnitCoeff;
		}

		/// <summary>
		/// Uses the same matcher order as GetConversionCoefficient, so "l" gives
		/// VolumeLTUnitEnum.l, never VolumeM3UnitEnum.l; a name no matcher accepts gives null.
		/// </summary>
		public static Enum ToUnit(string unitName)
		{
			if (isWeightUnit(unitName, out WeightUnitEnum weightUnit)) return weightUnit;
			if (isVolumeLTUnit(unitName, out VolumeLTUnitEnum volLTUnit)) return volLTUnit;
			if (isVolumeM3Unit(unitName, out VolumeM3UnitEnum volM3Unit)) return volM3Unit;
			if (isLengthUnit(unitName, out LengthUnitEnum lenUnit)) return lenUnit;
			if (isAreaUnit(unitName, out AreaUnitEnum areaUnit)) return areaUnit;
			if (isPieceUnit(unitName, out PiecesUnitEnum piecesUnit)) return piecesUnit;
			return null;
		}

		/// <summary>
		/// Same order as ToUnit but returns the quantity; null means the name matches no unit.
		/// </summary>
		public static QuantityEnum? ToQuantity(string unitName)
		{
			if (isWeightUnit(unitName, out WeightUnitEnum weightUnit)) return QuantityEnum.Weight;
			if (isVolumeLTUnit(unitName, out VolumeLTUnitEnum volLTUnit)) return QuantityEnum.Volume_lt;
			if (isVolumeM3Unit(unitName, out VolumeM3UnitEnum volM3Unit)) return QuantityEnum.Volume_m3;
			if (isLengthUnit(unitName, out LengthUnitEnum lenUnit)) return QuantityEnum.Length;
			if (isAreaUnit(unitName, out AreaUnitEnum areaUnit)) return QuantityEnum.Area;
			if (isPieceUnit(unitName, out PiecesUnitEnum piecesUnit)) return QuantityEnum.Pieces;
			return null;
		}

		/// <summary>
		/// Returns the unit whose coefficient is 1 for the quantity, or ks for pieces; a value
		/// outside the enum falls back to kg.
		/// </summary>
		public static Enum GetDefaultUnit(QuantityEnum quantity)
		{
			switch (quantity)
			{
				case QuantityEnum.Area:
					return AreaUnitEnum.m2;
				case QuantityEnum.Length:
					return LengthUnitEnum.m;
				case QuantityEnum.Pieces:
					return PiecesUnitEnum.ks;
				case QuantityEnum.Weight:
					return WeightUnitEnum.kg;
				case QuantityEnum.Volume_lt:
					return VolumeLTUnitEnum.l;
				case QuantityEnum.Volume_m3:
					return VolumeM3UnitEnum.m3;
				default:
					return WeightUnitEnum.kg;
			}
		}

		/// <summary>
		/// Unless onlyMainUnits is set, g, mg, dl, ml, cm and mm keep the given unit below 50 with
		/// 1 as second item, keep it from 50 to under 200 with 100, and switch to kg, l or m with 1
		/// from 200 up: 30 g gives (g, 1), 120 g gives (g, 100), 500 g gives (kg, 1). The amount is
		/// compared as given, without conversion.
		/// </summary>
		public static Tuple<Enum, decimal> GetAutoUnit(Enum forUnit, double amount, bool onlyMainUnits)
		{
			if (!onlyMainUnits)
			{
				if (forUnit is WeightUnitEnum)
				{
					switch ((WeightUnitEnum)forUnit)
					{
						case WeightUnitEnum.g:
						case WeightUnitEnum.mg:
						{
							if (amount < 50) return new Tuple<Enum, decimal>(forUnit, 1);
							if (amount < 200) return new Tuple<Enum, decimal>(forUnit, 100);
							return new Tuple<Enum, decimal>(WeightUnitEnum.kg, 1);
						}
					}
				}
				if (forUnit is VolumeLTUnitEnum)
				{
					switch ((VolumeLTUnitEnum)forUnit)
					{
						case VolumeLTUnitEnum.dl:
						case VolumeLTUnitEnum.ml:
						{
							if (amount < 50) return new Tuple<Enum, decimal>(forUnit, 1);
							if (amount < 200) return new Tuple<Enum, decimal>(forUnit, 100);
							return new Tuple<Enum, decimal>(VolumeLTUnitEnum.l, 1);
						}
					}
				}
				if (forUnit is LengthUnitEnum)
				{
					switch ((LengthUnitEnum)forUnit)
					{
						case LengthUnitEnum.cm:
						case LengthUnitEnum.mm:
						{
							if (amount < 50) return new Tuple<Enum, decimal>(forUnit, 1);
							if (amount < 200) return new Tuple<Enum, decimal>(forUnit, 100);
							return new Tuple<Enum, decimal>(LengthUnitEnum.m, 1);
						}
					}
				}
			}

			// The quantity is found from the unit's name, so a VolumeM3UnitEnum l or ml resolves
			// to Volume_lt and yields VolumeLTUnitEnum.l; an enum whose name matches no unit
			// throws NotImplementedException.
			QuantityEnum? quantity = ToQuantity(forUnit.ToString());
			if (quantity.HasValue)
			{
				Enum newUnit = GetDefaultUnit(quantity.Value);
				return new Tuple<Enum, decimal>(newUnit, 1);
			}
			throw new NotImplementedException("Unknown unit or quantity");
		}

		#endregion
	}
}
