/*
 * Links one product, country and VAT rate as a single stored row. A serializable attributes record
 * holds the row key and the three foreign-key IDs. The business object exposes those IDs through
 * CheckAttributes and gets each related object from its ID via GetPropertyValue, keeping the
 * result in a private field. The three-object constructor first tries to load an existing row by
 * the three foreign keys. When no row is found, or any key is unset, it can instead stage a new
 * row that is written only on save.
 */
using System;
using System.Reflection;
using System.Web;

using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// class ProductInCountryVATRateAttributes
  /// </summary>
  [Serializable()]
  public class ProductInCountryVATRateAttributes: BaseAttributes {
    /// <summary>
    /// Int32.MinValue marks an ID that is not set.
    /// </summary>
    public int 	IDRow = Int32.MinValue;
		/// <summary>
		/// The IDs of the linked product, country and VAT rate start unset at Int32.MinValue, just
		/// like IDRow.
		/// </summary>
		public int 	IDProduct = Int32.MinValue;
		public int 	IDCountry = Int32.MinValue;
		public int 	IDVATRate = Int32.MinValue;
    
    /// <summary>
    /// IDRow serves as the primary key for the base class, so loading or saving by key reads and
    /// writes this field.
    /// </summary>
    override public int GetPrimaryKey(){ return IDRow; }
    override public void SetPrimaryKey(int Value){ IDRow = Value; }
  }
  
  /// <summary>
  /// class ProductInCountryVATRate
  /// </summary>
  public class ProductInCountryVATRate: BaseBusinessObject {
		
		public int IDCountry {
      get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; }
    }
    
    public int IDVATRate {
      get { CheckAttributes("IDVATRate"); return _Attributes.IDVATRate; }
    }
    
    public int IDProduct {
      get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
    }
    
    public Product Product {
			// The getter assigns the result back to _Product, so the object that is returned is
			// held for the next read.
			get { return _Product = (Product) GetPropertyValue("Product", _Product, IDProduct); }
			// Setting null stores int.MinValue as the ID.
			internal set { _Product = (Product) SetProperty(_Product, value, ref _Attributes.IDProduct, value!=null ? value.IDProduct:int.MinValue); }
		}
    
    public Country Country {
			get { return _Country = (Country) GetPropertyValue("Country", _Country, IDCountry); }
			internal set { _Country = (Country) SetProperty(_Country, value, ref _Attributes.IDCountry, value!=null ? value.IDCountry:int.MinValue); }
		}
    
    public VATRate VATRate {
			get { return _VATRate = (VATRate) GetPropertyValue("VATRate", _VATRate, IDVATRate); }
			internal set { _VATRate = (VATRate) SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value!=null ? value.IDVATRate:int.MinValue); }
		}
    
    ProductInCountryVATRateAttributes _Attributes = new ProductInCountryVATRateAttributes();
		Product _Product = null;
		Country _Country = null;
		VATRate _VATRate = null;
		
		public ProductInCountryVATRate(BusinessCore inBusinessCore, int PrimaryKey): base(inBusinessCore, PrimaryKey) {}
		public ProductInCountryVATRate(BusinessCore inBusinessCore, ObjectData Data, string Property): base(inBusinessCore, Data, Property) {}
		public ProductInCountryVATRate(BusinessCore inBusinessCore, ObjectAttributes objAttrs): base(inBusinessCore, objAttrs) {}
	  public ProductInCountryVATRate(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects): base(inBusinessCore, propertyInfos, KeyObjects) {}
    public ProductInCountryVATRate(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects): base(inBusinessCore, propertyInfos, KeyObjects) {}
    
    // create a object/new
		public ProductInCountryVATRate(BusinessCore inBusinessCore, Product inProduct, Country inCountry, VATRate inVATRate, bool CreateNewIfNotExists): base(inBusinessCore) {
      // All three objects are required, even when only loading.
      if ( inProduct==null || inCountry==null || inVATRate==null ) throw new ENullObject();
			// A lookup by foreign keys runs only if none of the three primary keys is
			// int.MinValue; otherwise a new row is staged or EObjectNotInserted is thrown.
			if ( inProduct.PrimaryKey!=int.MinValue && 
           inCountry.PrimaryKey!=int.MinValue &&
           inVATRate.PrimaryKey!=int.MinValue
        ) {
        // The column names here are paired by position with KeyValues, so both arrays must list
        // product, country and VAT rate in the same order.
        string[] PropList = new string[] { 
          "intIDProduct", 
          "intIDCountry", 
          "intIDVATRate"
        };
        object[] KeyValues = new object[] {
          inProduct.PrimaryKey,
          inCountry.PrimaryKey,
          inVATRate.PrimaryKey 
        };
        try {
          LoadByForeignKeys(PropList, KeyValues);
        }
        catch (EdbItmNotExists) {
          // When CreateNewIfNotExists is false, a missing row raises nothing here and the
          // attributes keep their initial values.
          if (CreateNewIfNotExists)
            CreateNew(inProduct, inCountry, inVATRate);
        }
      }
      else if (CreateNewIfNotExists)
        CreateNew(inProduct, inCountry, inVATRate);
      else
        throw new EObjectNotInserted();
		}
    
    /// <summary>
    /// Only sets IDs and marks the row INSERTED; the row is written when the object is saved.
    /// </summary>
    void CreateNew(Product inProduct, Country inCountry, VATRate inVATRate) {
      // The passed objects go into the fields that the Product, Country and VATRate getters hand
      // to GetPropertyValue.
      _Country = inCountry;
      _VATRate = inVATRate;
      _Product = inProduct;
      // If a passed object is unsaved, its int.MinValue primary key is copied here as the ID.
      _Attributes.IDCountry = inCountry.PrimaryKey;
      _Attributes.IDVATRate = inVATRate.PrimaryKey;
      _Attributes.IDProduct = inProduct.PrimaryKey;
      
      // The INSERTED state is what marks this row as one still to be written when the object is
      // saved.
      _SaveState = EnumSaveState.INSERTED;
    }
		
    /// <summary>
    /// This gives the base class the attributes record that holds this row's key and IDs.
    /// </summary>
    override protected BaseAttributes Attributes { get { return _Attributes; } }
  }
}
