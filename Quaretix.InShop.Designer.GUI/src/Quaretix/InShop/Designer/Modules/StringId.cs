/*
 * Gives each codebook and product-editor caller a distinct int to pass as a numbered text id. The
 * values are all negative and run down by one from -1000 (Add) to -1045 (Value), following the
 * ordinal order of the names.
 */
namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of the codebooks and the product editor (LanguageManager.GetString(int)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public static class StringId
    {
        /// <summary>
        /// These are const, so their values are copied into the calling code when it is compiled,
        /// and a changed value reaches a caller only after that caller is rebuilt.
        /// </summary>
        public const int Add = -1000;
        /// <summary>
        /// The ids must stay unique within the class. Their negative range also keeps them apart
        /// from non-negative numbered texts, such as the 13 used for WaitFormHelper's Cancel
        /// caption.
        /// </summary>
        public const int BaseCodebook_ContextMenuEditCell = -1001;
        public const int BaseCodebook_ContextMenuFillColumn = -1002;
        public const int BaseCodebook_Export = -1003;
        public const int BaseCodebook_FillColumnWithRewrite = -1004;
        public const int Codebook_Toolbar_Delete = -1005;
        public const int CustomersCodebook = -1006;
        public const int CustomersCodebook_All = -1007;
        public const int Delete = -1008;
        public const int DeletingCompleted = -1009;
        public const int DeletingItems = -1010;
        public const int EAccountHasNotRight = -1011;
        public const int EAccountHasNotRightCaption = -1012;
        public const int EDeleteBuiltIn = -1013;
        public const int EDeleteBuiltInCaption = -1014;
        public const int Edit = -1015;
        public const int Empty = -1016;
        public const int Gui_Synchronization_DownloadAll = -1017;
        public const int Gui_Synchronization_DownloadChanged = -1018;
        public const int Gui_Synchronization_SendChanged = -1019;
        public const int Gui_Synchronization_SendChangedAll = -1020;
        public const int Gui_Synchronization_Tooltip_With = -1021;
        public const int Gui_Synchronization_With = -1022;
        public const int Import_copyOrLinkOrCreate = -1023;
        public const int InsertItem = -1024;
        public const int LayoutModuleIndex = -1025;
        public const int LayoutModuleIndex_All = -1026;
        public const int OrdersCodebook = -1027;
        public const int OrdersCodebook_All = -1028;
        public const int PSS_NumericIntervalValue_DefaultValue = -1029;
        public const int PSS_NumericIntervalValue_PropertyName = -1030;
        public const int PSS_NumericValue_Charge = -1031;
        public const int PSS_NumericValue_ChargeStep = -1032;
        public const int PSS_NumericValue_ChargeUnit = -1033;
        public const int PSS_NumericValue_Charges = -1034;
        public const int PSS_NumericValue_DefaultValue = -1035;
        public const int PSS_NumericValue_PropertyName = -1036;
        public const int PSS_NumericValue_UseCharges = -1037;
        public const int ProductsCodebook = -1038;
        public const int ProductsCodebook_All = -1039;
        public const int Property = -1040;
        public const int Record = -1041;
        public const int SettingCodebook = -1042;
        public const int SettingCodebook_All = -1043;
        public const int UseDefault = -1044;
        /// <summary>
        /// -1045 is the lowest value in use, so a new id below it stays clear of all the others.
        /// </summary>
        public const int Value = -1045;
    }
}
