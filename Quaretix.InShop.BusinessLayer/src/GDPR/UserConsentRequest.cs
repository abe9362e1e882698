/*
 * Business object for one consent request row. It links a user consent and a consent text by their
 * IDs and carries a code and a creation time. The related UserConsent and UserConsentText objects
 * are fetched from the stored IDs on first access, and assigning one also rewrites the matching
 * ID. On save the related objects are saved first and their IDs copied in, and only then are the
 * request's own attributes written.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class UserConsentRequest : BaseBusinessObject
    {
        private UserConsentRequestAttributes _Attributes;
        private UserConsent _UserConsent = null;
        private UserConsentText _ConsentText = null;

        protected override void CreateAttributes()
        {
            _Attributes = new UserConsentRequestAttributes();
        }

        private UserConsentRequestAttributes MyAttributes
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
        /// Setting UserConsent and ConsentText through their properties fills IDUserConsent and
        /// IDConsentText from the given objects, or with Int32.MinValue when one of them is null.
        /// </summary>
        public UserConsentRequest(BusinessCore core, UserConsent userConsent, string code, UserConsentText consentText)
            : base(core)
        {
            this.UserConsent = userConsent;
            ConsentText = consentText;
            Code = code;
        }

        public UserConsentRequest(BusinessCore core, int PrimaryKey)
          : base(core, PrimaryKey)
        {
        }

        public UserConsentRequest(BusinessCore core, ObjectData Data, string PropertyName)
          : base(core, Data, PropertyName)
        {
        }

        //Custom přistupová metoda pro získání klíče
        public int IDUserConsentRequest
        {
            get { return _Attributes.GetPrimaryKey(); }
        }

        public int IDConsentText
        {
            get
            {
                 CheckAttributes("IDConsentText");
                 return MyAttributes.IDConsentText;

            }
            set
            {
                MyAttributes.IDConsentText = SetAttrribute<int>(ref MyAttributes.IDConsentText, value);
            }
        }

        public int IDUserConsent
        {
            get
            {
                 CheckAttributes("IDUserConsent");
                 return MyAttributes.IDUserConsent;

            }
            set
            {
                MyAttributes.IDUserConsent = SetAttrribute<int>(ref MyAttributes.IDUserConsent, value);
            }
        }

        public string Code
        {
            get
            {
                CheckAttributes("Code");
                return MyAttributes.Code;

            }
            set
            {
                MyAttributes.Code = SetAttrribute<string>(ref MyAttributes.Code, value);
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return MyAttributes.CreatedOn;

            }
        }


        public UserConsent UserConsent
        {
            get
            {
                // The result is stored back into _UserConsent, so later reads pass the held object
                // to GetPropertyValue along with the current IDUserConsent.
                return _UserConsent = (UserConsent)GetPropertyValue("UserConsent", _UserConsent, IDUserConsent);
            }

            set
            {
                // A null value clears the link by writing Int32.MinValue, the same value the
                // attributes use for an unset ID.
                _UserConsent = (UserConsent)SetProperty(_UserConsent, value, ref _Attributes.IDUserConsent, ((value != null) ? value.IDUserConsent : Int32.MinValue));
            }
        }
        public UserConsentText ConsentText
        {
            get
            {
                return _ConsentText = (UserConsentText)GetPropertyValue("ConsentText", _ConsentText, IDConsentText);
            }

            set
            {
                _ConsentText = (UserConsentText)SetProperty(_ConsentText, value, ref _Attributes.IDConsentText, ((value != null) ? value.IDConsentText : Int32.MinValue));
            }
        }

        /// <summary>
        /// The order matters. Each related object is saved before its key is copied, so the IDs
        /// written by base.SaveAttrs are the ones those objects hold after their own save. Related
        /// objects that were never loaded or assigned are left alone, and the stored IDs are kept.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_ConsentText != null)
            {
                _ConsentText.Save(CheckVersion);
                IDConsentText = _ConsentText.IDConsentText;
            }
            if (_UserConsent != null)
            {
                _UserConsent.Save(CheckVersion);
                IDUserConsent = _UserConsent.IDUserConsent;
            }

            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// This field is static, so the label is computed once for the whole class and shared by
        /// every instance. An empty result is not kept and is fetched again on the next call.
        /// </summary>
        private static string _primaryKeyLabelLower = null;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (! String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        private class UserConsentRequestAttributes : BaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return IDUserConsentRequest;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDUserConsentRequest = Value;
            }
            /// <summary>
            /// Int32.MinValue marks a key or reference that is not set yet.
            /// </summary>
            public int IDUserConsentRequest = Int32.MinValue;
            public int IDUserConsent = Int32.MinValue;
            public int IDConsentText = Int32.MinValue;
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
            public String Code = String.Empty;
        }
    }
}
