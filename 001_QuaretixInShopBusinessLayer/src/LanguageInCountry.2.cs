using System;
using System.Reflection;
using Quaretix.Misc;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data.SqlClient;
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Language of Country
	/// </summary>
	public class LanguageInCountry : BaseBusinessObject
	{
		private LanguageInCountryAttributes _Attributes = new LanguageInCountryAttributes();
		private Country _Country;
		private Language _Language;

		/// <summary>
		/// Primary key
		/// </summary>
		public int IDRow
		{
			get{return _Attributes.IDRow;}
		}
		/// <summary>
		/// Country identifier
		/// </summary>
		public int IDCountry
		{
			get{CheckAttributes("IDCountry"); return _Attributes.IDCountry;}
		}
		/// <summary>
		/// Language identifier
		/// </summary>
		public int IDLanguage
		{
			get{CheckAttributes("IDLanguage"); return _Attributes.IDLanguage;}
			internal set{_Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value);}
		}
		/// <summary>
		/// Index of Language
		/// </summary>
		public int Ordering
		{
			get{CheckAttributes("Ordering"); return _Attributes.Ordering;}
			set{_Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);}
		}
		/// <summary>
		/// Indictaes default language for country
		/// </summary>
		public Boolean IsDefault
		{
			get{CheckAttributes("IsDefault"); return _Attributes.IsDefault;}
			set{_Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value);}
		}

		/// <summary>
		/// Country
		/// </summary>
		public Country Country
		{
			get{return _Country = (Country)GetPropertyValue("Country", _Country, IDCountry);}
			internal set{_Country = (Country)SetProperty(_Country, value , ref _Attributes.IDCountry, (value!=null)?value.IDCountry:Int32.MinValue, "Country");}
		}

		/// <summary>
		/// Language
		/// </summary>
		public Language Language
		{
			get{return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);}
			internal set{_Language = (Language)SetProperty(_Language, value , ref _Attributes.IDLanguage, (value!=null)?value.IDLanguage:Int32.MinValue, "Language");}
		}

		public LanguageInCountry(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		public LanguageInCountry(BusinessCore inBusinessCore) : base(inBusinessCore){}
		public LanguageInCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		public LanguageInCountry(BusinessCore inBusinessCore, ObjectData Data,string Property) : base(inBusinessCore, Data, Property){}
		public LanguageInCountry(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs){}
		public LanguageInCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}

		internal LanguageInCountry(BusinessCore inBusinessCore, Country inCountry, Language inLanguage, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if((inCountry==null)||(inLanguage==null)) throw new ENullObject();

			if((inCountry.IDCountry!=Int32.MinValue)&&(inLanguage.IDLanguage!=Int32.MinValue))
			{
				string[] strPropNames = new String[]{"intIDCountry", "intIDLanguage"};
				Object[] oPropValues = new Object[]{inCountry.IDCountry, inLanguage.IDLanguage};
				try
				{
					LoadByForeignKeys(strPropNames, oPropValues);
				}
				catch(EdbItmNotExists)
				{
					if(CreateNewIfNotExists) CreateNew(inCountry, inLanguage);
				}
			}
			else
			{
				if(CreateNewIfNotExists) CreateNew(inCountry, inLanguage);
				else throw new EObjectNotInserted();
			}
		}
		private void CreateNew(Country inCountry, Language inLanguage)
		{
			_Language = inLanguage;
			_Country = inCountry;
			_Attributes.IDCountry = inCountry.IDCountry;
			_Attributes.IDLanguage = inLanguage.IDLanguage;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Attributes of Objects
		/// </summary>
		protected override BaseAttributes Attributes{get{return _Attributes;}}
	}
}
