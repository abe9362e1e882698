/*
 * Represents a configured parcel service with a code, name, active flag and assembly and class
 * name fields. It also owns two lazily created child collections: links to delivery methods, and
 * the carriers it offers. Saving writes the base attributes and then any collection that was
 * created, and the save state becomes MODIFIED when either collection reports changes.
 * Delivery-method lookups scan the link collection by delivery method ID. Default carriers and
 * service types come from name/value extra attributes that are parsed once into case-insensitive
 * tables. Extra attributes can be overridden in memory through SetTempForcedAttr, and GetAttr
 * checks those overrides first.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ParcelServices {
	/// <summary>
	/// Column values for the service. The primary key is IDParcelService, which stays int.MinValue
	/// until assigned.
	/// </summary>
	internal class ParcelServiceAttributes :ISObjectBaseWithSettingAttributes {
		public override int GetPrimaryKey() { return IDParcelService; }
		
		public override void SetPrimaryKey(int Value) {	IDParcelService = Value; }

		public int IDParcelService = int.MinValue;
		public bool Active = false;
		public string Code = string.Empty;
		public string Name = string.Empty;
		public string Assembly = string.Empty;
		public string ClassName = string.Empty;
	}

	public class ParcelService: ISObjectBaseWithSetting {
		private ParcelServiceForDeliveryMethodCollection _AllowedForDeliveryMethods;
		private ParcelServiceCarrierCollection _AllCarriers;
		private System.Collections.Generic.Dictionary<string, string> _tempAttrs;

		#region Attributes declaration ///////////////////////////////////////

		public int IDParcelService { get { return Attributes.GetPrimaryKey(); } }

		public bool Active {
			get {
				CheckAttributes("Active");
				return MyAttributes.Active;
			}
			set {
				MyAttributes.Active = SetAttrribute(ref MyAttributes.Active, value);
			}
		}

		public string Code {
			get {
				CheckAttributes("Code");
				return MyAttributes.Code;
			}
			set {
				MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value);
			}
		}

		public string Name {
			get {
				CheckAttributes("Name");
				return MyAttributes.Name;
			}
			set {
				MyAttributes.Name = SetAttrribute(ref MyAttributes.Name, value);
			}
		}

		public string Assembly {
			get {
				CheckAttributes("Assembly");
				return MyAttributes.Assembly;
			}
			set {
				MyAttributes.Assembly = SetAttrribute(ref MyAttributes.Assembly, value);
			}
		}

		public string ClassName {
			get {
				CheckAttributes("ClassName");
				return MyAttributes.ClassName;
			}
			set {
				MyAttributes.ClassName = SetAttrribute(ref MyAttributes.ClassName, value);
			}
		}

		private ParcelServiceAttributes _Attributes = new ParcelServiceAttributes();

		#endregion

		#region Constructors /////////////////////////////////////////////////////

		public ParcelService(BusinessCore core) : base(11001, core) { }

		public ParcelService(BusinessCore core, int primaryKey) : base(core, primaryKey) { }
		public ParcelService(BusinessCore core, string code) : base(11001, core, code) { }
		internal ParcelService(BusinessCore core, ObjectAttributes objAttributes) : base(core, objAttributes) { }
		public ParcelService(BusinessCore core, ObjectData objectData, string propertyName) : base(core, objectData, propertyName) { }
		public ParcelService(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(11001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

		#endregion

		#region Object reference methods ////////////////////////////////////////////////////

		[ExchangeAttrs(true, "ParcelService")]
		public ParcelServiceForDeliveryMethodCollection AllowedForDeliveryMethods {
			get {
				// Created on first access with this service as owner, so a service whose links
				// were never read does not save them.
				if (_AllowedForDeliveryMethods == null) _AllowedForDeliveryMethods = new ParcelServiceForDeliveryMethodCollection(_BusinessCore, "AllowedForDeliveryMethods", this);
				return _AllowedForDeliveryMethods;
			}
		}

		[ExchangeAttrs(true, "ParcelService")]
		public ParcelServiceCarrierCollection AllCarriers {
			get {
				if (_AllCarriers == null) _AllCarriers = new ParcelServiceCarrierCollection(_BusinessCore, "CarriersForService", this);
				return _AllCarriers;
			}

		}

		#endregion---------------------------------------------------------------------------

		#region Implementation of abstract members //////////////////////////

		protected override BaseAttributes Attributes { get { return _Attributes; } }

		private ParcelServiceAttributes MyAttributes { get { return _Attributes; } }

		protected override void CreateAttributes() {
			if (_Attributes == null)
				_Attributes = new ParcelServiceAttributes();
		}

		#endregion

		/// <summary>
		/// Collections that were never accessed are null and are not saved. The base attributes are
		/// written before the carriers and the delivery-method links.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion) {
			base.SaveAttrs(CheckVersion);
			if (_AllCarriers != null)
				_AllCarriers.SaveCollection(CheckVersion);
			if (_AllowedForDeliveryMethods != null)
				_AllowedForDeliveryMethods.SaveCollection(CheckVersion);
		}

		/// <summary>
		/// Any collection reporting a state other than UNCHANGED forces MODIFIED; otherwise the
		/// base state stands. Example: a base state of UNCHANGED with carriers INSERTED gives
		/// MODIFIED.
		/// </summary>
		protected override EnumSaveState GetPropertiesState() {
			EnumSaveState state = base.GetPropertiesState();

			state = WriteCollectionToSaveInfos(_AllowedForDeliveryMethods,	"AllowedForDeliveryMethods") == EnumSaveState.UNCHANGED ? state : EnumSaveState.MODIFIED;
			state = WriteCollectionToSaveInfos(_AllCarriers, "AllCarriers") == EnumSaveState.UNCHANGED ? state : EnumSaveState.MODIFIED;
			return state;
		}


		/// <summary>
		/// Computed once per instance from AllCarriers.Count and then cached, so carriers added
		/// afterwards do not change the answer.
		/// </summary>
		private bool? _hasCarriers;
		public bool HasCarriers {
			get {
				if(!_hasCarriers.HasValue) {
					_hasCarriers = (AllCarriers.Count > 0);
				}
				return _hasCarriers.Value;
			}
		}
		/// <summary>
		/// Queries this service's parcel sets filtered to IsClosed false. It picks the set for the
		/// given carrier, or the first open set when the carrier is null and the service has no
		/// carriers at all. When nothing matches, including a null carrier on a service that does
		/// have carriers, a new open set is built for this service and carrier and named with the
		/// current local date and time. This method does not call Save on that new set.
		/// </summary>
		public DeliveringParcelSet GetOpenedParcelSet(ParcelServiceCarrier carrier) {
			DeliveringParcelSet res = null;
			DeliveringParcelSetCollectionForService parcelSets = new DeliveringParcelSetCollectionForService(_BusinessCore, "OpenedParcelSetsForService", this);
			parcelSets.setBoolFilterConditionNullable("IsClosed", false);
			if(parcelSets.Count > 0) {
				if (carrier != null) res = parcelSets.FindByCarrier(carrier);
				else if(!HasCarriers) res = parcelSets[0];
			}
			if(res == null) {
				res = new DeliveringParcelSet(_BusinessCore);
				res.ParcelService = this;
				res.Carrier = carrier;
				res.IsClosed = false;
				res.Name = string.Format("{0} {1}", System.DateTime.Now.ToShortDateString(), System.DateTime.Now.ToShortTimeString());
			}
			return res;
		}

		/// <summary>
		/// Generate new GUID for parcel
		/// </summary>
		/// <returns>GUID string</returns>
		public string GetNewParcelGuid() {
			// Defaults to the 36-character hyphenated GUID format. For the one service code tested
			// below, a fresh GUID is instead encoded as the 24-character Base64 of its 16 bytes.
			string guid = System.Guid.NewGuid().ToString("D");
			if (Code == "BALIKOBOT") {
				guid = System.Convert.ToBase64String(System.Guid.NewGuid().ToByteArray());
			}
			return guid;
		}

		public ParcelServiceCarrier GetCarrierForDeliveryMethod(DeliveryMethod deliveryMethod) {
			string s;
			return GetCarrierForDeliveryMethod(deliveryMethod, out s);
		}

		/// <summary>
		/// Returns the carrier of the first link whose IDDeliveryMethod matches, with that link's
		/// ServiceType in serviceType. With no match, both results are null.
		/// </summary>
		public ParcelServiceCarrier GetCarrierForDeliveryMethod(DeliveryMethod deliveryMethod, out string serviceType) {
			serviceType = null;

			for (int i = 0; i < AllowedForDeliveryMethods.Count; i++) {
				ParcelServiceForDeliveryMethod psfdm = AllowedForDeliveryMethods[i];
				if(psfdm.IDDeliveryMethod == deliveryMethod.IDDeliveryMethod) {
					serviceType = psfdm.ServiceType;
					return psfdm.Carrier;
				}
			}
			return null;
		}

		/// <summary>
		/// True when any delivery-method link has the same IDDeliveryMethod as the order's delivery
		/// method.
		/// </summary>
		public bool CanUseForDelivery(OrderDeliveryMethod orderDeliveryMethod) {
			for (int i = 0; i < AllowedForDeliveryMethods.Count; i++) {
				ParcelServiceForDeliveryMethod psfdm = AllowedForDeliveryMethods[i];
				if(orderDeliveryMethod.IDDeliveryMethod == psfdm.IDDeliveryMethod) return true;
			}
			return false;
		}

		public bool CanUseForDelivery(DeliveryMethod deliveryMethod) {
			for (int i = 0; i < AllowedForDeliveryMethods.Count; i++) {
				ParcelServiceForDeliveryMethod psfdm = AllowedForDeliveryMethods[i];
				if(deliveryMethod.IDDeliveryMethod == psfdm.IDDeliveryMethod) return true;
			}
			return false;
		}

		/// <summary>
		/// Reuses an existing link for the same delivery method ID, so calling this twice adds only
		/// one entry.
		/// </summary>
		public ParcelServiceForDeliveryMethod AddDeliveryMethod(DeliveryMethod method) {
			ParcelServiceForDeliveryMethod psfdm = AllowedForDeliveryMethods.FindByDeliveryMethod(method);
			if(psfdm == null) {
				psfdm = new ParcelServiceForDeliveryMethod(_BusinessCore, this, method);
				AllowedForDeliveryMethods.Add(psfdm);
			}
			return psfdm;
		}

		private System.Collections.Generic.Dictionary<string, string> _DefCarriersForDeliveryTable;
		private System.Collections.Generic.Dictionary<string, string> _DefServiceTypesTable;

		/// <summary>
		/// Returns default carrier for a given delivery method
		/// </summary>
		/// <param name="method">Delivery method to search default for</param>
		/// <returns>Default defined carrier or null</returns>
		public ParcelServiceCarrier getDefaultCarrierForDelivery(DeliveryMethod method) {
			// The table is built from the DefaultCarriers attribute on first use and kept for the
			// life of the object. A mapped method returns the carrier with the mapped code, which
			// is null if no carrier has that code. An unmapped method falls back to a carrier
			// whose code, then whose name, equals the method name.
			if(_DefCarriersForDeliveryTable == null) _DefCarriersForDeliveryTable = getDefCarriersForDeliveryTable();
			if(_DefCarriersForDeliveryTable.ContainsKey(method.UniqueID)) {
				string code = _DefCarriersForDeliveryTable[method.UniqueID];
				return AllCarriers.FindByCode(code);
			} else {
				ParcelServiceCarrier psc = AllCarriers.FindByCode(method.Name);
				if (psc == null) psc = AllCarriers.FindByName(method.Name);
				return psc;
			}
		}

		/// <summary>
		/// Each array item is split into a name/value pair. Items that don't yield exactly two
		/// parts are skipped, and for a repeated delivery UID the first entry wins. Keys compare
		/// case-insensitively under the current culture.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> getDefCarriersForDeliveryTable() {
			System.Collections.Generic.Dictionary<string, string> res = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.CurrentCultureIgnoreCase);
			string[] tmp = GetAttrArray("DefaultCarriers");
			foreach (string item in tmp) {
				string[] nameValue = Misc.General.StaticFunctions.SplitNameValue(item);
				if (nameValue.Length == 2) {
					string deliveryUID = nameValue[0];
					string carrierCode = nameValue[1];
					if (!res.ContainsKey(deliveryUID)) res.Add(deliveryUID, carrierCode);
				}
			}
			return res;
		}
		/// <summary>
		/// Uses the same parsing as the carrier table, over the DefaultServiceTypes attribute. Keys
		/// here may be a delivery UID, a carrier code, or both joined with a plus sign.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> getDefServiceTypesForDeliveryTable() {
			System.Collections.Generic.Dictionary<string, string> res = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.CurrentCultureIgnoreCase);
			string[] tmp = GetAttrArray("DefaultServiceTypes");
			foreach (string item in tmp) {
				string[] nameValue = Misc.General.StaticFunctions.SplitNameValue(item);
				if (nameValue.Length == 2) {
					string deliveryUID = nameValue[0];
					string carrierCode = nameValue[1];
					if (!res.ContainsKey(deliveryUID)) res.Add(deliveryUID, carrierCode);
				}
			}
			return res;
		}

		/// <summary>
		/// Tries the most specific key first: the delivery UID plus the carrier code, then the UID
		/// alone, then the carrier code alone. Example: UID M1 with carrier C1 looks up M1+C1, then
		/// M1, then C1, and returns null if none exists.
		/// </summary>
		public string getDefaultServiceTypeForDelivery(DeliveryMethod method, string carrierCode) {
			if(_DefServiceTypesTable == null) _DefServiceTypesTable = getDefServiceTypesForDeliveryTable();
			string key1 = method.UniqueID + "+" + carrierCode;
			if(_DefServiceTypesTable.ContainsKey(key1)) return _DefServiceTypesTable[key1];
			else if(_DefServiceTypesTable.ContainsKey(method.UniqueID)) return _DefServiceTypesTable[method.UniqueID];
			else if(_DefServiceTypesTable.ContainsKey(carrierCode)) return _DefServiceTypesTable[carrierCode];
			else return null;
		}

		public override string GetAttr(string name) {
			return GetAttr(name, string.Empty);
		}
		/// <summary>
		/// Read extra attributes that can be temporarily overriden for the needs of the server application
		/// </summary>
		/// <param name="name">name of extra attribute</param>
		/// <param name="defValue">default value to return if not found</param>
		/// <returns></returns>
		public override string GetAttr(string name, string defValue) {
			// In-memory overrides take precedence over stored extra attributes; without one, the
			// base lookup with defValue applies.
			if (_tempAttrs != null && _tempAttrs.ContainsKey(name)) return _tempAttrs[name];
			else return base.GetAttr(name, defValue);
		}

		/// <summary>
		/// Overrides live only in this instance's dictionary and are matched case-insensitively. A
		/// repeated name replaces the earlier value, and nothing is written to the attributes.
		/// </summary>
		public void SetTempForcedAttr(string name, string value) {
			if (_tempAttrs == null) _tempAttrs = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.CurrentCultureIgnoreCase);
			if (_tempAttrs.ContainsKey(name)) _tempAttrs[name] = value;
			else _tempAttrs.Add(name, value);
		}

		/// <summary>
		/// Both read through GetAttr, so a forced temporary value replaces the stored one and a
		/// missing attribute yields an empty string.
		/// </summary>
		public string Username { get { return GetAttr("Username"); } }
		public string ApiKey { get { return GetAttr("Api_Key"); } }
	}
}
