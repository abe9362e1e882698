using System;
using MicroCore = Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	#region LanguageCollection

	/// <summary>
	/// Kolekce reprezentantu jazyku.
	/// </summary>
	public class LanguageCollection : BasicCollection
	{
		#region Constructors

		/// <summary>
		/// Inicializační konstruktor
		/// </summary>
		/// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="inpName">klic pro hierarchicky system referenci</param>
		public LanguageCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		/// <summary>
		/// Inicializační konstruktor
		/// </summary>
		/// <param name="parentCollection"></param>
		public LanguageCollection(BasicCollection parentCollection) : base(parentCollection) { }

        #endregion // Constructors

        #region Getters & Setters

        /// <summary>
        /// Vrací modul pro komunikaci s mikrojádrem.
        /// </summary>
        /// <returns>Modul pro komunikaci s mikrojádrem.</returns>
        internal override MicroCore.BaseModule Get_Module()
        {
			return _BusinessCore.MicroCore.Users.Subjects.Country;
        }

        #endregion // Getters & Setters
        #region Properties

		/// <summary>
		/// Index na <see cref="Language" />
		/// </summary>
		public Language this[int index]
		{
			get
			{
				return (Language) GetObject(index);
			}
		}
		#endregion // Properties
    }

	#endregion // LanguageCollection
}
