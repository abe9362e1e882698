using System;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Pravni titul zpracovani
    /// </summary>
    [ClassDBTableAttribute("Inshop_12001_V_Neu")]
    public class LegalTitle : LangISObjectBase
    {
        #region Atributy
        /// <summary>
        /// Atributy objektu
        /// </summary>
        private LegalTitleAttributes _Attributes;
        
        /// <summary>
        /// Called by the base class to create the attribute storage before any attribute is read or
        /// written.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new LegalTitleAttributes();
        }
        
        private LegalTitleAttributes MyAttributes
        {
            get{ return _Attributes; }
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        
        /// <summary>
        /// Only calls the base; it is kept as the place to add saving specific to legal titles.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

       
        /// <summary>
        /// Field defaults mark a record that has not been loaded: int.MinValue means no key, and
        /// consent defaults to required.
        /// </summary>
        private class LegalTitleAttributes : LangISObjectBaseAttributes
        {
           
            #region Vlastnosti atributu
        
            /// <summary>
            /// Primarni klic
            /// </summary>
            public int IDLegalTitle = int.MinValue;
            /// <summary>
            /// Kód právního titulu
            /// </summary>
            public string Code = String.Empty;
            /// <summary>
            /// Je pro zpracování požadován souhlas uživatele
            /// </summary>
            public bool UserConsentRequired = true;
           
            #endregion Vlastnosti atributu
            
            public override int GetPrimaryKey()
            {
                return IDLegalTitle;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDLegalTitle = Value;
            }
        }
        #endregion Atributy

        #region Construction & Destruction

        /// <summary>
        /// Konstruktor pro tvorbu nove instance objektu.
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        public LegalTitle(BusinessCore core) : base(12001, core)
        {}

        /// <summary>
        /// Konstruktor pro tvorbu instance objektu od zaznamu v databazi.
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        /// <param name="PrimaryKey">ID objektu</param>
        public LegalTitle(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) {}
        
        /// <summary>
        /// Creates an instance of object type 12001 looked up by its code rather than by primary
        /// key.
        /// </summary>
        public LegalTitle(BusinessCore core, string code) : base(12001, core, code) { }

        /// <summary>
        /// Konstruktor pro tvorbu instance objektu od dat v datasetu
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        /// <param name="data">Dataset, kde jsou obsazena data</param>
        /// <param name="Property">Jmeno property, na kterou se prirazuji data</param>
        public LegalTitle(BusinessCore core, ObjectData data, string Property) : base(core, data, Property)
        {}
        
        /// <summary>
        /// Konstruktor pro tvorbu instance objektu zadaneho typu se zadanym externim ID.
        /// </summary>
        /// <param name="inExternalID">externi id objektu</param>
        /// <param name="InvokeErrorOnMissing">Zda vyvolat chybu pri chybejicim objektu</param>
        public LegalTitle(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : 
            base(12001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {} //LegalTitle()
		
        #endregion Construction & Destruction


        /// <summary>
        /// Primarni klic
        /// </summary>
        public int IDLegalTitle => MyAttributes.GetPrimaryKey();
        /// <summary>
        /// Kód právního titulu
        /// </summary>
        public string Code
        {
            // CheckAttributes ensures the attribute values are loaded before the cached field is
            // returned.
            get {CheckAttributes("Code");  return MyAttributes.Code; }
            // SetAttrribute handles the change tracking and returns the value that is stored back
            // into the field.
            set { MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value); }
        }

        /// <summary>
        /// Je pro zpracování požadován souhlas uživatele
        /// </summary>
        public bool UserConsentRequired
        {
            // New titles default to true, so a title requires consent unless this is explicitly
            // turned off.
            get { CheckAttributes("UserConsentRequired"); return MyAttributes.UserConsentRequired; }
            set { MyAttributes.UserConsentRequired = SetAttrribute(ref MyAttributes.UserConsentRequired, value); }
        }

    }
}
