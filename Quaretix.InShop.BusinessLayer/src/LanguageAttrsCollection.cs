using System;
using MicroCore = Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Trida slouzi jako kolekce pro lokalizovane texty
	/// </summary>
	public class LanguageAttrsCollection: BasicCollection
	{
		#region Constructors
		/// <summary>
		/// Konstruktor pouzivany pro podkolekce
		/// </summary>
		/// <param name="parentCollection">rodic teto kolekce</param>
		public LanguageAttrsCollection(BasicCollection parentCollection) : base(parentCollection)
		{
		}

		/// <summary>
		/// Inicializační konstruktor
		/// </summary>
		/// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="inpName">klic pro hierarchicky system referenci</param>
		public LanguageAttrsCollection(BusinessCore inpBussinessCore, string inpName) 
			: base(inpBussinessCore, inpName)
		{
		}
		
		/// <summary>
		/// Konstruktor pro kolekce, ktere budou nadrazene vsem objektum
		/// </summary>
		/// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="inpName">klic pro hierarchicky system referenci</param>
		/// <param name="Owner">Majitel kolekce</param>
		public LanguageAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
		#endregion // Constructors 
		#region Getters & Setters
        /// <summary>
        /// Vrací modul pro komunikaci s mikrojádrem.
        /// </summary>
        /// <returns>Modul pro komunikaci s mikrojádrem.</returns>
        internal override MicroCore.BaseModule Get_Module()
        {
            // Every load of the collection goes through the module returned here.
            return _BusinessCore.MicroCore.LangDependant;
        }
		#endregion // Getters & Setters
        #region Properties
		/// <summary>
		/// Index na <see cref="LanguageAttrs" />
		/// </summary>
		public LanguageAttrs this[int index]
		{
			get
			{
				return (LanguageAttrs) GetObject(index);
			}
		}
		#endregion // Properties
		#region Methods
		/// <summary>
		/// Metoda hleda ve vsech prvcich kolekce. Vraci prvni prvek drzici lokalizovany
		/// text vyvolaneho jazyka.
		/// </summary>
		/// <param name="inIDLanguage">Primarni klic jazyka.</param>
		/// <returns>Instance nalezeneho prvku, v pripade nenalezeni vraci <c>null</c></returns>
		public LanguageAttrs FindValueByLanguage(int inIDLanguage)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// This is a linear scan that returns the first match. Reading Language may load it
				// lazily for every element, and a row whose language is null throws here.
				if (this[i].Language.IDLanguage == inIDLanguage)
					return this[i];
			}
			return null;
		}
		#endregion
    }

	#region LanguageAttrsCollectionForLangDependant

	/// <summary>
	/// Trida slouzi jako kolekce pro lokalizovane texty napojene na pripady lokalizovaneho textu
	/// </summary>
	public class LanguageAttrsCollectionForLangDependant: LanguageAttrsCollection
	{
		#region Constructors
		/// <summary>
		/// Konstruktor pouzivany pro podkolekce
		/// </summary>
		/// <param name="parentCollection">rodic teto kolekce</param>
		public LanguageAttrsCollectionForLangDependant(BasicCollection parentCollection) : base(parentCollection)
		{

		}

		/// <summary>
		/// Inicializační konstruktor
		/// </summary>
		/// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="inpName">klic pro hierarchicky system referenci</param>
		public LanguageAttrsCollectionForLangDependant(BusinessCore inpBussinessCore, string inpName) 
			: base(inpBussinessCore, inpName)
		{
		}
		
		/// <summary>
		/// Konstruktor pro kolekce, ktere budou nadrazene vsem objektum
		/// </summary>
		/// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="inpName">klic pro hierarchicky system referenci</param>
		/// <param name="Owner">Majitel kolekce</param>
		public LanguageAttrsCollectionForLangDependant(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
		#endregion // Constructors 
	}

	#endregion // LanguageAttrsCollectionForLangDependant
}
