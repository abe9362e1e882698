using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using Quaretix.InShop.Misc.Exceptions;
using CalcPrice = Quaretix.InShop.Modules.PriceModule.CalcPrice;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectInfoLangAttrsCollection : BasicCollection
	{
		public ISObjectInfoLangAttrsCollection (BusinessCore core, string Name, ISObjectInfo owner) : base(core, Name, owner) {}
		public ISObjectInfoLangAttrsCollection (BasicCollection parentCollection) : base(parentCollection) {}

		internal ISObjectInfoLangAttrs FindValueByLanguage(int IDLanguage) 
		{
			for(int i = 0; i < Count; i++)
				if (this[i].IDLanguage == IDLanguage)
					return this[i];
			return null;
		}

		public new ISObjectInfoLangAttrs this[int index]
		{
			get
			{
				return (ISObjectInfoLangAttrs) GetObject(index);
			}
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToISObjectInfo : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		private ISObjectToISObjectInfoAttributes _Attributes;
		private ISObject _ISObject1;
		private ISObject _ISObject2;

		protected override void CreateAttributes()
		{
			this._Attributes = new ISObjectToISObjectInfoAttributes();
		}

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		private class ISObjectToISObjectInfoAttributes : Quaretix.InShop.MicroCore.BaseAttributes
		{
			public int IDRow = System.Int32.MinValue;
			public int IDISObject1 = System.Int32.MinValue;
			public int IDISObject2 = System.Int32.MinValue;
			public int InfoType = System.Int32.MinValue;
			public string Guid = string.Empty;
			public int Int1 = System.Int32.MinValue;
			public int Int2 = System.Int32.MinValue;
			public int Int3 = System.Int32.MinValue;
			public int Int4 = System.Int32.MinValue;
			public int Int5 = System.Int32.MinValue;
			public System.Double Num1 = System.Int32.MinValue;
			public System.Double Num2 = System.Int32.MinValue;
			public System.Double Num3 = System.Int32.MinValue;
			public System.Double Num4 = System.Int32.MinValue;
			public System.Double Num5 = System.Int32.MinValue;
			public System.DateTime Date1 = DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
			public System.DateTime Date2 = DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
			public System.DateTime Date3 = DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
			public System.DateTime Date4 = DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
			public System.DateTime Date5 = DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
			public string Code = string.Empty;
			public string Name = string.Empty;
			public string Text1 = string.Empty;
			public string Text2 = string.Empty;
			public string Text3 = string.Empty;
			public string Text4 = string.Empty;
			public string Text5 = string.Empty;
			
			public override int GetPrimaryKey()
			{
				return this.IDRow;
			}
			
			public override void SetPrimaryKey(int Value)
			{
				this.IDRow = Value;
			}
		}

		public ISObjectToISObjectInfo(BusinessCore core, ISObject inOwner1, ISObject inOwner2, int infoType, string guid, bool CreateNewIfNotExists) : base(core)
		{
			if (null == inOwner1 || null == inOwner2)
				throw new Misc.Exceptions.ENullObject();
				
			if (inOwner1.IDISObject != System.Int32.MinValue && inOwner2.IDISObject != System.Int32.MinValue)
			{
				try
				{
					LoadByForeignKeys(new string[]{"intIDISObject1", "intIDISObject2", "intInfoType"}, new object[] {inOwner1.IDISObject, inOwner2.IDISObject, infoType});
				}
				catch (Misc.Exceptions.EdbItmNotExists)
				{
					if (CreateNewIfNotExists)
						this.CreateNew(inOwner1, inOwner2, infoType, guid);
				}
			}
			else
				if (CreateNewIfNotExists)
					this.CreateNew(inOwner1, inOwner2, infoType, guid);
				else
					throw new Misc.Exceptions.EObjectNotInserted();
		}
		
		private void CreateNew(ISObject inOwner1, ISObject inOwner2, int infoType, string guid)
		{
			this._ISObject1 = inOwner1;
			this._ISObject2 = inOwner2;
			this._Attributes.IDISObject1 = inOwner1.IDISObject;
			this._Attributes.IDISObject2 = inOwner2.IDISObject;
			this._Attributes.Guid = guid;
			this._Attributes.InfoType = infoType;
			this._SaveState = EnumSaveState.INSERTED;
		}

		public ISObjectToISObjectInfo(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey)
		{}
		
		public ISObjectToISObjectInfo(BusinessCore core, Quaretix.InShop.MicroCore.ObjectData objectData, string Property) : base(core, objectData, Property)
		{}

		public ISObjectToISObjectInfo(BusinessCore core, System.Reflection.PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects)
		{}
		
		public ISObjectToISObjectInfo(BusinessCore core, System.Reflection.PropertyInfo[] props, object[] keyValues) : base(core, props, keyValues)
		{}

		public int IDISObject1
		{
			get
			{
				CheckAttributes("IDISObject1");
				return _Attributes.IDISObject1;
			}
			set
			{
				this._Attributes.IDISObject1 = SetAttrribute(ref this._Attributes.IDISObject1, value);
			}
		}

		public int IDISObject2
		{
			get
			{
				CheckAttributes("IDISObject2");
				return _Attributes.IDISObject2;
			}
			set
			{
				this._Attributes.IDISObject2 = SetAttrribute(ref this._Attributes.IDISObject2, value);
			}
		}

		public int IDRow
		{
			get
			{
				CheckAttributes("IDRow");
				return _Attributes.IDRow;
			}
		}


		public int InfoType
		{
			get
			{
				CheckAttributes("InfoType");
				return _Attributes.InfoType;
			}
			set
			{
				this._Attributes.InfoType = SetAttrribute(ref this._Attributes.InfoType, value);
			}
		}

		public string Guid
		{
			get
			{
				CheckAttributes("Guid");
				return _Attributes.Guid;
			}
			set
			{
				this._Attributes.Guid = SetAttrribute(ref this._Attributes.Guid, value);
			}
		}

		public int Int1
		{
			get
			{
				CheckAttributes("Int1");
				return _Attributes.Int1;
			}
			set
			{
				this._Attributes.Int1 = SetAttrribute(ref this._Attributes.Int1, value);
			}
		}

		public int Int2
		{
			get
			{
				CheckAttributes("Int2");
				return _Attributes.Int2;
			}
			set
			{
				this._Attributes.Int2 = SetAttrribute(ref this._Attributes.Int2, value);
			}
		}

		public int Int3
		{
			get
			{
				CheckAttributes("Int3");
				return _Attributes.Int3;
			}
			set
			{
				this._Attributes.Int3 = SetAttrribute(ref this._Attributes.Int3, value);
			}
		}

		public int Int4
		{
			get
			{
				CheckAttributes("Int4");
				return _Attributes.Int4;
			}
			set
			{
				this._Attributes.Int4 = SetAttrribute(ref this._Attributes.Int4, value);
			}
		}

		public int Int5
		{
			get
			{
				CheckAttributes("Int5");
				return _Attributes.Int5;
			}
			set
			{
				this._Attributes.Int5 = SetAttrribute(ref this._Attributes.Int5, value);
			}
		}


		public double Num1
		{
			get
			{
				CheckAttributes("Num1");
				return _Attributes.Num1;
			}
			set
			{
				this._Attributes.Num1 = SetAttrribute(ref this._Attributes.Num1, value);
			}
		}

		public double Num2
		{
			get
			{
				CheckAttributes("Num2");
				return _Attributes.Num2;
			}
			set
			{
				this._Attributes.Num2 = SetAttrribute(ref this._Attributes.Num2, value);
			}
		}

		public double Num3
		{
			get
			{
				CheckAttributes("Num3");
				return _Attributes.Num3;
			}
			set
			{
				this._Attributes.Num3 = SetAttrribute(ref this._Attributes.Num3, value);
			}
		}

		public double Num4
		{
			get
			{
				CheckAttributes("Num4");
				return _Attributes.Num4;
			}
			set
			{
				this._Attributes.Num4 = SetAttrribute(ref this._Attributes.Num4, value);
			}
		}

		public double Num5
		{
			get
			{
				CheckAttributes("Num5");
				return _Attributes.Num5;
			}
			set
			{
				this._Attributes.Num5 = SetAttrribute(ref this._Attributes.Num5, value);
			}
		}


		public System.DateTime Date1
		{
			get
			{
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set
			{
				this._Attributes.Date1 = SetAttrribute(ref this._Attributes.Date1, value);
			}
		}

		public System.DateTime Date2
		{
			get
			{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set
			{
				this._Attributes.Date2 = SetAttrribute(ref this._Attributes.Date2, value);
			}
		}

		public System.DateTime Date3
		{
			get
			{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set
			{
				this._Attributes.Date3 = SetAttrribute(ref this._Attributes.Date3, value);
			}
		}

		public System.DateTime Date4
		{
			get
			{
				CheckAttributes("Date4");
				return _Attributes.Date4;
			}
			set
			{
				this._Attributes.Date4 = SetAttrribute(ref this._Attributes.Date4, value);
			}
		}

		public System.DateTime Date5
		{
			get
			{
				CheckAttributes("Date5");
				return _Attributes.Date5;
			}
			set
			{
				this._Attributes.Date5 = SetAttrribute(ref this._Attributes.Date5, value);
			}
		}


		public string Code
		{
			get
			{
				CheckAttributes("Code");
				return _Attributes.Code;
			}
			set
			{
				this._Attributes.Code = SetAttrribute(ref this._Attributes.Code, value);
			}
		}

		public string Name
		{
			get
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set
			{
				this._Attributes.Name = SetAttrribute(ref this._Attributes.Name, value);
			}
		}

		public string Text1
		{
			get
			{
				CheckAttributes("Text1");
				return _Attributes.Text1;
			}
			set
			{
				this._Attributes.Text1 = SetAttrribute(ref this._Attributes.Text1, value);
			}
		}

		public string Text2
		{
			get
			{
				CheckAttributes("Text2");
				return _Attributes.Text2;
			}
			set
			{
				this._Attributes.Text2 = SetAttrribute(ref this._Attributes.Text2, value);
			}
		}

		public string Text3
		{
			get
			{
				CheckAttributes("Text3");
				return _Attributes.Text3;
			}
			set
			{
				this._Attributes.Text3 = SetAttrribute(ref this._Attributes.Text3, value);
			}
		}

		public string Text4
		{
			get
			{
				CheckAttributes("Text4");
				return _Attributes.Text4;
			}
			set
			{
				this._Attributes.Text4 = SetAttrribute(ref this._Attributes.Text4, value);
			}
		}

		public string Text5
		{
			get
			{
				CheckAttributes("Text5");
				return _Attributes.Text5;
			}
			set
			{
				this._Attributes.Text5 = SetAttrribute(ref this._Attributes.Text5, value);
			}
		}


		public ISObject ISObject1
		{
			get
			{
				return (ISObject)GetPropertyValue("ISObject1", _ISObject1, this.IDISObject1);
			}
			set
			{
				this._ISObject1 = (ISObject) SetProperty(_ISObject1, value, ref this._Attributes.IDISObject1, value.IDISObject);
			}
		}

		public ISObject ISObject2
		{
			get
			{
				return (ISObject)GetPropertyValue("ISObject2", _ISObject2, this.IDISObject2);
			}
			set
			{
				this._ISObject2 = (ISObject) SetProperty(_ISObject2, value, ref this._Attributes.IDISObject2, value.IDISObject);
			}
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToProductInfo : ISObjectToISObjectInfo
	{
		private Product _Product;

		public ISObjectToProductInfo(BusinessCore core, ISObject inOwner1, Product inProduct, int infoType, string guid, bool CreateNewIfNotExists) 
			: base(core, inOwner1, inProduct.ISObject, infoType, guid, CreateNewIfNotExists)
		{
            this._Product = inProduct;
		}

		public ISObjectToProductInfo(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey)
		{}
		
		public ISObjectToProductInfo(BusinessCore core, Quaretix.InShop.MicroCore.ObjectData objectData, string Property) : base(core, objectData, Property)
		{}

		public Product Product
		{
			get
			{
				if ( _Product == null)
				{
					if ( ISObject2 != null)
						_Product = new Product(_BusinessCore, ISObject2.ExternalID, _BusinessCore.UserSession.UserNest.IDNest, true);
				}
                return _Product;
			}
			set
			{
				_Product = value;
				ISObject2 = value.ISObject;
			}
		}

		public ISObject Product_ISObject
		{
			get
			{
				return ISObject2;
			}
			set
			{
				ISObject2 = value;
			}
		}

		public ISObjectToProductInfo(BusinessCore core, System.Reflection.PropertyInfo[] props, object[] keyValues)
			: base(core, props, convertKeyValues(keyValues))
		{
			_Product = getProduct(keyValues);
		}

		public override object GetValue(string Name)
		{
			if (Name.ToLower() == "cataloguenumber")
				return Product.CatalogueNumber;

			object val = base.GetValue(Name);
			if (val != null)
			{
				if (val is int && (int)val == int.MinValue)
					return null;
				if (val is double && (double)val == int.MinValue)
					return null;
				if (val is DateTime && (DateTime)val == DatabaseLayer.DBEngine.DATETIME_NULL_VALUE)
					return null;
			}
			return val;
		}

		private static object[] convertKeyValues(object[] keyValues)
		{
			object[] res = new object[keyValues.Length];
			for (int i = 0; i < keyValues.Length; i++)
			{
				if (keyValues[i] is Product)
					res[i] = ((Product)keyValues[i]).ISObject;
				else
					res[i] = keyValues[i];
			}
			return res;
		}

		private static Product getProduct(object[] keyValues)
		{
			for (int i = 0; i < keyValues.Length; i++)
			{
				if (keyValues[i] is Product)
					return (Product) keyValues[i];
			}
			return null;
		}
	}  
}

namespace Quaretix.InShop.BusinessLayer
{
	internal class PaymentCalculator
	{
		BusinessCore _BusinessCore;

		PaymentMethod _PaymentMethod;

		public PaymentCalculator(BusinessCore businessCore)
		{
			this._BusinessCore = businessCore;
		}

		public PaymentMethod PaymentMethod
		{
			get
			{
				return _PaymentMethod;
			}
			set
			{
				_PaymentMethod = value; 
			}
		}

		public bool VATFreeOrder { get; set; }

		private bool IsPaymentFreeOnDeliveryDepent(ICartContentAnalyzer cart)
		{
			if (! _BusinessCore.OrderSettings.PaymentFreeByDelivery)
			{
				return false;
			}
			bool ret = true;

			if (cart.ContainsFreeShippingForOrder())
				return true;
			if (cart.ContainsNonFreeShipping())
				return false;
			return ret;
		}



		/// <summary>
		/// Method for preparation of underlying price for payment calculator. It takes the original cart price incl. vat and extra pays and adds postage and packing if it is met.
		/// </summary>
		private Quaretix.InShop.Modules.PriceModule.CalcPrice PrepareInitPriceforCalculator(ICartContentAnalyzer cart, Currency Currency, CalcPrice postagePrice, CalcPrice packingPrice)
		{
			Quaretix.InShop.Modules.PriceModule.CalcPrice cprice = new CalcPrice(_BusinessCore, Currency, null);
			double val = cart.CartPrice;
			double valWithVat = cart.CartPriceWithVat;

			if (cart.ExtraPay != null)
			{
				for (int i = 0; i < cart.ExtraPay.Count; i++)
				{
					if (cart.ExtraPay[i].IncludeForDelivery == false && cart.ExtraPay[i].IncludeAt != Quaretix.InShop.Modules.PriceModule.ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE)
					{
						val -= cart.ExtraPay[i].ValueForAmount;
						valWithVat -= cart.ExtraPay[i].ValueWithForAmount;
					}
					else if (cart.ExtraPay[i].IncludeForDelivery == true && cart.ExtraPay[i].IncludeAt == Quaretix.InShop.Modules.PriceModule.ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE)
					{
						val += cart.ExtraPay[i].ValueForAmount;
						valWithVat += cart.ExtraPay[i].ValueWithForAmount;
					}						
				}
			}
			
			if (postagePrice != null)
			{
				val += postagePrice.Value;
				valWithVat += postagePrice.ValueWithVat;
			}

			if (packingPrice != null)
			{
				val += packingPrice.Value;
				valWithVat += packingPrice.ValueWithVat;
			}

			cprice.Value = val;
			cprice.ValueWithVat  = valWithVat;
			return cprice;
		}

		/// <summary>
		/// Cena platby.
		/// * cena provize za objednavku, pripadne pri prekroceni hodnoty redukovana nebo zrusena
		/// * cena bez DPH
		/// * cena s DPH
		/// * kurz
		/// * mena
		/// * pro spravnou funkci vyzaduje zadavatel objednavky (pro urceni zem.sazby DPH)
		/// * taktez potrebuje objektu cart (pro strativ. vyhody dopravou a obecne cenove sniz. a pro cenovou redukci platby pri limitu)
		/// --------------------------
		/// pro zemi i pro sl
		/// </summary>
		public CalcPrice CalcPrice(Currency Currency, Country Country, ICartContentAnalyzer cart)
		{
			return CalcPrice(Currency, Country, cart, null, null);
		}

		public CalcPrice CalcPrice(Currency Currency, Country Country, ICartContentAnalyzer cart, CalcPrice postagePrice, CalcPrice packingPrice)
		{
			// vypocet jednotne ceny
			CountryVATRate countryVatRate = Country.CountryVATRates.FindValueByVATRate(_PaymentMethod.IDVATRate);
			CalcPrice calculatedPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, countryVatRate);
			if(IsPaymentFreeOnDeliveryDepent(cart))
			{
				calculatedPrice.Value = 0;
				calculatedPrice.ValueWithVat = 0;
				calculatedPrice.ExchangeCurrency(Currency);
			}
			else
			{
				calculatedPrice.Value = _PaymentMethod.PaymentPrice;
				calculatedPrice.ValueWithVat = _PaymentMethod.PaymentPriceWithVat;
				calculatedPrice.ExchangeCurrency(Currency);
				if (countryVatRate != null)
					calculatedPrice.CalculatePricesForVat(countryVatRate);
			}

			CalcPrice price = new CalcPrice(_BusinessCore, Currency, null);
			price.CountryVatRate = countryVatRate;
			price.AddValues(calculatedPrice.Value, calculatedPrice.ValueWithVat);
			price.CountryVatRate = calculatedPrice.CountryVatRate;

			CalcPrice shouldFreePaymentPricePrice = PrepareInitPriceforCalculator(cart, Currency, postagePrice, packingPrice);

			if (_PaymentMethod.PaymentDiscount != int.MinValue)		//pokud je nastavena procentualni red. ceny
			{
				shouldFreePaymentPricePrice.Multiply(_PaymentMethod.PaymentDiscount * 0.01);
				price.AddValues(shouldFreePaymentPricePrice.Value, shouldFreePaymentPricePrice.ValueWithVat);
			}

			PriceCalculationLevel level = _BusinessCore.PriceModule.GetPriceCalculationLevel(Quaretix.InShop.Modules.PriceModule.EnumCalculationLevel.PAYMENT);
			price.RoundPrice(_BusinessCore.PriceModule.RoundType, level);

			if (VATFreeOrder)
			{
				price.ValueWithVat = price.Value;
				price.IsCalculatedValueWithVat = price.IsCalculatedValue;
				price.IsAdjustedValueWithVat = price.IsAdjustedValue;
			}

			return price;
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// reprezentuje jeden radek pocet produktu v dane urovni portalu pro hodnotu pro znamky
	/// </summary>
	internal class ProductCountInLevelForSigns : BaseBusinessObject
	{
		private CountInLevelForSignsAttributes _Attributes = new CountInLevelForSignsAttributes();

		public ProductCountInLevelForSigns(BusinessCore core, ObjectData data, string PropertyName)
			: base(core, data, PropertyName)
		{
		}

		public ProductCountInLevelForSigns(BusinessCore core, ObjectAttributes objAttrs)
			: base(core, objAttrs)
		{
		}

		public ProductCountInLevelForSigns(BusinessCore core)
			: base(core)
		{
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public int Signs
		{
			get
			{
				CheckAttributes("Signs");
				return _Attributes.Signs;
			}
		}
		public int ProductCount
		{
			get
			{
				CheckAttributes("ProductCount");
				return _Attributes.ProductCount;
			}
		}
		public int IDLevel
		{
			get
			{
				CheckAttributes("IDLevel");
				return _Attributes.IDLevel;
			}
		}

		private class CountInLevelForSignsAttributes : BaseAttributes
		{
			/// <summary>
			/// PrimaryKey radku 
			/// </summary>
			public int IDRow = Int32.MinValue;

			public int IDLevel = Int32.MinValue;

			/// <summary>
			/// Hodnota pro zobrazeni ve znamkach:<br/>
			/// 0 = zadne znamky<br/> 
			/// 0.5 DKG &lt;-&gt; 1<br/>
			/// 1.5 DKG &lt;-&gt; 2<br/>
			/// 2.5 DKG &lt;-&gt; 3<br/> 
			/// 3.5 DKG &lt;-&gt; 4<br/>
			/// 3.5 JEDINA &lt;-&gt; 5
			/// </summary>
			public int Signs = Int32.MinValue;
			public int ProductCount = Int32.MinValue;

			public override int GetPrimaryKey()
			{
				return this.IDRow;
			}

			public override void SetPrimaryKey(int Value)
			{
				this.IDRow = Value;
			}
		}

	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// ProductCountInLevelForSignsCollection
	/// </summary>
	public class ProductCountInLevelForSignsCollection : BasicCollection
	{
		private Dictionary<int, int> _table = null;		//prvni klicem je Signs a hodnotou je ProductCount

		public ProductCountInLevelForSignsCollection(BasicCollection ParentCollection)
			: base(ParentCollection)
		{
		}

		private ProductCountInLevelForSignsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public ProductCountInLevelForSignsCollection(BusinessCore inpBussinessCore, string inpName, Level Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		private new ProductCountInLevelForSigns this[int index]
		{
			get { return (ProductCountInLevelForSigns)GetObject(index); }
		}

		public System.Nullable<int> GetCountForSigns(int Signs)
		{
			EnsureTable();
			int val;
			if (_table.TryGetValue(Signs, out val))
				return val;
			else
				return null;
		}

		private void EnsureTable()
		{
			if (_table == null)
			{
				_table = new Dictionary<int, int>();
				try
				{
					for (int i = 0; i < Count; i++)
					{
						ProductCountInLevelForSigns inLevelCount = this[i];
						_table.Add(inLevelCount.Signs, inLevelCount.ProductCount);
						ClearItemFromMemory(i);
					}
				}
				catch (Exception)
				{
					Debug.WriteLine("##ERROR: Fatal Error ProductCountInLevelForSigns EnsureTable");
				}
			}
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Thread-safe flag for usage like bool (access to it is unrestricted -- it uses auto-lock).
	/// Thread must not use AS_REF parameter passing to change its value, use SafeBool instance
	/// methods instead.
	/// </summary>
	public class SafeBool
	{
		private long _value = 0L;

		/// <summary>
		/// Class constructor - creates default false instance.
		/// </summary>
		public SafeBool()
		{
		}

		/// <summary>
		/// Class constructor - creates defined instance.
		/// </summary>
		public SafeBool(bool initValue)
		{
			if (initValue)
			{
				_value = 1L;
			}
		}

		/// <summary>
		/// Value of the safe flag.
		/// </summary>
		public bool Bool
		{
			get
			{
				return Interlocked.Read(ref _value) == 1L;
			}
			set
			{
				if (value)
					Interlocked.Exchange(ref _value, 1L);
				else
					Interlocked.Exchange(ref _value, 0L);
			}
		}

		/// <summary>
		/// Assigns a new value and returns the value stored before the assignment operation.
		/// </summary>
		/// <param name="value">New value to be assigned.</param>
		/// <returns>Previous value of the variable.</returns>
		public bool Change(bool value)
		{
			if (value)
				return Interlocked.Exchange(ref _value, 1L) == 1L;
			else
				return Interlocked.Exchange(ref _value, 0L) == 1L;
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	public class VATSummary : BaseBusinessObject
	{
		private VATSummaryRateCollection _VATSummaryRows;

		/// <summary>
		/// Vraci PrimaryKey radku. Tato hodnota je platna pouze pokud objekt byl dosud ulozen a neni novy, pokud je novy, vraci <see cref="DatabaseLayer.SQLBuilder.FI_INT_PK"/>
		/// </summary>
		public int IDVATSummary
		{
			get
			{
				return this._Attributes.IDVATSummary;
			}
		}

		private Quaretix.InShop.MicroCore.Catalogue.Prices.VATSummaryAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Prices.VATSummaryAttributes();

		/// <summary>
		/// Konstruktor pro existujici VATSummary.
		/// </summary>
		public VATSummary(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}

		/// <summary>
		/// Konstruktor 
		/// </summary>
		public VATSummary(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		/// <summary>
		/// Konstruktor pro vytvoreni noveho VATSummary.
		/// </summary>
		public VATSummary(BusinessCore inBusinessCore) : base(inBusinessCore)
		{
		}
		#region Internals

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.VATRate;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			if (_VATSummaryRows != null)
				_VATSummaryRows.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState State = base.GetPropertiesState();
			State = (WriteCollectionToSaveInfos(this._VATSummaryRows, "VATSummaryRows") == EnumSaveState.UNCHANGED ? State : EnumSaveState.CHANGED);
			return State;
		}

		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();
			if (_VATSummaryRows != null) _innerCollections.Add(_VATSummaryRows);
		}
		#endregion Internals

		#region Properties


		[Quaretix.InShop.BusinessLayer.ExchangeAttrs(true, "VatSummary")]
		public VATSummaryRateCollection VATSummaryRows
		{
			get
			{
				if (_VATSummaryRows == null)
					this._VATSummaryRows = new VATSummaryRateCollection(this._BusinessCore, "VATSummaryRows", this);
				return _VATSummaryRows;
			}
		}
		#endregion //Properties
	}

	public class VATSummaryRate : BaseBusinessObject
	{
		#region Attributes
		private VATRate _VATRate;
		private VATSummary _VATSummary;

		/// <summary>
		/// Vraci PrimaryKey radku. Tato hodnota je platna pouze pokud objekt byl dosud ulozen a neni novy, pokud je novy, vraci <see cref="DatabaseLayer.SQLBuilder.FI_INT_PK"/>
		/// </summary>
		public int IDRow
		{
			get
			{
				return this._Attributes.IDRow;
			}
		}

		/// <summary>
		/// ForeignKey do tabulky VATSummary.
		/// </summary>
		public int IDVATSummary
		{
			get
			{
				CheckAttributes("IDVATSummary");
				return this._Attributes.IDVATSummary;
			}
			set
			{
				CheckAttributes("IDVATSummary");
				this._Attributes.IDVATSummary = SetAttrribute(ref this._Attributes.IDVATSummary, value);
			}
		}

		/// <summary>
		/// ForeignKey do tabulky VATRate.
		/// </summary>
		public int IDVATRate
		{
			get
			{
				CheckAttributes("IDVATRate");
				return this._Attributes.IDVATRate;
			}
			set
			{
				CheckAttributes("IDVATRate");
				this._Attributes.IDVATRate = SetAttrribute(ref this._Attributes.IDVATRate, value);
			}
		}

		public double VATRateValue
		{
			get
			{
				CheckAttributes("VATRateValue");
				return this._Attributes.VATRateValue;
			}
			set
			{
				CheckAttributes("VATRateValue");
				this._Attributes.VATRateValue = SetAttrribute(ref this._Attributes.VATRateValue, value, "VATRateValue");
			}
		}

		public double AmountWithoutVAT
		{
			get
			{
				CheckAttributes("AmountWithoutVAT");
				return this._Attributes.AmountWithoutVAT;
			}
			set
			{
				CheckAttributes("AmountWithoutVAT");
				this._Attributes.AmountWithoutVAT = SetAttrribute(ref this._Attributes.AmountWithoutVAT, value, "AmountWithoutVAT");
			}
		}

		public double VATAmount
		{
			get
			{
				CheckAttributes("VATAmount");
				return this._Attributes.VATAmount;
			}
			set
			{
				CheckAttributes("VATAmount");
				this._Attributes.VATAmount = SetAttrribute(ref this._Attributes.VATAmount, value, "VATAmount");
			}
		}

		public double AmountWithVAT
		{
			get
			{
				CheckAttributes("AmountWithVAT");
				return this._Attributes.AmountWithVAT;
			}
			set
			{
				CheckAttributes("AmountWithVAT");
				this._Attributes.AmountWithVAT = SetAttrribute(ref this._Attributes.AmountWithVAT, value, "AmountWithVAT");
			}
		}
		#endregion
		#region ObjectProperties

		/// <summary>
		/// Vraci sazbu DPH
		/// </summary>
		public VATRate VATRate
		{
			get
			{
				_VATRate = (VATRate)GetPropertyValue("VATRate", _VATRate, this.IDVATRate);
				return this._VATRate;
			}
			set
			{
				_VATRate = (VATRate)SetProperty(_VATRate, value, ref this._Attributes.IDVATRate, value != null ? value.IDVATRate : Int32.MinValue);
			}
		}

		/// <summary>
		/// Vraci VATSummary, ke kteremu patri
		/// </summary>
		public VATSummary VATSummary
		{
			get
			{
				_VATSummary = (VATSummary)GetPropertyValue("VATSummary", _VATSummary, this.IDVATSummary);
				return this._VATSummary;
			}
			set
			{
				_VATSummary = (VATSummary)SetProperty(_VATSummary, value, ref this._Attributes.IDVATSummary, value != null ? value.IDVATSummary : Int32.MinValue);
			}
		}
		#endregion

		private Quaretix.InShop.MicroCore.Catalogue.Prices.VATSummaryRateAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Prices.VATSummaryRateAttributes();

		#region Constructors

		public VATSummaryRate(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{

		}

		public VATSummaryRate(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public VATSummaryRate(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{}

		internal VATSummaryRate(BusinessCore inBusinessCore, VATSummary inVATSummary, VATRate inVATRate, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (null == inVATSummary || null == inVATRate)
				throw new Misc.Exceptions.ENullObject();

			if (inVATSummary.IDVATSummary != Int32.MinValue && inVATRate.IDVATRate != Int32.MinValue)
			{
				try
				{
					LoadByForeignKeys(new string[] { "intIDVATSummary", "intIDVATRate" }, new object[] { inVATSummary.IDVATSummary, inVATRate.IDVATRate });
				}
				catch (EdbItmNotExists)
				{
					if (CreateNewIfNotExists)
						CreateNew(inVATSummary, inVATRate);
				}
			}
			else
				if (CreateNewIfNotExists)
					this.CreateNew(inVATSummary, inVATRate);
				else
					throw new Misc.Exceptions.EObjectNotInserted();

		}

		private void CreateNew(VATSummary inVATSummary, VATRate inVATRate)
		{
			this._VATSummary = inVATSummary;
			this._VATRate = inVATRate;

			_Attributes.IDVATRate = inVATRate.IDVATRate;
			_Attributes.IDVATSummary = inVATSummary.IDVATSummary;
			this._SaveState = EnumSaveState.INSERTED;
		}

		#endregion
		#region Internals

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.VATRate;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_VATRate != null)
			{
				if (_VATRate.IDVATRate < 0)
					_VATRate.Save(CheckVersion);
				_Attributes.IDVATRate = _VATRate.IDVATRate;
			}
			if (_VATSummary != null)
			{
				if (_VATSummary.IDVATSummary < 0)
					_VATSummary.Save(CheckVersion);
				_Attributes.IDVATSummary = _VATSummary.IDVATSummary;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			return base.GetPropertiesState();
		}


		#endregion

	}

	public class VATSummaryRateCollection : BasicCollection
	{
		public VATSummaryRateCollection(BusinessCore core, string name, VATSummary owner)
			: base(core, name, owner)
		{ }

		public VATSummaryRateCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }

		public VATSummaryRateCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList)
		{
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
    public class ElectronicGoodsSetting
    {
        public bool ElectronicGoodsEnabled = false;
        public bool OnlyOnlinePaymentsForElectronicGoods = false;
        public bool naSplatkyAllowed = false;
    }

}
