namespace Quaretix.InShop.Designer.DesignerGlobalConstants
{
    /// <summary>
    /// Constants shared by the Designer's modules.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// How the size of a thumbnail is given: in pixels, or in percent of the picture.
        /// </summary>
        public enum EnumPictureSize
        {
            Absolute,
            Percentual
        }

        /// <summary>
        /// A licence a restriction comes with: the rank of the restriction (Global_Restrictions.Rank).
        /// </summary>
        public enum EnumLicence
        {
        }

        /// <summary>
        /// The part of an item an editor opens on (BaseCodebook.EditItemProperties, MasterEditForm.SwitchTab).
        /// </summary>
        public enum EnumEditItemProperty
        {
        }

        /// <summary>
        /// Numbered texts of the product editor (LanguageManager.GetString(int)). The numbered
        /// texts are not in the tree: the ids here name no text (GetString of any of them gives
        /// "", as for every numbered id), they only keep the callers apart.
        /// </summary>
        public static class InfrastructureString
        {
            public const int ConfirmDelete = -1600;
            public const int CustomFlagName = -1601;
            public const int DuplicateCatalogueNumber = -1602;
            public const int DuplicateCatalogueNumberTitle = -1603;
            public const int EmptyCatalogueNumber = -1604;
            public const int EmptyProductName2 = -1605;
            public const int Error = -1606;
            public const int FeatureForbidden = -1607;
            public const int FeatureFreeShipping = -1608;
            public const int FeatureFreeShippingForOrder = -1609;
            public const int FeatureXmlForbidden = -1610;
            public const int ForbidToSale = -1611;
            public const int GenericSale = -1612;
            public const int HiddenPrice = -1613;
            public const int LessFiveCountries = -1614;
            public const int LessFiveYears = -1615;
            public const int ManyCountries = -1616;
            public const int ManyYears = -1617;
            public const int OneCountry = -1618;
            public const int OneYear = -1619;
            public const int PackagesLower = -1620;
            public const int PiecesLower = -1621;
            public const int Preparing = -1622;
            public const int PriceListTitle = -1623;
            public const int QueryDeleteLanguageAttribute = -1624;
            public const int QueryModifyAgain = -1625;
            public const int QuestionSaveChanges = -1626;
            public const int StateAction = -1627;
            public const int StateHidden = -1628;
            public const int StateNew = -1629;
            public const int StateNotInStore = -1630;
            public const int TipName = -1631;
            public const int VAT_CannotBeEmptyWarning = -1632;
            public const int Warning = -1633;
            public const int WarningDataChanged = -1634;
            public const int WarningModifiedByOthers = -1635;
            public const int WithPackageCountNotEmpty = -1636;
        }
    }
}
