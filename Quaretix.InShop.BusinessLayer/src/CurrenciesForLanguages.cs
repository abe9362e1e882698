/*
 * Models one pairing of a currency with a language as a business object whose row holds only a row
 * ID and the two foreign keys. The file also defines a collection type for lists of such pairings.
 * The internal constructor either loads an existing pairing by its currency and language IDs or,
 * when allowed, marks a new one for insertion. The Currency and Language properties resolve the
 * stored IDs to objects lazily and write the IDs back when assigned. The collection finds pairings
 * by currency ID and hands out the linked Currency.
 */
using System;
using System.Reflection;
using System.Web;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.BusinessLayer 
{
	/// <summary>
	/// Stored record of a pairing; int.MinValue in any field means the value is not set, and IDRow
	/// serves as the primary key.
	/// </summary>
	[Serializable()]
	public class CurrenciesForLanguageAttribute : BaseAttributes {

		public override int GetPrimaryKey()
		{
			return IDRow;
		}
		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

        public int IDRow = int.MinValue;
        public int IDLanguage = int.MinValue;
        public int IDCurrency = int.MinValue;
	} 
	
	//tato trida simuluje m:n vazbu z procedury se asi nemusi pouzivat.
	public class CurrenciesForLanguage : BaseBusinessObject
	{
		private CurrenciesForLanguageAttribute _Attributes = new CurrenciesForLanguageAttribute();

        private Language _Language = null;
        private Currency _Currency = null;


		/// <summary>
		/// Read straight from the record without the CheckAttributes call that the two key
		/// properties make.
		/// </summary>
		public int IDRow
		{
			get 
			{ 
				return _Attributes.IDRow; 
			}
		}


		public int IDCurrency
		{
			get 
			{ 
				CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency; 
			}
		}


		public int IDLanguage 
		{
			get 
			{ 
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage; 
			}
		}


		
		public Currency Currency 
		{
			get 
			{
				// The cached object and the stored ID go to GetPropertyValue, and its result is
				// kept in the field so later reads reuse it.
				return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
			}
			set 
			{
				// SetProperty receives the ID field by ref so the stored IDCurrency follows the
				// assigned object; assigning null writes int.MinValue.
				_Currency = (Currency) this.SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
			}
		}


		public Language Language
		{
			get 
			{
				return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
			}
			set 
			{
                _Language = (Language)this.SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue);
			}
		}






		public CurrenciesForLanguage(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}
		public CurrenciesForLanguage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		public CurrenciesForLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}
		public CurrenciesForLanguage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		/// <summary>
		/// Throws ENullObject when either argument is null. Otherwise it looks up the stored
		/// pairing, or prepares a new one when CreateNewIfNotExists is true.
		/// </summary>
		internal CurrenciesForLanguage (BusinessCore inBusinessCore, Currency inCurrency, Language inLanguage, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if (inCurrency==null || inLanguage==null) throw new ENullObject();
			// Lookup only runs when both objects already have IDs; a pairing of currency 3 and
			// language 1 is searched as intIDCurrency=3 and intIDLanguage=1.
			if (inCurrency.IDCurrency!=int.MinValue && inLanguage.IDLanguage!=int.MinValue)
			{
				string[] keys = {"intIDCurrency", "intIDLanguage"};
				object[] vals = {inCurrency.IDCurrency, inLanguage.IDLanguage};
				try
				{
					this.LoadByForeignKeys(keys,vals);
				}
				catch (EdbItmNotExists)
				{
					// With no matching row and CreateNewIfNotExists false, the exception is
					// swallowed and the object is left unloaded.
					if (CreateNewIfNotExists) CreateNew(inCurrency, inLanguage);
				}
			}
			else
			{
				// An unsaved currency or language cannot match a stored row, so either a new
				// pairing is prepared or EObjectNotInserted is thrown.
				if (CreateNewIfNotExists) CreateNew(inCurrency, inLanguage);
				else throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Keeps both objects, copies their current IDs into the record and marks the object
		/// INSERTED so the next save inserts a row.
		/// </summary>
		private void CreateNew (Currency inCurrency, Language inLanguage)
		{
			this._Currency = inCurrency;
			this._Language = inLanguage;
			this._Attributes.IDCurrency = this._Currency.IDCurrency;
			this._Attributes.IDLanguage = this._Language.IDLanguage;
			_SaveState = EnumSaveState.INSERTED;
		}
		

		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}


	}



	public class CurrenciesForLanguageCollection : BasicCollection
	{

		public CurrenciesForLanguageCollection (BusinessCore inpBussinessCore, string inpName) : base (inpBussinessCore, inpName)
		{
		}

		public CurrenciesForLanguageCollection (BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base (inpBussinessCore, inpName, Owner)
		{
		}

		public CurrenciesForLanguageCollection (BasicCollection inParentCollection) : base (inParentCollection)
		{
		}

		/// <summary>
		/// Uses the same module as Currency.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}

		new public CurrenciesForLanguage this[int index]
		{
			get
			{
				return (CurrenciesForLanguage) this.GetObject(index);
			}
		}

		/// <summary>
		/// Linear scan that returns the first pairing with the given currency ID, or null if there
		/// is none.
		/// </summary>
		public CurrenciesForLanguage FindByCurrency (int idcurrency) 
		{
			for (int i=0; i<this.Count; i++)
			{
				if (idcurrency==this[i].IDCurrency) return this[i];
			}
			return null;
		}

		/// <summary>
		/// Returns the index of the first pairing whose currency ID matches, or -1 when none does.
		/// </summary>
		public int FindByCurrency (Currency currency)
		{
			for (int i=0; i<this.Count; i++)
			{
				if (currency.IDCurrency==this[i].IDCurrency) return i;
			}
			return -1;
		}

		/// <summary>
		/// Reading Currency may load the object by its stored ID.
		/// </summary>
		public Currency GetCurrency (int index)
		{
			return this[index].Currency;
		}


	}


}
