/*
 * Maps GDPR processing-reason records onto business objects: a rule that stores an override value
 * beside a default value for each setting, a link row tying a reason kind to a data input event, a
 * link row tying a rule to an order state, and several thin collection wrappers. In
 * ProcessingReasonRule each getter with a fallback returns the override when it counts as set and
 * otherwise the matching Def value, so callers read effective values, while ResetToDefault and
 * IsChanged work on the overrides. The two internal-style lookup constructors load an existing row
 * by a pair of foreign keys. When no row exists and the caller allows it, they fill in the keys
 * and mark the object INSERTED. Navigation properties cache the related object in a private field
 * and resolve it from the stored ID through GetPropertyValue; their setters write the related
 * object's ID back into the attributes, using Int32.MinValue for null.
 */
using System;
using System.Data;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

#pragma warning disable CS0618

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Represents the table ProcessingReasonRule
	/// </summary>
    [Table("ProcessingReasonRule", "intIDRule", "BuiltIn")]
	public class ProcessingReasonRule: BaseBusinessObject
	{
		
		/// <summary>
		/// Holds the column values; assigned in CreateAttributes and dereferenced by every
		/// property, CreateNew and IsChanged, so it must exist before any of them runs.
		/// </summary>
		private ProcessingReasonRuleAttributes _Attributes = null;
		/// <summary>
		/// Cache for the Kind navigation, filled by CreateNew or by the Kind getter from
		/// IDProcessingReasonKind.
		/// </summary>
		private ProcessingReasonKind _Kind = null;
		/// <summary>
		/// Override caches: NewLegalTitle and CustomNewLegalTitle share _NewLegalTitle, and
		/// NewLegalTitle2 and CustomNewLegalTitle2 share _NewLegalTitle2, so reading either one
		/// refreshes the cache for both.
		/// </summary>
		private LegalTitle _NewLegalTitle = null;
		private LegalTitle _NewLegalTitle2 = null;
		/// <summary>
		/// Default counterparts, resolved from DefIDNewLegalTitle and DefIDNewLegalTitle2.
		/// </summary>
		private LegalTitle _DefNewLegalTitle = null;
		private LegalTitle _DefNewLegalTitle2 = null;

		/// <summary>
		/// Gets business object attributes
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get
			{ return _Attributes; }
		}

		/// <summary>
		/// Creates an instance of ProcessingReasonRuleAttributes class
		/// </summary>
		protected override void CreateAttributes()
		{
			_Attributes = new ProcessingReasonRuleAttributes();
		}

		/// <summary>
		/// Typed access to attributes
		/// </summary>
		private ProcessingReasonRuleAttributes MyAttributes
		{
			// Same instance as _Attributes, typed; IsChanged reads through both names
			// interchangeably.
			get { return _Attributes; }
		}
		
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="core">Business core</param>
		public ProcessingReasonRule(BusinessCore core)
			: base(core) 
		{ }

		/// <summary>
		/// Creates instance by primary key
		/// </summary>
		/// <param name="core">Business core</param>
		/// <param name="idRule">Primary key</param>
		public ProcessingReasonRule(BusinessCore core, int idRule)
			: base(core, idRule)
		{ }

		/// <summary>
		/// Creates business object only with primary key (used for example for performance limiting in foreign key sets load)
		/// </summary>
		/// <param name="core">Business core</param>
		/// <param name="data">DataSet</param>
		/// <param name="propertyName">Primary key prefixed field name</param>
		public ProcessingReasonRule( BusinessCore core, ObjectData data, string propertyName)
			: base (core, data, propertyName)
		{ }

		/// <summary>
		/// Creates an instance by data from ObjectInitializer
		/// </summary>
		/// <param name="core">Core</param>
		/// <param name="props">Property list</param>
		/// <param name="keyValues">Key value list</param>
		public ProcessingReasonRule(BusinessCore core,
			System.Reflection.PropertyInfo[] props, object[] keyValues)
			: base(core, props, keyValues) { }

		/// <summary>
		/// Finds the rule for the given kind and GUID, or prepares a new unsaved one. A null kind
		/// or an empty GUID throws ENullObject before any lookup is attempted.
		/// </summary>
		internal ProcessingReasonRule(BusinessCore inBusinessCore, ProcessingReasonKind inKind, Guid guid, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inKind == null || guid == Guid.Empty)
				throw new Misc.Exceptions.ENullObject();

			// Int32.MinValue is the ID of a kind with no stored key yet, so no row can reference
			// it; the lookup is skipped and the object is either created new or EObjectNotInserted
			// is thrown.
			if (inKind.IDProcessingReasonKind != Int32.MinValue)
			{
				try
				{
					// Matches on the pair of kind ID and GUID.
					LoadByForeignKeys(
					  new string[] {"intIDProcessingReasonKind", "GUID" },
					  new object[] { inKind.IDProcessingReasonKind, guid } );
				}
				catch (Misc.Exceptions.EdbItmNotExists)
				{
					// When no row matches and creation is not allowed, the exception is swallowed
					// and CreateNew is not called, so no keys are filled in and the save state is
					// not set to INSERTED here.
					if (CreateNewIfNotExists)
						CreateNew(inKind, guid);
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inKind, guid);
			else throw new Misc.Exceptions.EObjectNotInserted();
		}

		/// <summary>
		/// Fills in only the cached kind and the two identifying keys, leaving every other
		/// attribute at its initial value, and sets the save state to INSERTED.
		/// </summary>
		private void CreateNew(ProcessingReasonKind reasonKind, Guid guid)
		{
			_Kind = reasonKind;
			// Replaces the GUID that the attributes initializer generated with Guid.NewGuid, so
			// the object carries the caller's GUID.
			_Attributes.GUID = guid;
			// Copies the kind's ID, which is Int32.MinValue when this is reached from the
			// constructor branch for a kind without a stored key.
			_Attributes.IDProcessingReasonKind = reasonKind.IDProcessingReasonKind;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Primary key
		/// </summary>
		public int IDRule
		{
			// Read without CheckAttributes, unlike the other accessors.
			get { return _Attributes.IDRule; }
		}

		/// <summary>
		/// ID of reason kind
		/// </summary>
		public int IDProcessingReasonKind
		{
			get
			{
				CheckAttributes("IDProcessingReasonKind");
				return _Attributes.IDProcessingReasonKind;
			}
			set
			{
				// SetAttrribute receives the field by reference, and its return value is assigned
				// back to the same field.
				_Attributes.IDProcessingReasonKind = SetAttrribute<Int32>(ref _Attributes.IDProcessingReasonKind, value);
			}
		}
		
		/// <summary>
		/// Unique identifier
		/// </summary>
		public Guid GUID
		{
			get
			{
				CheckAttributes("GUID");
				return _Attributes.GUID;
			}
			set
			{
				_Attributes.GUID = SetAttrribute<Guid>(ref _Attributes.GUID, value);
			}
		}

		/// <summary>
		/// Rule type (i.e., how the rule is applied)
		/// </summary>
		public EnumProcessingReasonRule RuleType
		{
			get
			{
				CheckAttributes("RuleType");
				// Stored as Int16 and cast to the enum without a range check, so an undefined
				// stored number comes back as an undefined enum value.
				return (EnumProcessingReasonRule)(_Attributes.RuleType);
			}
			set
			{
				// The enum is narrowed to Int16 for storage.
				_Attributes.RuleType = SetAttrribute<Int16>(ref _Attributes.RuleType, (Int16)value);
			}
		}
		
		/// <summary>
		/// Code of order state
		/// </summary>
		public Int16 OrderState
		{
			get
			{
				CheckAttributes("OrderState");
				return _Attributes.OrderState;
			}
			set
			{
				_Attributes.OrderState = SetAttrribute<Int16>(ref _Attributes.OrderState, value);
			}
		}
		
		/// <summary>
		/// True to force setting the expiration time
		/// </summary>
		public bool SetExpiration
		{
			get
			{
				CheckAttributes("SetExpiration");
				// The override is used only while SetExpirationIsValid is true; otherwise
				// DefSetExpiration is returned, whatever SetExpiration holds.
				if (SetExpirationIsValid)
					return _Attributes.SetExpiration;
				else return DefSetExpiration;
			}
			set
			{
				_Attributes.SetExpiration = SetAttrribute<Boolean>(ref _Attributes.SetExpiration, value);
				// Writing a value equal to the default does not clear the flag. Example: the
				// default is false; setting true marks the flag, and setting false afterwards
				// keeps the flag true, so the getter returns the stored false as an override. Only
				// ResetToDefault or a direct write clears it.
				if (_Attributes.SetExpiration != DefSetExpiration)
					SetExpirationIsValid = true;
			}
		}

		/// <summary>
		/// Default used by SetExpiration while no override is marked valid.
		/// </summary>
		public Boolean DefSetExpiration
		{
			get
			{
				CheckAttributes("DefSetExpiration");
				return _Attributes.DefSetExpiration;
			}
			set
			{
				_Attributes.DefSetExpiration = SetAttrribute<Boolean>(ref _Attributes.DefSetExpiration, value);
			}
		}
		
		/// <summary>
		/// Marks whether SetExpiration holds an override; ResetToDefault clears it and IsChanged
		/// reports it.
		/// </summary>
		public Boolean SetExpirationIsValid
		{
			get
			{
				CheckAttributes("SetExpirationIsValid");
				return _Attributes.SetExpirationIsValid;
			}
			set
			{
				_Attributes.SetExpirationIsValid = SetAttrribute<Boolean>(ref _Attributes.SetExpirationIsValid, value);
			}
		}

		/// <summary>
		/// The expiration value in ExpirationUnit units
		/// </summary>
		public int Expiration
		{
			get
			{
				CheckAttributes("Expiration");
				// Int32.MinValue means no override. Any other stored number, including zero or a
				// negative one, takes precedence over DefExpiration.
				if (_Attributes.Expiration > Int32.MinValue)
					return _Attributes.Expiration;
				else return DefExpiration;
			}
			set
			{
				_Attributes.Expiration = SetAttrribute<Int32>(ref _Attributes.Expiration, value);
			}
		}
		
		/// <summary>
		/// Default count used while Expiration holds Int32.MinValue; it also starts at
		/// Int32.MinValue, so when both are unset the getter yields Int32.MinValue.
		/// </summary>
		public int DefExpiration
		{
			get
			{
				CheckAttributes("DefExpiration");
				return _Attributes.DefExpiration;
			}
			set
			{
				_Attributes.DefExpiration = SetAttrribute<Int32>(ref _Attributes.DefExpiration, value);
			}
		}
		
		/// <summary>
		/// Border of the period in which the record is valid
		/// </summary>
		public EnumProcessingExpirationBorder ExpirationBorder
		{
			get
			{
				CheckAttributes("ExpirationBorder");
				// A stored 0 means no override and falls back to DefExpirationBorder; any nonzero
				// code is cast to the enum as is.
				if (_Attributes.ExpirationBorder != 0)
					return (EnumProcessingExpirationBorder)_Attributes.ExpirationBorder;
				else return DefExpirationBorder;
			}
			set
			{
				_Attributes.ExpirationBorder = SetAttrribute<Int16>(ref _Attributes.ExpirationBorder, (Int16)value);
			}
		}
		
		public EnumProcessingExpirationBorder DefExpirationBorder
		{
			get 
			{ 
				CheckAttributes("DefExpirationBorder");
				return (EnumProcessingExpirationBorder)_Attributes.DefExpirationBorder; 
			}
			set 
			{ 
				_Attributes.DefExpirationBorder = SetAttrribute<Int16>(ref _Attributes.DefExpirationBorder, (Int16)value); 
			}
		}

		/// <summary>
		/// Unit of the expiration value
		/// </summary>
		public EnumExpirationUnit ExpirationUnit
		{
			get
			{
				CheckAttributes("ExpirationUnit");
				// As with ExpirationBorder, a stored 0 falls back to DefExpirationUnit.
				if (_Attributes.ExpirationUnit != 0)
					return (EnumExpirationUnit)_Attributes.ExpirationUnit;
				else
					return DefExpirationUnit;
			}
			set
			{
				_Attributes.ExpirationUnit = SetAttrribute<Int16>(ref _Attributes.ExpirationUnit, (Int16)value);
			}
		}

		public EnumExpirationUnit DefExpirationUnit
		{
			get
			{
				CheckAttributes("DefExpirationUnit");
				return (EnumExpirationUnit)_Attributes.DefExpirationUnit;
			}
			set
			{
				_Attributes.DefExpirationUnit = SetAttrribute<Int16>(ref _Attributes.DefExpirationUnit, (Int16)value);
			}
		}

		/// <summary>
		/// True if this is built-in records not suitable for modification
		/// </summary>
		public bool BuiltIn
		{
			get
			{
				CheckAttributes("BuiltIn");
				return _Attributes.BuiltIn;
			}
			set
			{
				_Attributes.BuiltIn = SetAttrribute<Boolean>(ref _Attributes.BuiltIn, value);
			}
		}

		/// <summary>
		/// Other conditions (header text)
		/// </summary>
		public String OtherConditions 
		{
			get
			{
				CheckAttributes("OtherConditions");
				// Both null and the empty string count as no override and fall back to
				// DefOtherConditions.
				if (!String.IsNullOrEmpty(_Attributes.OtherConditions))
					return _Attributes.OtherConditions;
				else return DefOtherConditions;
			}
			set
			{
				_Attributes.OtherConditions = SetAttrribute<String>(ref _Attributes.OtherConditions, value);
			}
		}

		public String DefOtherConditions
		{
			get
			{
				CheckAttributes("DefOtherConditions");
				return _Attributes.DefOtherConditions;
			}
			set
			{
				_Attributes.DefOtherConditions = SetAttrribute<String>(ref _Attributes.DefOtherConditions, value);
			}
		}

		/// <summary>
		/// True to force legal title change (mutually xclusive with link to new legal title)
		/// </summary>
		public bool ChangeLegalTitle
		{
			get
			{
				CheckAttributes("ChangeLegalTitle");
				// Same flag-gated fallback as SetExpiration: the override applies only while
				// ChangeLegalTitleIsValid is true.
				if (ChangeLegalTitleIsValid)
					return _Attributes.ChangeLegalTitle;
				else return DefChangeLegalTitle;
			}
			set
			{
				_Attributes.ChangeLegalTitle = SetAttrribute<Boolean>(ref _Attributes.ChangeLegalTitle, value);
				// As with SetExpiration, writing the default value back leaves the flag set.
				if (_Attributes.ChangeLegalTitle != DefChangeLegalTitle)
					ChangeLegalTitleIsValid = true;
			}
		}
		
		/// <summary>
		/// Default value of ChangeLegalTitle
		/// </summary>
		public bool DefChangeLegalTitle
		{
			get
			{
				CheckAttributes("DefChangeLegalTitle");
				return _Attributes.DefChangeLegalTitle;
			}
			set
			{
				_Attributes.DefChangeLegalTitle = SetAttrribute<Boolean>(ref _Attributes.DefChangeLegalTitle, value);
			}
		}
		
		/// <summary>
		/// True if ChangeLegalTitle overrides its default value
		/// </summary>
		public bool ChangeLegalTitleIsValid
		{
			get
			{
				CheckAttributes("ChangeLegalTitleIsValid");
				return _Attributes.ChangeLegalTitleIsValid;
			}
			set
			{
				_Attributes.ChangeLegalTitleIsValid = SetAttrribute<Boolean>(ref _Attributes.ChangeLegalTitleIsValid, value);
			}
		}

		/// <summary>
		/// ID of the new legal title (mutually exclusive with ChangeLegalTitle)
		/// </summary>
		public int IDNewLegalTitle
		{
			get
			{
				CheckAttributes("IDNewLegalTitle");
				// Raw stored key with no fallback, Int32.MinValue when unset; the default is
				// applied by NewLegalTitle, not here.
				return _Attributes.IDNewLegalTitle;
			}
			set
			{
				_Attributes.IDNewLegalTitle = SetAttrribute<Int32>(ref _Attributes.IDNewLegalTitle, value);
			}
		}
		
		/// <summary>
		/// Default ID of the new legal title
		/// </summary>
		public int DefIDNewLegalTitle
		{
			get
			{
				CheckAttributes("DefIDNewLegalTitle");
				return _Attributes.DefIDNewLegalTitle;
			}
			set
			{
				_Attributes.DefIDNewLegalTitle = SetAttrribute<Int32>(ref _Attributes.DefIDNewLegalTitle, value);
			}
		}

		/// <summary>
		/// Second override legal-title key; Int32.MinValue when unset, and IsChanged counts only
		/// values above zero as set.
		/// </summary>
		public int IDNewLegalTitle2
		{
			get
			{
				CheckAttributes("IDNewLegalTitle2");
				return _Attributes.IDNewLegalTitle2;
			}
			set
			{
				_Attributes.IDNewLegalTitle2 = SetAttrribute<int>(ref _Attributes.IDNewLegalTitle2, value);
			}
		}

		/// <summary>
		/// Default for the second legal-title key, resolved by DefNewLegalTitle2.
		/// </summary>
		public int DefIDNewLegalTitle2
		{
			get
			{
				CheckAttributes("DefIDNewLegalTitle2");
				return _Attributes.DefIDNewLegalTitle2;
			}
			set
			{
				_Attributes.DefIDNewLegalTitle2 = SetAttrribute<int>(ref _Attributes.DefIDNewLegalTitle2, value);
			}
		}

		/// <summary>
		/// Navigation N:1 to ProcessingReasonKind
		/// </summary>
		public ProcessingReasonKind Kind
		{
			get
			{
				// Passes the cached instance and IDProcessingReasonKind to GetPropertyValue and
				// stores the result back into the cache.
				return _Kind = (ProcessingReasonKind)GetPropertyValue("Kind", _Kind, IDProcessingReasonKind);
			}
			set
			{
				// Writes the new kind's ID into the attribute, or Int32.MinValue when value is
				// null, and caches the returned object.
				_Kind = (ProcessingReasonKind)SetProperty(_Kind, value, 
					ref _Attributes.IDProcessingReasonKind, value != null? value.IDProcessingReasonKind: Int32.MinValue);
			}
		}
		
		/// <summary>
		/// Effective legal title: the override when it resolves to an object, else
		/// DefNewLegalTitle.
		/// </summary>
		public LegalTitle NewLegalTitle
		{
			get
			{
				// Resolution uses IDNewLegalTitle and refreshes the _NewLegalTitle cache that
				// CustomNewLegalTitle also uses.
				_NewLegalTitle = (LegalTitle)GetPropertyValue("NewLegalTitle", _NewLegalTitle, IDNewLegalTitle);
				if (_NewLegalTitle != null)
					return _NewLegalTitle;
				else return DefNewLegalTitle;
			}
			set
			{
				// Assigning null stores Int32.MinValue as IDNewLegalTitle, after which the getter
				// falls back to the default; ResetToDefault uses this.
				_NewLegalTitle = (LegalTitle)SetProperty(_NewLegalTitle, value,
					ref _Attributes.IDNewLegalTitle, value != null ? value.IDLegalTitle : Int32.MinValue);
			}
		}
		
		/// <summary>
		/// Override only: the same cache and key as NewLegalTitle but without the default fallback,
		/// so it returns null when no override resolves.
		/// </summary>
		public LegalTitle CustomNewLegalTitle
		{
			get
			{
				_NewLegalTitle = (LegalTitle)GetPropertyValue("NewLegalTitle", _NewLegalTitle, IDNewLegalTitle);
				return _NewLegalTitle;
			}
			set
			{
				_NewLegalTitle = (LegalTitle)SetProperty(_NewLegalTitle, value, 
					ref _Attributes.IDNewLegalTitle, value != null? value.IDLegalTitle: Int32.MinValue);
			}
		}
		
		/// <summary>
		/// Default legal title resolved from DefIDNewLegalTitle; NewLegalTitle returns it whenever
		/// no override resolves.
		/// </summary>
		public LegalTitle DefNewLegalTitle
		{
			get
			{
				return _DefNewLegalTitle = (LegalTitle)GetPropertyValue("DefNewLegalTitle", _DefNewLegalTitle, DefIDNewLegalTitle);
			}
			set
			{
				_DefNewLegalTitle = (LegalTitle)SetProperty(_DefNewLegalTitle, value, 
					ref _Attributes.DefIDNewLegalTitle, value != null? value.IDLegalTitle: Int32.MinValue);
			}
		}

		/// <summary>
		/// Effective second legal title, with the same override-then-default order as
		/// NewLegalTitle.
		/// </summary>
		public LegalTitle NewLegalTitle2
		{
			get
			{
				_NewLegalTitle2 = (LegalTitle)GetPropertyValue("NewLegalTitle2", _NewLegalTitle2, IDNewLegalTitle2);
				if (_NewLegalTitle2 != null)
					return _NewLegalTitle2;
				else return DefNewLegalTitle2;
			}
			set
			{
				_NewLegalTitle2 = (LegalTitle)SetProperty(_NewLegalTitle2, value,
					ref _Attributes.IDNewLegalTitle2, value != null ? value.IDLegalTitle : Int32.MinValue);
			}
		}

		/// <summary>
		/// Override-only view of the second legal title; it shares the cache and key with
		/// NewLegalTitle2.
		/// </summary>
		public LegalTitle CustomNewLegalTitle2
		{
			get
			{
				_NewLegalTitle2 = (LegalTitle)GetPropertyValue("NewLegalTitle2", _NewLegalTitle2, IDNewLegalTitle2);
				return _NewLegalTitle2;
			}
			set
			{
				_NewLegalTitle2 = (LegalTitle)SetProperty(_NewLegalTitle2, value,
					ref _Attributes.IDNewLegalTitle2, value != null ? value.IDLegalTitle : Int32.MinValue);
			}
		}

		/// <summary>
		/// Default second legal title resolved from DefIDNewLegalTitle2.
		/// </summary>
		public LegalTitle DefNewLegalTitle2
		{
			get
			{
				return _DefNewLegalTitle2 = (LegalTitle)GetPropertyValue("DefNewLegalTitle2", _DefNewLegalTitle2, DefIDNewLegalTitle2);
			}
			set
			{
				_DefNewLegalTitle2 = (LegalTitle)SetProperty(_DefNewLegalTitle2, value,
					ref _Attributes.DefIDNewLegalTitle2, value != null ? value.IDLegalTitle : Int32.MinValue);
			}
		}

		/// <summary>
		/// Measures from the current local time by delegating to the overload below.
		/// </summary>
		internal DateTime GetExpirationTime(double afterMonths)
		{
			return GetExpirationTime(afterMonths, DateTime.Now);
		}

		/// <summary>
		/// Adds two spans to since: first an offset of afterMonths, then the rule's effective
		/// Expiration in its effective ExpirationUnit.
		/// </summary>
		internal DateTime GetExpirationTime(double afterMonths, DateTime since)
		{
			DateTime dtNow = since;
			// Zero or negative afterMonths adds no offset. Otherwise the whole part is added as
			// calendar months and the fraction as days of a 30-day month.
			if (afterMonths > 0)
			{
				int months = (int)Math.Floor(afterMonths);
				double rest = afterMonths - months;
				// Math.Round rounds midpoints to even. Example: afterMonths 2.25 gives months 2,
				// rest 0.25 and 7.5 days, rounded to 8, so 10 January becomes 10 March and then 18
				// March.
				int days = (int)Math.Round((rest * 30));

				// Months go first, so DateTime.AddMonths clamps to the month's end before the days
				// are added; for example, 31 January plus one month is the last day of February.
				dtNow = dtNow.AddMonths(months);
				dtNow = dtNow.AddDays(days);
			}

			DateTime until = dtNow;
			// Unit and count are read through the properties, so defaults apply. A unit matching
			// none of the four cases leaves until at the offset start. Example: unit MONTH and
			// Expiration 6 move 18 March to 18 September.
			switch (ExpirationUnit)
			{
				case EnumExpirationUnit.DAY:
					until = until.AddDays(Expiration);
					break;
				case EnumExpirationUnit.HOUR: 
					until = until.AddHours(Expiration);
					break;
				case EnumExpirationUnit.MONTH:
					until = until.AddMonths(Expiration);
					break;
				case EnumExpirationUnit.YEAR:
					until = until.AddYears(Expiration);
					break;
			}
			return until;
		}

		/// <summary>
		/// Clears the overrides so the getters return defaults. The two legal-title setters store
		/// Int32.MinValue as IDs, the IsValid flags are cleared without touching SetExpiration or
		/// ChangeLegalTitle themselves, Expiration returns to its sentinel, border and unit are set
		/// to UNKNOWN, and OtherConditions becomes empty so its getter falls back.
		/// </summary>
		public void ResetToDefault()
		{
			NewLegalTitle = null;
			NewLegalTitle2 = null;
			SetExpirationIsValid = false;
			ChangeLegalTitleIsValid = false;
			Expiration = Int32.MinValue;
			ExpirationBorder = EnumProcessingExpirationBorder.UNKNOWN;
			ExpirationUnit = EnumExpirationUnit.UNKNOWN;
			OtherConditions = String.Empty;
		}

		/// <summary>
		/// Reports whether any override is in place by reading raw attributes, not the fallback
		/// getters. Legal-title IDs count only above zero, so Int32.MinValue, zero and negatives
		/// are unset. Border and unit count when nonzero, and OtherConditions counts when
		/// non-empty. Expiration, RuleType and OrderState are not consulted.
		/// </summary>
		public bool IsChanged()
		{
			CheckAttributes();
			bool isChanged = IDNewLegalTitle > 0
				||
				IDNewLegalTitle2 > 0
				||
				ChangeLegalTitleIsValid
				||
				SetExpirationIsValid
				||
				_Attributes.ExpirationBorder != 0
				||
				MyAttributes.ExpirationUnit != 0
				||
				!String.IsNullOrEmpty(MyAttributes.OtherConditions);

			return isChanged;
		}
		
		
	/// <summary>
	/// Attributes of ProcessingReasonRule business object
	/// </summary>
    [Table(BusinessConstants.tabProcessingReasonRule , BusinessConstants.dbfc_ProcessingReasonRule_IDRule, BusinessConstants.dbfc_Did_BuiltIn)]
	private class ProcessingReasonRuleAttributes: BaseAttributes
	{
		/// <summary>
		/// Primary key accessors map onto IDRule, which stays Int32.MinValue until a key is
		/// assigned.
		/// </summary>
		public override Int32 GetPrimaryKey()
        {
            return IDRule;
        }

		public override void SetPrimaryKey(Int32 Value)
        {
            IDRule = Value;
        }

		public Int32 IDRule = Int32.MinValue;
		
		[Field(DBFields.dbf_ProcessingReasonRule_IDProcessingReasonKind, false)]
		public Int32 IDProcessingReasonKind = Int32.MinValue;
		
		/// <summary>
		/// Each new attributes instance gets a fresh GUID; CreateNew overwrites it with the
		/// caller's GUID.
		/// </summary>
		public Guid GUID = Guid.NewGuid();
		
		[Field(DBFields.dbf_ProcessingReasonRule_BuiltIn, false)]
		public Boolean BuiltIn = false;
		
		[Field(DBFields.dbf_ProcessingReasonRule_RuleType, false)]
		public Int16 RuleType = 0;
		
		public Int16 OrderState = 0;

		/// <summary>
		/// Override value, default value and validity flag for SetExpiration; the getter picks
		/// between the first two by the flag.
		/// </summary>
		public Boolean SetExpiration = false;
		public Boolean DefSetExpiration = false;
		public Boolean SetExpirationIsValid = false;

		[Field(DBFields.dbf_ProcessingReasonRule_ExpirationBorder, false)]
		public Int16 ExpirationBorder = 0;
		[Field(DBFields.dbf_ProcessingReasonRule_DefExpirationBorder, false)]
		public Int16 DefExpirationBorder = 0;

		[Field(DBFields.dbf_ProcessingReasonRule_ExpirationUnit, false)]
		public Int16 ExpirationUnit = 0;
		[Field(DBFields.dbf_ProcessingReasonRule_DefExpirationUnit, false)]
		public Int16 DefExpirationUnit = 0;
		/// <summary>
		/// Int32.MinValue is the unset sentinel for the count and for every legal-title key below.
		/// </summary>
		public Int32 Expiration = Int32.MinValue;
		public Int32 DefExpiration = Int32.MinValue;
		public Boolean ChangeLegalTitle = false;
		public Boolean DefChangeLegalTitle = false;
		public Boolean ChangeLegalTitleIsValid = false;
		public Int32 IDNewLegalTitle = Int32.MinValue;
		public Int32 DefIDNewLegalTitle = Int32.MinValue;
		public Int32 IDNewLegalTitle2 = Int32.MinValue;
		public Int32 DefIDNewLegalTitle2 = Int32.MinValue;

		/// <summary>
		/// Empty strings mean unset; the OtherConditions getter then falls back to
		/// DefOtherConditions.
		/// </summary>
		public String OtherConditions = String.Empty;
		public String DefOtherConditions = String.Empty;
	}
	}

    /// <summary>
    /// Link row tying a processing reason kind to a data input event, looked up or created by that
    /// pair.
    /// </summary>
    [Table(BusinessConstants.tabProcessingReasonKindToEvent, BusinessConstants.dbfc_ProcessingReasonKindToEvent_IDRow, BusinessConstants.dbfc_Did_BuiltIn)]
    public class ProcessingReasonKindToEvent: BaseBusinessObject
    {
        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonKindToEventAttributes();
        }
        
        private ProcessingReasonKindToEventAttributes _Attributes = null;
        private ProcessingReasonKind _Kind = null;
        private DataInputEventEnum _Event;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProcessingReasonKindToEvent(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) :
            base (inBusinessCore, propertyInfos, KeyObjects)
        {            
        }

        /// <summary>
        /// Loads the link row for the kind and event. When none exists and CreateNewIfNotExists is
        /// true, it fills in both keys and marks the object INSERTED.
        /// </summary>
        public ProcessingReasonKindToEvent(BusinessCore core, ProcessingReasonKind reasonKind, 
			DataInputEventEnum inputEvent, bool CreateNewIfNotExists):
			base(core)
        {
            // A null kind or the UNKNOWN event throws ArgumentException before any lookup.
            if (reasonKind == null || inputEvent == DataInputEventEnum.UNKNOWN)
                throw new ArgumentException("Arguments ReasonKind and InputEvent are required");

			if (reasonKind != null)
            try
            {
                // The event is cast to short to match the Int16 Event attribute. Unlike the rule
                // constructor, the lookup runs even when the kind's ID is Int32.MinValue.
                LoadByForeignKeys(
                    new string[] {"intIDProcessingReasonKind", "intEvent" },
                    new object[] { reasonKind.IDProcessingReasonKind, (short)inputEvent });
            } catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
            {
				// When creation is not allowed, the not-found exception is swallowed and the keys
				// stay at their initial values.
				if (CreateNewIfNotExists)
                CreateNew(reasonKind, inputEvent);
                
            }
			else
				CreateNew(reasonKind, inputEvent);
        }

        /// <summary>
        /// Sets the cached kind, the event, both key attributes and the INSERTED save state.
        /// </summary>
        private void CreateNew(ProcessingReasonKind reasonKind, DataInputEventEnum inputEvent)
        {
            _Kind = reasonKind;
            _Event = inputEvent;
            _Attributes.IDProcessingReasonKind = reasonKind.IDProcessingReasonKind;
            _Attributes.Event = (short)inputEvent;
            _SaveState = EnumSaveState.INSERTED;
        }        
        
        public ProcessingReasonKindToEvent(BusinessCore core, int PrimaryKey): base(core, PrimaryKey)
        {
        }
        
        public ProcessingReasonKindToEvent( BusinessCore core, ObjectData data, string Property)
            : base (core, data, Property)
        {
        }

        /// <summary>
        /// Returns the primary key through the attributes' GetPrimaryKey, which reads IDRow.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.GetPrimaryKey(); }
        }

        /// <summary>
        /// ID of reason kind
        /// </summary>
        public int IDProcessingReasonKind
        {
            get 
            { 
                CheckAttributes("IDProcessingReasonKind");
                return _Attributes.IDProcessingReasonKind;
            }
            set
            {
                _Attributes.IDProcessingReasonKind = SetAttrribute<Int32>(ref _Attributes.IDProcessingReasonKind, value); 
            }
        }
        
        public DataInputEventEnum Event
        {
            get 
            { 
                CheckAttributes("Event");
                // Cast from Int16 without a range check.
                return (DataInputEventEnum)_Attributes.Event;
            }
            set
            {
                _Attributes.Event = SetAttrribute<Int16>(ref _Attributes.Event, (Int16)value);
            }
        }
        
        public Boolean BuiltIn
        {
            get 
            { 
				CheckAttributes("BuiltIn");
                return _Attributes.BuiltIn; 
            }
            set
            {
                _Attributes.BuiltIn = SetAttrribute<Boolean>(ref _Attributes.BuiltIn, value ); 
            }
        }
        
        /// <summary>
        /// Navigation N:1 to ProcessingReasonKind
        /// </summary>
        public ProcessingReasonKind Kind
        {
            get
            { 
                // Resolves the kind from IDProcessingReasonKind and caches it, as in
                // ProcessingReasonRule.Kind.
                return _Kind = (ProcessingReasonKind)GetPropertyValue("Kind", _Kind, IDProcessingReasonKind); 
            }
            set
            {
                _Kind = (ProcessingReasonKind)SetProperty(_Kind, value, 
                    ref _Attributes.IDProcessingReasonKind, value != null? value.IDProcessingReasonKind : Int32.MinValue) ;
            }
        }

		/// <summary>
		/// Column holder; IDRow is the primary key and starts at Int32.MinValue.
		/// </summary>
		private class ProcessingReasonKindToEventAttributes : BaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDRow;
			}

			public override void SetPrimaryKey(int Value)
			{
				IDRow = Value;
			}
			
			public Int32 IDRow = Int32.MinValue;
			[Field(BusinessConstants.dbf_ProcessingReasonKindToEvent_Event, false)]
			public Int16 Event = 0;
			
			[Field(DBFields.dbf_ProcessingReasonKindToEvent_IDProcessingReasonKind, false)]
			public Int32 IDProcessingReasonKind = Int32.MinValue;
			
			[Field(DBFields.dbf_ProcessingReasonKindToEvent_BuiltIn, false)]
			public Boolean BuiltIn = false;
			
		}
    }

    /// <summary>
    /// Collection of log data processings
    /// </summary>
	[Collection("LogDataProcessing")]
	public class LogDataProcessingCollection: BasicCollection
	{
		/// <summary>
		/// Constructors pass straight through to BasicCollection; the class is tagged with the
		/// LogDataProcessing collection name.
		/// </summary>
		public LogDataProcessingCollection(BusinessCore core, string Name)
			: base(core, Name)
		{ }

		/// <summary>
		/// The owner variant is protected, so only derived collections can bind an owner.
		/// </summary>
		protected LogDataProcessingCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
			: base(core, Name, Owner)
		{ }

		public LogDataProcessingCollection(BasicCollection parentCollection)
			: base(parentCollection)
		{ }
	}

	/// <summary>
	/// Collection of log data processings for assigned processing kind
	/// </summary>
	[Collection("LogDataProcessing")]
	public class LogDataProcessingCollectionForAssignedReason : BasicCollection
	{
		/// <summary>
		/// Same collection tag as LogDataProcessingCollection; its owner constructor takes an
		/// AssignedProcessingReason rather than any business object.
		/// </summary>
		public LogDataProcessingCollectionForAssignedReason(BusinessCore core, string Name)
			: base(core, Name)
		{ }

		protected LogDataProcessingCollectionForAssignedReason(BusinessCore core, string Name, AssignedProcessingReason Reason)
			: base(core, Name, Reason)
		{ }

		public LogDataProcessingCollectionForAssignedReason(BasicCollection parentCollection)
			: base(parentCollection)
		{ }
	}

	/// <summary>
	/// Collection of kind-to-event links with search helpers and a switch that restricts both the
	/// query filter and the view filter to built-in rows.
	/// </summary>
	[Collection("ProcessingReasonKindToEvent")]
    public class ProcessingReasonKindToEventCollection: BasicCollection
    {
        public ProcessingReasonKindToEventCollection(BusinessCore core, string Name)
            : base(core, Name)
        { }

        public ProcessingReasonKindToEventCollection(BasicCollection parentCollection)
            : base(parentCollection)
        { }

        protected ProcessingReasonKindToEventCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        { }

        public ProcessingReasonKindToEventCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        protected ProcessingReasonKindToEventCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }

        /// <summary>
        /// Linear scan that returns the first link whose Event equals inputEvent, or null when none
        /// matches or the collection is empty.
        /// </summary>
        public ProcessingReasonKindToEvent FindByEvent(DataInputEventEnum inputEvent)
        {
            for (int i = 0; i < Count; i++)
            {
                ProcessingReasonKindToEvent item = this[i] as ProcessingReasonKindToEvent;
                if (item.Event == inputEvent)
                    return item;
            }
            return null;
        }

        public bool BuiltInOnly
        {
            get
            {
                // True only when the SQL filter holds an EQUAL BuiltIn constraint whose value is
                // the int 1; the view filter is not consulted here.
                WhereFilterValue fValue = DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.EQUAL);

                return (fValue != null && fValue.Value != null && ((int)fValue.Value)==1);
            }
            set
            {
                // Setting the current state again does nothing. Turning it on adds the same
                // BuiltIn = 1 constraint to both the SQL filter and the view filter; turning it
                // off removes it from both.
                if (!BuiltInOnly)
                {
                    if (value)
                    {
                        WhereFilterValue fValue = DynamicSql.FilterRoot.AddFilterValue(this.BusinessCore.Config.GetConstraint("BuiltIn"));
                        fValue.Value = 1;
                        fValue.CompareOperator = EnumCompareOperator.EQUAL;

                        fValue = ViewFilter.FilterRoot.AddFilterValue(this.BusinessCore.Config.GetConstraint("BuiltIn"));
                        fValue.Value = 1;
                        fValue.CompareOperator = EnumCompareOperator.EQUAL;
                    }
                }
                else
                {
                    if (!value)
                    {
                        WhereFilterValue fValue = DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.EQUAL);
                        // fValue is non-null here because the BuiltInOnly getter has just found
                        // this constraint.
                        DynamicSql.FilterRoot.RemoveFilterValue(fValue);

                        // The view filter may lack the constraint, because the getter checks only
                        // the SQL filter; hence the null check.
                        fValue = ViewFilter.FilterRoot.IsAppliedConstr("BuiltIn", Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.EQUAL);
                        if (fValue != null)
                            ViewFilter.FilterRoot.RemoveFilterValue(fValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first item whose Event occurs in inputEvents. An empty collection
        /// yields false, and when items are present, a null array makes Array.IndexOf throw
        /// ArgumentNullException.
        /// </summary>
        public bool ContainsAny(DataInputEventEnum[] inputEvents)
        {
            for (int i = 0; i < this.Count; i++)
            {
                DataInputEventEnum theEvent = ((ProcessingReasonKindToEvent)this[i]).Event;
                int index = Array.IndexOf(inputEvents, theEvent);
                if (index != -1) return true;
            }

            return false;
        }
    }    
    
    /// <summary>
    /// Same collection bound to an owning ProcessingReasonKind through the protected base
    /// constructors.
    /// </summary>
    [Collection("ProcessingReasonKindToEvent")]
    public class ProcessingReasonKindToEventCollectionForReasonKind : ProcessingReasonKindToEventCollection
    {
        public ProcessingReasonKindToEventCollectionForReasonKind(BusinessCore core, string Name, ProcessingReasonKind Owner)
            : base(core, Name, Owner)
        { }

        public ProcessingReasonKindToEventCollectionForReasonKind(BasicCollection parentCollection)
            : base(parentCollection)
        { }

        public ProcessingReasonKindToEventCollectionForReasonKind(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, ProcessingReasonKind Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }
    }

	/// <summary>
	/// Link row tying a ProcessingReasonRule to an order state code.
	/// </summary>
	[Table("ProcessingReasonRuleInOrderState", "intIDRow", "BuiltIn")]
	public class ProcessingReasonRuleInOrderState: BaseBusinessObject 
	{
		private ProcessingReasonRule _Rule = null;

		private ProcessingReasonRuleInOrderStateAttributes _Attributes = null;

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
			_Attributes = new ProcessingReasonRuleInOrderStateAttributes();
		}

		public ProcessingReasonRuleInOrderState(BusinessCore core)
			: base(core)
		{ }

		public ProcessingReasonRuleInOrderState(BusinessCore core, int PrimaryKey)
			: base(core, PrimaryKey)
		{ }

		public ProcessingReasonRuleInOrderState(BusinessCore core, PropertyInfo[] propInfos, object[] keyValues)
			: base(core, propInfos, keyValues)
		{ }

		public ProcessingReasonRuleInOrderState(BusinessCore core, ObjectData Data, string PropertyName)
			: base(core, Data, PropertyName)
		{ }
		
		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		/// <summary>
		/// Foreign key to the rule; the Rule navigation resolves and caches the object from it.
		/// </summary>
		public int IDRule
		{
			get
			{
				CheckAttributes("IDRule");
				return _Attributes.IDRule;
			}
			set
			{
				_Attributes.IDRule = SetAttrribute<Int32>(ref _Attributes.IDRule, value);
			}
		}

		public Int16 OrderState
		{
			get
			{
				CheckAttributes("OrderState");
				return _Attributes.OrderState;
			}
			set
			{
				_Attributes.OrderState = SetAttrribute<Int16>(ref _Attributes.OrderState, value);
			}
		}

		public Boolean BuiltIn
		{
			get
			{
				CheckAttributes("BuiltIn");
				return _Attributes.BuiltIn;
			}
			set
			{
				_Attributes.BuiltIn = SetAttrribute<Boolean>(ref _Attributes.BuiltIn, value);
			}
		}

		public ProcessingReasonRule Rule
		{
			get
			{
				// Resolves the rule from IDRule through GetPropertyValue and stores it back into
				// _Rule.
				return _Rule = (ProcessingReasonRule)GetPropertyValue("Rule", _Rule, IDRule);
			}
			set
			{
				// Assigning a rule copies its IDRule into the attribute, or Int32.MinValue for
				// null.
				_Rule = (ProcessingReasonRule)SetProperty(_Rule, value,
					ref _Attributes.IDRule, value != null ? value.IDRule : Int32.MinValue);
			}
		}

		private class ProcessingReasonRuleInOrderStateAttributes : BaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDRow;
			}

			public override void SetPrimaryKey(int Value)
			{
				IDRow = Value;
			}

			/// <summary>
			/// Primary key, Int32.MinValue until assigned.
			/// </summary>
			public Int32 IDRow = Int32.MinValue;

			[Field(BusinessConstants.dbf_ProcessingReasonRuleInOrderState_IDRule, false)]
			public Int32 IDRule = Int32.MinValue;

			[Field(BusinessConstants.dbf_ProcessingReasonRuleInOrderState_OrderState, false)]
			public Int16 OrderState = 0;

			[Field(DBFields.dbf_ProcessingReasonRuleInOrderState_BuiltIn, false)]
			public Boolean BuiltIn = false;
		}
	}

	#region "UserConsentCollection"

	/// <summary>
	/// Thin wrapper tagged UserConsent; each of its three constructors passes straight to
	/// BasicCollection.
	/// </summary>
	[Collection("UserConsent")]
	public class UserConsentCollection: BasicCollection
	{
		public UserConsentCollection(BusinessCore core, string Name)
			: base(core, Name)
		{ }

		public UserConsentCollection(BasicCollection parentCollection)
			: base(parentCollection)
		{ }

		protected UserConsentCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
			: base(core, Name, Owner)
		{ }
	}
	#endregion "UserConsentCollection"
}
