using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The categories a product is assigned to directly.
    /// </summary>
    public class ProductLevelCollection : LevelCollection
    {
        #region Constructors

        public ProductLevelCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName){}
        public ProductLevelCollection(BusinessCore inpBussinessCore, string inpName, Product Owner) : base(inpBussinessCore, inpName, Owner){}
        public ProductLevelCollection(BasicCollection ParentCollection) : base(ParentCollection) { }

        #endregion

        //pretizene metody
        /// <summary>
        /// overridable metoda pro nacitani zakladnich podminek, vzdy na zacatku,
        /// dokonce i pred Language
        /// </summary>
        protected override void AddBasicConditions()
        {
            // Adds the InLevelsInherited = 0 filter after the base conditions, which leaves out
            // assignments inherited from parent categories.
            base.AddBasicConditions();
            //zde doplnim filtr pouze aktualni uroven (vsem vlastim kategoriim produkt pripisuji primo)  

            WhereFilterValue newFilter = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("InLevelsInherited"));
            newFilter.Value = 0;
            newFilter.CompareOperator = EnumCompareOperator.Equal;
        }


        /// <summary>
        /// Lze cachovat, kdyz se to bude spravne overovat a rusit cache pri zmenach v produktech.
        /// </summary>
        public override bool CanBeCached()
        {
            // Never cached in XML feed mode; elsewhere the base rule applies.
            if (_BusinessCore.XmlFeedMode)
                return false;
            else
                return base.CanBeCached();
        }

        protected override bool getSegmentationPossible()
        {
            // Segmented loading is always allowed for this collection.
            return true;
        }
    }
}
