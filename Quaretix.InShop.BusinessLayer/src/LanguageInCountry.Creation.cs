/*
 * Links one country with one language. The constructor looks up the stored row by the two foreign
 * keys when both objects already have saved ids. CreateNew is used when either id is unsaved, or
 * when no row exists and creation is asked for. Passing a null country or language throws
 * ENullObject.
 */
using System;
using System.Reflection;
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
	public partial class LanguageInCountry : BaseBusinessObject
	{
		public LanguageInCountry(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs){}

		internal LanguageInCountry(BusinessCore inBusinessCore, Country inCountry, Language inLanguage, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if((inCountry==null)||(inLanguage==null)) throw new ENullObject();

			// int.MinValue marks an id that was never saved, and such an id cannot match a stored
			// row, so the lookup is skipped.
			if((inCountry.IDCountry!=Int32.MinValue)&&(inLanguage.IDLanguage!=Int32.MinValue))
			{
				// Names and values pair by position: intIDCountry with the country id,
				// intIDLanguage with the language id.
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
		/// <summary>
		/// Sets both the referenced objects and their raw ids, then marks the object INSERTED;
		/// nothing is written to the database here.
		/// </summary>
		private void CreateNew(Country inCountry, Language inLanguage)
		{
			_Language = inLanguage;
			_Country = inCountry;
			_Attributes.IDCountry = inCountry.IDCountry;
			_Attributes.IDLanguage = inLanguage.IDLanguage;
			_SaveState = EnumSaveState.INSERTED;
		}

	}
}
