using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;

namespace Quaretix.InShop.BusinessLayer
{
   /// <summary>
   /// Trida pro praci s cenickami.
   /// </summary>
   public class PriceList : ISObjectBase
   {

      /// <summary>
      /// The numeric values may be stored in the Type attribute, so existing values must not be
      /// renumbered.
      /// </summary>
      public enum EnumPriceListType
      { 
         BUYINGPRICELIST = 0,
         RECOMMENDEDPRICELIST = 1,
         ENDRICELIST = 2,
         UNASSIGNED = 3,
         DEFAULTBUYINGPRICELIST = 4,
         DEFAULTRECOMMENDEDPRICELIST = 5,
         DEFAULTENDPRICELIST = 6
		}

       private PriceListAttributes _Attributes = new PriceListAttributes();
      
       public PriceList()
          : base()
       {
       }

       public PriceList(BusinessCore inBusinessCore, int PrimaryKey)
          : base(inBusinessCore, PrimaryKey)
       {
       }

       public PriceList(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
             : base((int)ISObjectTypeEnum.PRICELIST, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
       {

       }

       public PriceList(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
          : base(inBusinessCore, Data, Property)
       {
       }

       public PriceList(BusinessCore core, ObjectAttributes attrs)
          : base(core, attrs)
       {
       }

       public PriceList(BusinessCore inBusinessCore)
          : base((int)ISObjectTypeEnum.PRICELIST, inBusinessCore)
       {
       }


       override protected BaseAttributes Attributes
       {
          get { return _Attributes; }
       }


		/// <summary>
		/// Price lists are served by the price list module of the catalogue.
		/// </summary>
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
		}

		[ExchangeAttrs(true)]
		public string Description
		{
			// The description is kept as the text ID of the underlying object.
			get { return ISObject.TextID; }
			set { ISObject.TextID = value; }
		}

		public int IDPriceList
		{
			get { return _Attributes.IDPriceList; }
		}

		/// <summary>
		/// Ulozi zmenene atributy objektu.
		/// </summary>
		/// <param name="CheckVersion">
		/// Je-li TRUE, otestuje se prvni pp-parametr ulozene procedury,
		/// a pokud je v nem probihajici hodnota z XTimestamp ruzna od
		/// hodnoty v databazi, je vyvolana vyjimka.
		/// Je-li FALSE, probehne ulozeni bez tohoto testu.
		/// </param>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
		}


		/// <summary>
		/// Jedna z mozných názvu atributu, jehož hodnota je vracena v datasetu po použití optimalizace vkládání.
		/// </summary>
		static string _primaryKeyLabelLower;
		/// <summary>
		/// Caches the label in a static field shared by all price lists; an empty base result is
		/// fetched again on every call.
		/// </summary>
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}

		[ExchangeAttrs(true)]
		public short Type
		{
			// CheckAttributes runs first so the attribute is loaded before it is read.
			get { CheckAttributes("Type"); return _Attributes.Type; }
			set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value, "Type"); }
		}

		public int IDSupplier
		{
			get { CheckAttributes("IDSupplier"); return _Attributes.IDSupplier; }
		}

		Supplier _Supplier;
		[ExchangeAttrs(true)]
		public Supplier Supplier
		{
			// Loads the supplier lazily from IDSupplier and keeps it in _Supplier.
			get { return _Supplier = (Supplier)GetPropertyValue("Supplier", _Supplier, IDSupplier); }
			// Setting null stores int.MinValue as the supplier ID.
			set { _Supplier = (Supplier)SetProperty(_Supplier, value, ref _Attributes.IDSupplier, value != null ? value.IDSupplier : int.MinValue, "Supplier"); }
		}

		PriceCollection _Prices;
		public PriceCollection Prices
		{
			get
			{
				// Created on first access and reused afterwards, bound to this price list as
				// owner.
				if (_Prices == null) _Prices = new PriceCollectionForPriceList(_BusinessCore, "PricesForPriceList", this);
				return _Prices;
			}
		}
	}//PriceList
}//BusinessLayer
