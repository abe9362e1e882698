using System;
using MicroCore = Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Zakladni trida pro kolekce reprezentantu typu informaci o objektech. Slouzi jako prostredek
	/// pro zobrazovani stavajicich typu objektu a k nasledne tvorbe konkretnich objektu.
	/// Prvek kolekce je primarni klic typu informaci o objektu
	/// </summary>
	public class ISObjectTypeCollection: BasicCollection
	{
		#region Constructors

        /// <summary>
        /// Inicializační konstruktor.
        /// </summary>
        /// <param name="inpBussinessCore">odkaz na zakladni objekt business layer</param>
        /// <param name="inpName">Název objektu.</param>
		public ISObjectTypeCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

		/// <summary>
		/// Konstruktor pouzivany vzdy pro podkolekce! Je nutne predat rodice!
		/// </summary>
		/// <param name="ParentCollection">rodic teto kolekce</param>
        public ISObjectTypeCollection(BasicCollection ParentCollection) : base(ParentCollection) { }

        #endregion // Constructors

        #region Getters & Setters

        /// <summary>
        /// Vrací modul pro komunikaci s mikrojádrem.
        /// </summary>
        /// <returns>Modul pro komunikaci s mikrojádrem.</returns>
        internal override MicroCore.BaseModule Get_Module()
        {
            // The collection talks to the micro-core through whatever module this returns;
            // GetObject and every read of the collection go through it.
            return _BusinessCore.MicroCore.Bases.ISObjectType;
        }
        
    #endregion Getters & Setters
    #region Properties

		/// <summary>
		/// Index na <see cref="ISObjectType" />
		/// </summary>
		public ISObjectType this[int index]
		{
			get
			{
				// The cast assumes every element the base collection creates is an ISObjectType;
				// any other element type throws InvalidCastException here.
				return (ISObjectType) GetObject(index);
			}
		}
        #endregion // Properties
    }
}
