/*
 * Links a parcel service to a delivery method and can name the carrier and service type to use for
 * it. It also holds free-form options packed into one string. The two foreign-key IDs are exposed
 * only through getters and change through the ParcelService and DeliveryMethod references, which
 * resolve from the stored IDs and are cached in backing fields. Options are parsed into a
 * case-insensitive dictionary on first use and rewritten into the string on every change. Saving
 * writes a held carrier before the link itself so the link's IDCarrier is known; the collection
 * class finds links by delivery method ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ParcelServices {
	class ParcelServiceForDeliveryMethodAttributes : BaseAttributes {
		public override int GetPrimaryKey() { return IDRow; }
		
		public override void SetPrimaryKey(int Value) { IDRow = Value; }

		/// <summary>
		/// All keys start at int.MinValue. Options holds the packed option string that parseOptions
		/// reads.
		/// </summary>
		public int IDRow = int.MinValue;
		public int IDParcelService = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;
		public int IDCarrier = int.MinValue;
		public string ServiceType = string.Empty;

		public string Options = string.Empty;
	}

	public class ParcelServiceForDeliveryMethod :BaseBusinessObject {
		/// <summary>
		/// Parsed view of strOptions, created on the first GetOption or SetOption call.
		/// </summary>
		private Dictionary<string, string> _Options;

		#region Attributes declaration

		private ParcelServiceForDeliveryMethodAttributes _Attributes = new ParcelServiceForDeliveryMethodAttributes();

		#endregion

		#region Property pointers declaration

		private ParcelService _ParcelService = null;
		private DeliveryMethod _DeliveryMethod = null;
		private ParcelServiceCarrier _Carrier = null;

		#endregion

		#region Constructors //////////////////////////////////////////////////////////

		public ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
		public ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		internal ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		/// <summary>
		/// Sets the references through their setters, then writes both key attributes directly from
		/// the passed objects.
		/// </summary>
		internal ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore, ParcelService parcelService, DeliveryMethod deliveryMethod) : base(inBusinessCore) {
			ParcelService = parcelService;
			DeliveryMethod = deliveryMethod;
			_Attributes.IDParcelService = parcelService.IDParcelService;
			_Attributes.IDDeliveryMethod = deliveryMethod.IDDeliveryMethod;
		}

		public ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
		public ParcelServiceForDeliveryMethod(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

		#endregion

		#region Property methods ////////////////////////////////////////////////////

		public int IDRow {
			get {
				return _Attributes.IDRow;
			}
		}

		public int IDParcelService {
			get {
				CheckAttributes("IDParcelService");
				return _Attributes.IDParcelService;
			}
		}

		public int IDDeliveryMethod {
			get {
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;
			}
		}

		public int IDCarrier {
			get { 
				CheckAttributes("IDCarrier"); 
				return _Attributes.IDCarrier; 
			}
			set { 
				_Attributes.IDCarrier = SetAttrribute(ref _Attributes.IDCarrier, value); 
			}
		}

		public string ServiceType {
			get {
				CheckAttributes("ServiceType");
				return _Attributes.ServiceType;
			}
			set {
				_Attributes.ServiceType = SetAttrribute(ref _Attributes.ServiceType, value);
			}
		}

		public string strOptions {
			get {
				CheckAttributes("Options");
				return _Attributes.Options;
			}
			set {
				_Attributes.Options = SetAttrribute(ref _Attributes.Options, value);
			}
		}

		/// <summary>
		/// Returns null for an option name that is not present; names match case-insensitively.
		/// </summary>
		public string GetOption(string name) {
			if (_Options == null) _Options = parseOptions();
			if (_Options.ContainsKey(name)) return _Options[name];
			else return null;
		}

		/// <summary>
		/// Updates the parsed dictionary, then re-serializes the whole dictionary into strOptions
		/// with ';' as the separator, so the attribute setter records the change.
		/// </summary>
		public void SetOption(string name, string value) {
			if(_Options == null) _Options = parseOptions();
			if(_Options.ContainsKey(name)) _Options[name] = value;
			else _Options.Add(name, value);
			strOptions = Misc.General.StaticFunctions.Join(_Options, ';');
		}


		/// <summary>
		/// A null or empty option string gives an empty dictionary. Otherwise each ';'-separated
		/// part is split into a name and a value, and a name appearing twice throws from
		/// Dictionary.Add.
		/// </summary>
		private Dictionary<string, string> parseOptions() {
			Dictionary<string, string> inv = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
			if (string.IsNullOrEmpty(strOptions)) return inv;
			string[] tmp = strOptions.Split(';');
			foreach(string nameValue in tmp) {
				string[] nv = Misc.General.StaticFunctions.SplitNameValue(nameValue);
				string name = nv[0]; string value = nv[1];
				inv.Add(name, value);
			}
			return inv;
		}

		#endregion

		#region Implementation of abstract members ////////////////////////////////

		protected override MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

		#endregion

		#region Object reference methods ////////////////////////////////////////////////////

		public ParcelService ParcelService {
			get {
				// The resolved object is stored back into the backing field, so later reads reuse
				// it.
				return _ParcelService = (ParcelService)GetPropertyValue("ParcelService", _ParcelService, IDParcelService);
			}
			set {
				_ParcelService = (ParcelService)SetProperty(_ParcelService, value, ref _Attributes.IDParcelService, (value != null ? value.IDParcelService : int.MinValue));
			}
		}

		public DeliveryMethod DeliveryMethod {
			get {
				return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
			}
			set {
				_DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, (value != null ? value.IDDeliveryMethod : int.MinValue));
			}
		}

		[ExchangeAttrs(true, CreateObjectMethod = "EnsureCarrier")]
		public ParcelServiceCarrier Carrier {
			get {
				return _Carrier = (ParcelServiceCarrier)GetPropertyValue("Carrier", _Carrier, IDCarrier);
			}
			set {
				// The carrier's own IDCarrier becomes this link's key, or int.MinValue when the
				// carrier is cleared.
				_Carrier = (ParcelServiceCarrier)SetProperty(_Carrier, value, ref _Attributes.IDCarrier, (value != null ? value.IDCarrier : int.MinValue));
			}
		}

		//--------------------------------------------------
		//- CarrierCode is not stored in database ----------
		//--------------------------------------------------

		public string CarrierCode {
			get {
				if (Carrier != null) return Carrier.Code;
				else return null;
			}
			// A null or empty code clears the carrier. Otherwise the code is looked up among the
			// carriers of the owning service, which is taken from the parent collection's owner
			// when available and from the ParcelService reference otherwise. An unknown code
			// throws ArgumentOutOfRangeException, and a missing service throws a plain Exception.
			set {
				if(string.IsNullOrEmpty(value)) Carrier = null;
				else {
					ParcelService ps = null;
					if (ParentCollection != null && ParentCollection.ParentObject is ParcelService) {
						ps = ParentCollection.ParentObject as ParcelService;
					} else ps = ParcelService;
					if(ps != null) {
						ParcelServiceCarrier c = ps.AllCarriers.FindByCode(value);
						if (c != null) Carrier = c;
						else throw new ArgumentOutOfRangeException(string.Format("CarrierCode '{0}' not found among AllCarriers of ParcelService", value));
					} else throw new Exception("Cannot assign Carrier to ParcelServiceForDeliveryMethod object by CarrierCode, ParcelService is not available");
				}
			}
		}

		/// <summary>
		/// Creates a blank, unsaved carrier only when none resolves. It sets the backing field
		/// without touching IDCarrier, which SaveAttrs fills in after saving the carrier.
		/// </summary>
		public void EnsureCarrier() {
			if(Carrier == null)	_Carrier = new ParcelServiceCarrier(_BusinessCore);
		}

		protected override void SaveAttrs(bool CheckVersion) {
			//we need to save Carrier prior to the primary object, as Primary object needs id for it's foreign key
			if(_Carrier != null) {
				// The carrier is tied to this link's service before saving, and its resulting
				// IDCarrier is copied into the key so the base save writes it.
				_Carrier.ParcelService = ParcelService;
				_Carrier.Save(CheckVersion);
				_Attributes.IDCarrier = _Carrier.IDCarrier;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState() {
			EnumSaveState state = base.GetPropertiesState();
			// A changed carrier makes the link MODIFIED even when its own columns are unchanged.
			state = WriteSinglePropertyToSaveInfos(_Carrier, "Carrier") == EnumSaveState.UNCHANGED ? state : EnumSaveState.MODIFIED;
			return state;
		}

		#endregion
	}

	public class ParcelServiceForDeliveryMethodCollection :BasicCollection {
		public ParcelServiceForDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
		internal ParcelServiceForDeliveryMethodCollection(BusinessCore inpBusinessCore, string inpName, ParcelService owner) : base(inpBusinessCore, inpName, owner) { }
		internal ParcelServiceForDeliveryMethodCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

		internal override BaseModule Get_Module() {
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}

		public ParcelServiceForDeliveryMethod this[int index] {
			get {
				return (ParcelServiceForDeliveryMethod)GetObject(index);
			}
		}

		/// <summary>
		/// Scans linearly by IDDeliveryMethod and returns the first match, or null.
		/// </summary>
		public ParcelServiceForDeliveryMethod FindByDeliveryMethod(DeliveryMethod method) {
			for(int i = 0; i < Count; i++) {
				ParcelServiceForDeliveryMethod psfdm = this[i];
				if(psfdm.IDDeliveryMethod == method.IDDeliveryMethod) return this[i];
			}
			return null;
		}

		/// <summary>
		/// Uses the same scan as FindByDeliveryMethod but returns the position, or -1 when absent.
		/// </summary>
		public int IndexOfDeliveryMethod(DeliveryMethod method) {
			for (int i = 0; i < Count; i++) {
				ParcelServiceForDeliveryMethod psfdm = this[i];
				if (psfdm.IDDeliveryMethod == method.IDDeliveryMethod) return i;
			}
			return -1;
		}
	}
}
