/*
 * Business object for one consent text. Its Code is a hash of its text and description, produced
 * by StringUtils.getMD5Hash, so the same wording always maps to the same code. Changing Text or
 * Description recomputes the code and writes it into the attributes. The main constructor looks up
 * an existing row by that code, first in a cache and then through the READBYCODE procedure. It
 * either takes over the existing row or, when allowed, stays a new unsaved object.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class UserConsentText : BaseBusinessObject
    {
        private UserConsentTextAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new UserConsentTextAttributes();
        }

        private UserConsentTextAttributes MyAttributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override BaseAttributes Attributes
        {
          get
          {
            return _Attributes;
          }
        }

        /// <summary>
        /// Text is set before Description, and each setter recomputes the code, so the lookup below
        /// uses the hash of both. If no row with that code exists, EdbItmNotExists is rethrown when
        /// createNewIfNotExists is false. Otherwise it is swallowed, leaving a new object with the
        /// given values.
        /// </summary>
        public UserConsentText(BusinessCore core, string text, string description, bool createNewIfNotExists)
            : base(core)
        {

            Text = text;
            Description = description;
            //Načíst záznam se stejným kódem, pokud existuje, aby nebyl duplikován
            try
            {
                _Attributes.Code = Code; //Naplnit to pro jistotu dřív, než se začne poslat do DB

                LoadByCode(Code);
                // This line runs only after LoadByCode has found a row, so the object now stands
                // for that existing row.
                _SaveState = EnumSaveState.UNREAD;
            }
            catch (EdbItmNotExists)
            {
                if (createNewIfNotExists == false)
                    throw;
            }

        }

        public UserConsentText(BusinessCore core, int PrimaryKey)
          : base(core, PrimaryKey)
        {
        }

        public UserConsentText(BusinessCore core, ObjectData Data, string PropertyName)
          : base(core, Data, PropertyName)
        {
        }

        /// <summary>
        /// On a cache hit the cached data is copied straight into the attributes. On a miss the row
        /// is read by code through the stored procedure; then the result tables are mapped, the
        /// prefix and primary key are set, and the data is cached under the code. Any result other
        /// than OK is turned into an exception by the business core.
        /// </summary>
        private void LoadByCode(string code)
        {
            BaseData md = AssignDataToMicroCore();
            md.Data = LoadDataFromCacheByCode(code);
            if (md.Data == null)
            {
                SimpleProcedure sp = this.GetProcedure("READBYCODE");
                RESULT_STATE res = ReadByCode(code, ref md, sp.SqlName);
                if (res == RESULT_STATE.OK)
                {
                    md.Data.Tables = sp.MappedTables;
                    _Prefix = BaseBusinessObject.GetDataPrefix(md);
                    SetPrimaryKey(md.Data);
                    SaveDataToCacheByCode(md.Data, code);
                }
                else
                    throw _BusinessCore.GetExceptionByResult(res);
            }
            else
            {
                _ObjectData = md.Data;
                _Prefix = BaseBusinessObject.GetDataPrefix(md);
                _lPrefix = _Prefix.ToLower();
                AssignDataFromObjectData(md.Data);
            }
        }

        private RESULT_STATE ReadByCode(string inpName, ref BaseData outData, string ProcedureName)
        {
            // The code is the only parameter the procedure receives.
            SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@Code", inpName) };
            return this.Get_Module().ReadObjectByParams(ref outData, ProcedureName, parms);
        }

        //Custom přistupová metoda pro získání klíče
        public int IDConsentText
        {
            get { return _Attributes.GetPrimaryKey(); }
        }

        public string Text
        {
            get
            {
                CheckAttributes("Text");
                return MyAttributes.Text;

            }
            set
            {
                MyAttributes.Text = SetAttrribute<string>(ref MyAttributes.Text, value);
                RecalcCode();
            }
        }

        public string Description
        {
            get
            {
                 CheckAttributes("Description");
                 return MyAttributes.Description;
            }
            set 
            {
                MyAttributes.Description = SetAttrribute<string>(ref MyAttributes.Description, value);
                RecalcCode();
            }
        }

        /// <summary>
        /// Po aplikování nové verze textu a popisu je nutno přegenerovat kód z důvodu unikátnosti záznamu
        /// </summary>
        private void RecalcCode()
        {
            // Keeps the stored Code column in step with the current text, so the saved row can be
            // found again by LoadByCode.
            _Attributes.Code = Code;
        }

        public DateTime CreatedOn
        {
            set
            {
                MyAttributes.CreatedOn = SetAttrribute<DateTime>(ref MyAttributes.CreatedOn, value);
            }
            get
            {
                CheckAttributes("CreatedOn");
                return MyAttributes.CreatedOn;

            }
        }

        /// <summary>
        /// Vratí jednoznačný kód textu souhlasu. Z důvodu unikátnosti nemůže být user generatedn
        /// </summary>
        public string Code
        {
            get
            {
                return getCode();
            }
        }

        /// <summary>
        /// Podle textu a popisu vygeneruje unikátní kód na úrovni zabezpečení proti kolizi textu souhlasu
        /// </summary>
        /// <returns></returns>
        string getCode()
        {
            //Ošetřit NULL
            string sDescription = this.Description;
            if (sDescription == null)
                sDescription = String.Empty;

            string sText = this.Text;

            //Omezit délku na 500 znaků
            if (sText.Length > 500)
                sText = sText.Substring(0, 500);

            // Hashes Text, a "||" separator and Description, with a null Description treated as
            // empty. Example: Text "Souhlas" with no description hashes the string "Souhlas||".
            // Any change to either part gives a different code.
            string s = StringUtils.getMD5Hash(this.Text + "||" + sDescription);
            //MD5 má délku 32 bytů
            return s;
        }

        private class UserConsentTextAttributes : BaseAttributes
        {
            public UserConsentTextAttributes()
            { }
            public override int GetPrimaryKey()
            {
                return IDConsentText;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDConsentText = Value;
            }
            /// <summary>
            /// Int32.MinValue marks a text that has not been saved yet. The string fields start
            /// empty rather than null.
            /// </summary>
            public int IDConsentText = Int32.MinValue;
            public String Text = String.Empty;
            public string Description = String.Empty;
            public string Code = String.Empty;
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        }
    }
}
