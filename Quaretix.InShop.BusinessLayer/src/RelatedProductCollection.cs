using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Konekcni kolekce pro vztahy typu alternativni produkt A -> B
    /// Blizsi info viz konstruktory a ISObjects.AlternateProductCollection
    /// </summary>
    public class AlternateProductCollection : CoupledProductCollection
    {
        #region Konstruktory
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore reference</param>
        /// <param name="inpName">Nazev pro ucely PropertyPath (Tato hodnota se nalezi ve specifikacne co property reprezentuje)</param>
        /// <param name="Owner">Produkt jehoz alternativy kolekce vyhledava</param>
        public AlternateProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore reference</param>
        /// <param name="inpName">Nazev pro ucely PropertyPath (Tato hodnota se nalezi ve specifikacne co property reprezentuje)</param>
        public AlternateProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection">Nadrazena kolekce</param>
        public AlternateProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore reference</param>
        /// <param name="objAttrsList">Seznam atributu nactenych objektu</param>
        public AlternateProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Pripojeni podminek . omezeni dle "alternativnosti"
        /// </summary>
        protected override void AddBasicConditions()
        {
            // The same significance condition goes both into the SQL filter and into the view
            // filter, so loaded and displayed items agree. A change must be made in both.
            WhereFilterValue filter = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filter.CompareOperator = EnumCompareOperator.EQUAL;
            // Restricts coupled product links to the alternative kind. The direction, A to B or B
            // to A, must come from the base class and its owner binding, since this method is
            // identical in both classes.
            filter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
            
            filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filter.CompareOperator = EnumCompareOperator.EQUAL;
            filter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
        }

        #endregion
    }

    /// <summary>
    /// Konekcni kolekce pro vztahy typu alternativni produkt B -> A
    /// Blizsi info viz konstruktory a ISObjects.AlternateToProductCollection
    /// </summary>
    public class AlternateToProductCollection : CoupledProductCollection
    {
        #region Konstruktory
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore refrence</param>
        /// <param name="inpName">Nazev pro ucely PropertyPath (Tato hodnota se nalezi ve specifikacne co property reprezentuje)</param>
        /// <param name="Owner">Produkt jehoz alternativy bydou vyhledavany</param>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore reference</param>
        /// <param name="inpName">Nazev pro ucely PropertyPath (Tato hodnota se nalezi ve specifikacne co property reprezentuje)</param>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection">Nadrazena kolekce</param>
        public AlternateToProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
        
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore reference</param>
        /// <param name="objAttrsList">Seznam atributu nactenych objektu</param>
        public AlternateToProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }


        /// <summary>
        /// Pripojeni podminek . omezeni dle "alternativnosti"
        /// </summary>
        protected override void AddBasicConditions()
        {
            // Identical to AlternateProductCollection; the two differ only in class identity,
            // which the base class or its mapping uses to pick the direction.
            WhereFilterValue filter = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filter.CompareOperator = EnumCompareOperator.EQUAL;
            filter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
            
            filter = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
            filter.CompareOperator = EnumCompareOperator.EQUAL;
            filter.Value = (Int16)CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
        }
       

        #endregion

    }
}
