/*
 * Represents one ordered product as a business object whose column values live in an
 * OrderedProductBaseAttributes instance. Every data getter calls CheckAttributes with the field
 * name before returning the stored value, and every setter writes back through SetAttrribute. The
 * linked VAT rate and storeroom are cached in fields and tied to their ID attributes through
 * GetPropertyValue and SetProperty, while the decided-property collection is created on first use.
 * Saving writes the storeroom first so its ID can be copied into the attributes, then saves this
 * object, then saves the property collection. The ExtraPay text is parsed lazily into a cached
 * OrderExtraPaylist that supplies the extra-pay sums, and MultiplyPricesWithRate rescales and
 * rounds the six stored prices for a target currency.
 */
using System;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.MicroCore.Orders.OrderProducts;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Class to handle OrderedProductBase
	/// </summary>
	public class OrderedProductBase : BaseBusinessObject
	{
		#region Attributes & Child objects
		/// <summary>
		/// Single store for every column value; the Attributes override returns this same instance,
		/// so base-class loading and saving act on the fields the properties read.
		/// </summary>
		private OrderedProductBaseAttributes _Attributes = new OrderedProductBaseAttributes();

		private VATRate _VATRate;
		private	Storeroom _Storeroom;
		/// <summary>
		/// Parsed form of the ExtraPay text; null means not parsed yet, and the ExtraPay setter
		/// sets it back to null whenever the text changes.
		/// </summary>
		private Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist _OrderExtraPaylist = null;

		/// <summary>
		/// Stays null until DecidedProductProperties is first read, and SaveAttrs skips saving it
		/// while it is null.
		/// </summary>
		private DecidedProductPropertyCollection _DecidedProductProperties = null;

		public int IDOrderedProductBase
		{
			// The key is read straight from the attributes, without the CheckAttributes call that
			// the other getters make.
			get	{return _Attributes.IDOrderedProductBase;}
		}

		public double VATRateValue
		{
			get	{CheckAttributes("VATRate"); return _Attributes.VATRate;}
			set	{_Attributes.VATRate = SetAttrribute(ref _Attributes.VATRate,value);}
		}

		public double CataloguePrice
		{
			get	{CheckAttributes("CataloguePrice"); return _Attributes.CataloguePrice;}
			set	{ _Attributes.CataloguePrice = SetAttrribute(ref _Attributes.CataloguePrice, value); }
		}

		public string EAN
		{
			get	{CheckAttributes("EAN"); return _Attributes.EAN;}
            set { _Attributes.EAN = SetAttrribute(ref _Attributes.EAN, value); }
		}

		public string ProductNo
		{
			get	{CheckAttributes("ProductNo"); return _Attributes.ProductNo;}
            set { _Attributes.ProductNo = SetAttrribute(ref _Attributes.ProductNo, value); }
		}

		public string UserField1 {
			get	{CheckAttributes("UserField1"); return _Attributes.UserField1;}
            set { _Attributes.UserField1 = SetAttrribute(ref _Attributes.UserField1, value); }
        }

		public string UserField2 {
			get	{CheckAttributes("UserField2"); return _Attributes.UserField2;}
			set	{_Attributes.UserField2 = SetAttrribute(ref _Attributes.UserField2, value);}
		}
		public string UserField3 {
			get	{CheckAttributes("UserField3"); return _Attributes.UserField3;}
            set { _Attributes.UserField3 = SetAttrribute(ref _Attributes.UserField3, value); }
        }

		public string IDES2 {
			get	{CheckAttributes("IDES2"); return _Attributes.IDES2;}
			// Unlike most setters here, IDES2 and ESData pass their own field name as a third
			// argument to SetAttrribute.
			set	{_Attributes.IDES2 = SetAttrribute(ref _Attributes.IDES2, value, "IDES2");}
		}

		public string ESData {
			get	{CheckAttributes("ESData"); return _Attributes.ESData;}
			set	{_Attributes.ESData = SetAttrribute(ref _Attributes.ESData, value, "ESData");}
		}

		public double CataloguePriceWithVAT
		{
			get	{CheckAttributes("CataloguePriceWithVAT"); return _Attributes.CataloguePriceWithVAT;}
            set { _Attributes.CataloguePriceWithVAT = SetAttrribute(ref _Attributes.CataloguePriceWithVAT, value); }
        }

		public string ProductNameForMerch {
			get	{CheckAttributes("ProductNameForMerch"); return _Attributes.ProductNameForMerch;}
			set	{_Attributes.ProductNameForMerch = SetAttrribute(ref _Attributes.ProductNameForMerch, value);}
		}

		public string ProductNameForCust {
			get	{CheckAttributes("ProductNameForCust"); return _Attributes.ProductNameForCust;}
			set	{_Attributes.ProductNameForCust = SetAttrribute(ref _Attributes.ProductNameForCust, value);}
		}

		public string CatalogueNumber {
			get	{CheckAttributes("CatalogueNumber"); return _Attributes.CatalogueNumber;}
			set	{_Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value);}
		}
		public string IDES {
			get	{CheckAttributes("IDES"); return _Attributes.IDES;}
			set	{_Attributes.IDES = SetAttrribute(ref _Attributes.IDES, value);}
		}

		public double Pieces
		{
			get	{CheckAttributes("Pieces"); return _Attributes.Pieces;}
			set	{_Attributes.Pieces = SetAttrribute(ref _Attributes.Pieces, value);}
		}

		public double PiecePrice
		{
			get	{CheckAttributes("PiecePrice"); return _Attributes.PiecePrice;}
			set	{_Attributes.PiecePrice = SetAttrribute(ref _Attributes.PiecePrice, value);}
		}

		public double PiecePriceWithVAT
		{
			get	{CheckAttributes("PiecePriceWithVAT"); return _Attributes.PiecePriceWithVAT;}
			set	{_Attributes.PiecePriceWithVAT = SetAttrribute(ref _Attributes.PiecePriceWithVAT, value);}
		}

		public double AllPiecesPrice
		{
			get	{CheckAttributes("AllPiecesPrice"); return _Attributes.AllPiecesPrice;}
			set	{_Attributes.AllPiecesPrice = SetAttrribute(ref _Attributes.AllPiecesPrice, value);}
		}

		public string MeasurementUnit {
			get	{CheckAttributes("MeasurementUnit"); return _Attributes.MeasurementUnit;}
			set	{_Attributes.MeasurementUnit = SetAttrribute(ref _Attributes.MeasurementUnit, value);}
		}

		public double AllPiecesPriceWithVAT
		{
			get	{CheckAttributes("AllPiecesPriceWithVAT"); return _Attributes.AllPiecesPriceWithVAT;}
			set	{_Attributes.AllPiecesPriceWithVAT = SetAttrribute(ref _Attributes.AllPiecesPriceWithVAT, value);}
		}

		public int IDVATRate
		{
			// There is no setter; the VATRate property setter is what changes this value, because
			// it hands _Attributes.IDVATRate to SetProperty by ref.
			get	{CheckAttributes("IDVATRate"); return _Attributes.IDVATRate;}
		}

		public int IDStoreroom {
			// Also read-only; the Storeroom setter and SaveAttrs are the only code here that write
			// _Attributes.IDStoreroom.
			get { CheckAttributes("IDStoreroom"); return _Attributes.IDStoreroom; }
		}

		public VATRate VATRate
		{
			// The result is stored back into _VATRate so later reads reuse the same object, with
			// IDVATRate passed as the key to look up.
			get	{return _VATRate = (VATRate)GetPropertyValue("VATRate",_VATRate,IDVATRate);}
			// Assigning null passes int.MinValue as the new ID instead of reading a key from the
			// value.
			set	{_VATRate = (VATRate)SetProperty(_VATRate,value,ref _Attributes.IDVATRate,(value != null)?value.IDVATRate:int.MinValue);}
		}

		public Storeroom Storeroom {
			get {return _Storeroom = (Storeroom)GetPropertyValue("Storeroom", _Storeroom, IDStoreroom);}
			// Follows the same pattern as VATRate, using Int32.MinValue as the ID when the value
			// is null.
			set { _Storeroom = (Storeroom)SetProperty(_Storeroom, value, ref _Attributes.IDStoreroom, (value != null) ? value.IDStoreroom : Int32.MinValue); }
		}

		/// <summary>
		/// Vlastnosti stanovene pro zbozi
		/// </summary>
		public DecidedProductPropertyCollection DecidedProductProperties
		{
			get
			{
				// The collection is created with this object as owner and the name
				// "DecidedProductProperties", which is the same name GetPropertiesState uses for
				// its save info.
				if (_DecidedProductProperties == null)
					_DecidedProductProperties = new DecidedProductPropertyCollection(_BusinessCore, "DecidedProductProperties", this);

				return _DecidedProductProperties;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore class instance</param>
		/// <param name="PrimaryKey">IDOrderedProductBase primary key of object to load</param>
		public OrderedProductBase(BusinessCore inBusinessCore,int PrimaryKey):base(inBusinessCore,PrimaryKey) {}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore instance</param>
		public OrderedProductBase(BusinessCore inBusinessCore):base(inBusinessCore) {}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore class instance</param>
		/// <param name="Data">ObjectData instance with data to initialize from</param>
		/// <param name="Property">Property used to create new instance of BusinessObject</param>
		public OrderedProductBase(BusinessCore inBusinessCore,Quaretix.InShop.MicroCore.ObjectData Data,string Property):base(inBusinessCore,Data,Property) {}
		#endregion


		#region Save
		/// <summary>
		/// The order of steps matters: the storeroom is saved first and its IDStoreroom copied into
		/// the attributes, so base.SaveAttrs writes the storeroom's current ID. The property
		/// collection is saved only after this object's own attributes.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if(_Storeroom != null) 
			{
				_Storeroom.Save(CheckVersion); 
				_Attributes.IDStoreroom = _Storeroom.IDStoreroom; 
			}

			base.SaveAttrs(CheckVersion);

			if (_DecidedProductProperties != null)
				_DecidedProductProperties.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState State = base.GetPropertiesState();

			// If the collection reports any state other than UNCHANGED, the result becomes
			// CHANGED; otherwise the base state is kept unchanged.
			State = (WriteCollectionToSaveInfos(_DecidedProductProperties, "DecidedProductProperties") == EnumSaveState.UNCHANGED) ? State : EnumSaveState.CHANGED;

			return State;
		}

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get {return _Attributes;}
		}

		/// <summary>
		/// Always returns false for this class, whereas OrderOptionalField decides this from the
		/// server-mode flag.
		/// </summary>
		protected override bool IsRemoveFromCacheOnInsertNeeded()
		{
			return false;
		}

		public DecidedProductProperty AddNewDecidedProperty()
		{
			// The back reference is set before the item is added, and reading
			// DecidedProductProperties creates the collection if it does not exist yet.
			DecidedProductProperty AddItem = new DecidedProductProperty(_BusinessCore);

			AddItem.OrderedProductBase = this;
			DecidedProductProperties.Add(AddItem);

			return AddItem;
		}

		#endregion

		#region ExtraPays
		[ExchangeAttrs(true)]
		public string ExtraPay
		{
			get { CheckAttributes("ExtraPay"); return _Attributes.ExtraPay; }
            // Clearing the cache makes the next ExtraPayXml read parse the new text.
            set { _Attributes.ExtraPay = SetAttrribute(ref _Attributes.ExtraPay, value); _OrderExtraPaylist = null; }
		}

		public Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist ExtraPayXml
		{
			get
			{
				if (_OrderExtraPaylist == null)
					_OrderExtraPaylist = Quaretix.InShop.Modules.PriceModule.ExtraPay.ParseExtraPay(ExtraPay);
				return _OrderExtraPaylist;
			}
			set
			{
				// The order of steps matters: assigning ExtraPay clears _OrderExtraPaylist to
				// null, so the cache must be set afterwards, or the value passed in would be
				// dropped and re-parsed on the next read.
				ExtraPay = Quaretix.InShop.Modules.PriceModule.ExtraPay.CreateExtraPayXml(value).OuterXml;
				_OrderExtraPaylist = value;
			}

		}

		/// <summary>
		/// This and each of the following virtual sums read one total from ExtraPayXml, so the
		/// first one read triggers the parse.
		/// </summary>
		public virtual double SettlingExtraPay
		{
			get { return ExtraPayXml.Sum_101; }
		}

		public virtual double SettlingExtraPayWithVat
		{
			get { return ExtraPayXml.SumWithVat_101; }
		}

		public virtual double AuthorExtraPay
		{
			get { return ExtraPayXml.Sum_102; }
		}

		public virtual double AuthorExtraPayWithVat
		{
			get { return ExtraPayXml.SumWithVat_102; }
		}

		public virtual double UserExtraPay1
		{
			get { return ExtraPayXml.Sum_103; }
		}

		public virtual double UserExtraPayWithVat1
		{
			get { return ExtraPayXml.SumWithVat_103; }
		}

		public virtual double UserExtraPay2
		{
			get { return ExtraPayXml.Sum_104; }
		}

		public virtual double UserExtraPayWithVat2
		{
			get { return ExtraPayXml.SumWithVat_104; }
		}

		public virtual double UserExtraPay3
		{
			get { return ExtraPayXml.Sum_105; }
		}

		public virtual double UserExtraPayWithVat3
		{
			get { return ExtraPayXml.SumWithVat_105; }
		}

		public virtual double TotalExtraPay
		{
			get { return ExtraPayXml.Sum; }
		}

		public virtual double TotalExtraPayWithVat
		{
			get { return ExtraPayXml.SumWithVat; }
		}

		#endregion
		


		internal void MultiplyPricesWithRate(double rate, Currency targetCurrency)
		{
			// The six price fields are written directly, not through their setters, so
			// SetAttrribute is skipped; Pieces and VATRateValue are left as they are. For example,
			// with a rate of 0.5 a PiecePrice of 101 becomes 50.5 before rounding for the target
			// currency.
			CheckAttributes();
			_Attributes.CataloguePrice = roundPrice(_Attributes.CataloguePrice * rate, targetCurrency);
			_Attributes.CataloguePriceWithVAT = roundPrice(_Attributes.CataloguePriceWithVAT * rate, targetCurrency);
			_Attributes.AllPiecesPrice = roundPrice(_Attributes.AllPiecesPrice * rate, targetCurrency);
			_Attributes.AllPiecesPriceWithVAT = roundPrice(_Attributes.AllPiecesPriceWithVAT * rate, targetCurrency);
			_Attributes.PiecePrice = roundPrice(_Attributes.PiecePrice * rate, targetCurrency);
			_Attributes.PiecePriceWithVAT= roundPrice(_Attributes.PiecePriceWithVAT * rate, targetCurrency);
		}

		private double roundPrice(double value, Currency currency)
		{
			// Rounding uses the ROUND mode with the first argument set to true, applied once to
			// each rescaled price.
			return CalcPrice.RoundPrice(true, CalcPrice.EnumRoundType.ROUND, currency, value);
		}

	}


	/// <summary>
	/// Class to handle simple collection of OrderedProductBase.
	/// </summary>
	public class OrderedProductBaseCollection : BasicCollection
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OrderedProductBaseCollection() : base() {}
	}


}
