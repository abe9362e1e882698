/*
 * Models a subject that links to a firm and to contact, delivery and invoice addresses, plus a
 * lazily created collection of named optional fields. Each link is kept both as an integer ID in
 * _Attributes and as an object cached in a backing field. Getters resolve the object from its ID
 * through GetPropertyValue and cache it. Setters go through SetProperty so that the ID follows the
 * object. Saving writes the firm first, then the contact, delivery and invoice addresses; a new
 * address is collapsed onto an earlier instance with the same UniqueID, then the subject itself is
 * saved and finally its optional fields.
 */
using Quaretix.InShop.BusinessLayer.GDPR;
using System;
using System.Xml.Serialization;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Each linked object stays null in its backing field until it is first read or assigned, so
    /// code that checks the fields directly sees only objects that were actually touched.
    /// </summary>
    public class Subject : ISObjectBase
    {
        #region Attributes
        /// <summary>
        /// Holds the persisted IDs. CreateAttributes creates it only when it is still null, and the
        /// base reaches it through the Attributes override.
        /// </summary>
        private SubjectAttributes _Attributes;
        private Address _ContactAddress;
        private Address _DeliveryAddress;
        private Address _InvoiceAddress;
        private Firm _Firm;
        private AccountCollection _SubjectAccounts;
        private SubjectOptionalFieldCollection _SubjectOptionalFields;

        public int IDSubject
        {
            get
            {
                return _Attributes.IDSubject;
            }
        }

        /// <summary>
        /// Each ID getter calls CheckAttributes with its own property name before it returns the
        /// stored value.
        /// </summary>
        public int IDFirm
        {
            get
            {
                CheckAttributes("IDFirm");
                return _Attributes.IDFirm;
            }
        }

        public int IDContactAddress
        {
            get
            {
                CheckAttributes("IDContactAddress");
                return _Attributes.IDContactAddress;
            }
        }

        public int IDDeliveryAddress
        {
            get
            {
                CheckAttributes("IDDeliveryAddress");
                return _Attributes.IDDeliveryAddress;
            }
        }

        public int IDInvoiceAddress
        {
            get
            {
                CheckAttributes("IDInvoiceAddress");
                return _Attributes.IDInvoiceAddress;
            }
        }

        /// <summary>
        /// Reading returns the cached firm, or loads it by IDFirm and caches the result. Assigning
        /// stores the firm and writes its IDFirm into the attribute, or int.MinValue for null,
        /// which is the same sentinel SubjectOptionalFieldAttributes uses for unset IDs.
        /// </summary>
        [ExchangeAttrs(true)]
        public Firm Firm
        {
            get
            {
                return _Firm = (Firm)GetPropertyValue("Firm", _Firm, IDFirm);
            }
            set
            {
                _Firm = (Firm)SetProperty(_Firm, value, ref _Attributes.IDFirm, (value != null) ? value.IDFirm : (int.MinValue));
            }
        }

        /// <summary>
        /// Uses the same load-and-cache and ID-sync pattern as Firm, keyed on IDDeliveryAddress and
        /// the address's IDAddress.
        /// </summary>
        [ExchangeAttrs(true)]
        public Address DeliveryAddress
        {
            get
            {
                return _DeliveryAddress = (Address)GetPropertyValue("DeliveryAddress", _DeliveryAddress, IDDeliveryAddress);
            }
            set
            {
                _DeliveryAddress = (Address)SetProperty(_DeliveryAddress, value, ref _Attributes.IDDeliveryAddress,
                    (value != null) ? value.IDAddress : (int.MinValue));
            }
        }

        /// <summary>
        /// Never returns null. When no contact address is linked, it creates an empty Address and
        /// assigns it through the ContactAddress setter, so the ID attribute is updated too. A
        /// plain read can therefore load an address from its ID or add a new address that SaveAttrs
        /// writes later.
        /// </summary>
        public Address ContactAddressObject
        {
            get
            {
                if (ContactAddress == null)
                    ContactAddress = new Address(_BusinessCore);

                return ContactAddress;
            }
        }

        /// <summary>
        /// Works like ContactAddressObject, but for the delivery address.
        /// </summary>
        public Address DeliveryAddressObject
        {
            get
            {
                if (DeliveryAddress == null)
                    DeliveryAddress = new Address(_BusinessCore);

                return DeliveryAddress;
            }
        }

        /// <summary>
        /// Works like ContactAddressObject, but for the invoice address.
        /// </summary>
        public Address InvoiceAddressObject
        {
            get
            {
                if (InvoiceAddress == null)
                    InvoiceAddress = new Address(_BusinessCore);

                return InvoiceAddress;
            }
        }

        /// <summary>
        /// Works like ContactAddressObject, but creates an empty Firm through the Firm setter.
        /// </summary>
        public Firm FirmObject
        {
            get
            {
                if (Firm == null)
                    Firm = new Firm(_BusinessCore);

                return Firm;
            }
        }

        [ExchangeAttrs(true)]
        public Address ContactAddress
        {
            get
            {
                return _ContactAddress = (Address)GetPropertyValue("ContactAddress", _ContactAddress, IDContactAddress);
            }
            set
            {
                _ContactAddress = (Address)SetProperty(_ContactAddress, value, ref _Attributes.IDContactAddress,
                    (value != null) ? value.IDAddress : (int.MinValue));
            }
        }
        [ExchangeAttrs(true)]
        public Address InvoiceAddress
        {
            get
            {
                return _InvoiceAddress = (Address)GetPropertyValue("InvoiceAddress", _InvoiceAddress, IDInvoiceAddress);
            }
            set
            {
                _InvoiceAddress = (Address)SetProperty(_InvoiceAddress, value, ref _Attributes.IDInvoiceAddress,
                    (value != null) ? value.IDAddress : (int.MinValue));
            }
        }
        AccountCollection SubjectAccounts
        {
            get
            {
                return _SubjectAccounts;
            }
            set
            {
                _SubjectAccounts = value;
            }
        }
        /// <summary>
        /// Created on first access and owned by this subject under the name OptionalFields. Until
        /// then the field stays null, and SaveAttrs checks for that to skip saving the collection.
        /// </summary>
        [ExchangeAttrs(false, "Subject")]
        public SubjectOptionalFieldCollection SubjectOptionalFields
        {
            get
            {
                if (_SubjectOptionalFields == null)
                    _SubjectOptionalFields = new SubjectOptionalFieldCollection(_BusinessCore, "OptionalFields", this);

                return _SubjectOptionalFields;
            }
        }

        /// <summary>
        /// Inserts or updates. FindField matches the name case-insensitively, so adding "Color"
        /// when "color" exists overwrites that field's value and keeps its stored name. Otherwise a
        /// new field linked to this subject is appended. The field is returned in both cases.
        /// </summary>
        public SubjectOptionalField AddSubjectOptionalField(string name, string value)
        {
            var rv = SubjectOptionalFields.FindField(name);
            if (rv == null)
            {
                rv = new SubjectOptionalField(_BusinessCore);
                rv.Subject = this;
                rv.Name = name;
                rv.Value = value;
                SubjectOptionalFields.Add(rv);
            }
            else
            {
                rv.Value = value;
            }
            return rv;
        }

        #endregion

        public Subject(BusinessCore inBusinessCore, int PrimaryKey): base(inBusinessCore, PrimaryKey) { }
        public Subject(BusinessCore inBusinessCore): base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore) { }
        public Subject(BusinessCore inBusinessCore, ObjectData Data, string Property): base(inBusinessCore, Data, Property)
        { }
        public Subject(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing): base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        /// <summary>
        /// Returns true if any loaded firm or address reports a change or was never saved; in that
        /// case it also calls MarkAsSend on this subject. Each child's own call sits before the ||,
        /// so it always runs even when rv is already true. Links that were never read are skipped,
        /// because only the backing fields are checked.
        /// </summary>
        public override bool MarkAsChangedByDependantISObjectBases()
        {
            var rv = false;

            if (_Firm != null)
            {
                // rv is still false at this point, so plain assignment is enough for the first
                // child.
                rv = _Firm.MarkAsChangedByDependantISObjectBases();
                if (_Firm.ObjectNotSaved) rv = true;
            }

            if (_ContactAddress != null)
            {
                rv = _ContactAddress.MarkAsChangedByDependantISObjectBases() || rv;
                if (_ContactAddress.ObjectNotSaved) rv = true;
            }

            if (_DeliveryAddress != null)
            {
                rv = _DeliveryAddress.MarkAsChangedByDependantISObjectBases() || rv;
                if (_DeliveryAddress.ObjectNotSaved) rv = true;
            }

            if (_InvoiceAddress != null)
            {
                rv = _InvoiceAddress.MarkAsChangedByDependantISObjectBases() || rv;
                if (_InvoiceAddress.ObjectNotSaved) rv = true;
            }

            if (rv)
                MarkAsSend();

            return rv;
        }

        /// <summary>
        /// For a subject that is already saved, child changes are propagated first. The firm is
        /// saved before the addresses, and each address before the next, because a new address may
        /// be replaced by an earlier object and take over its IDAddress. The subject's own
        /// attributes are written next, and the optional field collection last, only if it was ever
        /// created.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (!ObjectNotSaved)
                MarkAsChangedByDependantISObjectBases();

            if (_Firm != null)
            {
                _Firm.Save(CheckVersion);
                _Attributes.IDFirm = SetAttrribute(ref _Attributes.IDFirm, Firm.IDFirm);
            }

            if (_ContactAddress != null)
            {
                // A new contact address whose UniqueID equals that of the firm's address is
                // swapped for the firm's instance, so both links point to one address object and
                // no second copy is saved.
                if (_ContactAddress.SaveState == EnumSaveState.INSERTED)
                {
                    if (_Firm != null && _Firm.FirmAddress != null && _Firm.FirmAddress.UniqueID == _ContactAddress.UniqueID)
                    {
                        _ContactAddress = _Firm.FirmAddress;
                        _Attributes.IDContactAddress = _Firm.FirmAddress.IDAddress;
                    }
                }

                // The ID is copied only after Save, so a freshly inserted address contributes the
                // IDAddress it received.
                _ContactAddress.Save(CheckVersion);
                _Attributes.IDContactAddress = SetAttrribute(ref _Attributes.IDContactAddress, _ContactAddress.IDAddress);
            }

            if (_DeliveryAddress != null)
            {
                // The delivery address is matched first against the contact address, then against
                // the firm address. The first match wins.
                if (_DeliveryAddress.SaveState == EnumSaveState.INSERTED)
                {
                    if (_ContactAddress != null && _DeliveryAddress.UniqueID == _ContactAddress.UniqueID)
                    {
                        _DeliveryAddress = _ContactAddress;
                        _Attributes.IDDeliveryAddress = _ContactAddress.IDAddress;
                    }
                    else if (_Firm != null && _Firm.FirmAddress != null && _Firm.FirmAddress.UniqueID == _DeliveryAddress.UniqueID)
                    {
                        _DeliveryAddress = _Firm.FirmAddress;
                        _Attributes.IDDeliveryAddress = _Firm.FirmAddress.IDAddress;
                    }
                }

                _DeliveryAddress.Save(CheckVersion);
                _Attributes.IDDeliveryAddress = SetAttrribute(ref _Attributes.IDDeliveryAddress, DeliveryAddress.IDAddress);
            }

            if (_InvoiceAddress != null)
            {
                // The invoice address tries the delivery, contact and firm address in that order.
                // These branches assign through the InvoiceAddress setter, which also runs
                // SetProperty, and then set the ID explicitly.
                if (_InvoiceAddress.SaveState == EnumSaveState.INSERTED)
                {
                    if (_DeliveryAddress != null && _DeliveryAddress.UniqueID == _InvoiceAddress.UniqueID)
                    {
                        InvoiceAddress = _DeliveryAddress;
                        _Attributes.IDInvoiceAddress = _DeliveryAddress.IDAddress;
                    }
                    else if (_ContactAddress != null && _ContactAddress.UniqueID == _InvoiceAddress.UniqueID)
                    {
                        InvoiceAddress = _ContactAddress;
                        _Attributes.IDInvoiceAddress = _ContactAddress.IDAddress;
                    }
                    else if (_Firm != null && _Firm.FirmAddress != null && _Firm.FirmAddress.UniqueID == _InvoiceAddress.UniqueID)
                    {
                        InvoiceAddress = _Firm.FirmAddress;
                        _Attributes.IDInvoiceAddress = _Firm.FirmAddress.IDAddress;
                    }

                }
                _InvoiceAddress.Save(CheckVersion);
                _Attributes.IDInvoiceAddress = SetAttrribute(ref _Attributes.IDInvoiceAddress, InvoiceAddress.IDAddress);
            }

            //ulozeni
            base.SaveAttrs(CheckVersion);
            //ulozeni dilcich kolekci
            if (_SubjectOptionalFields != null) SubjectOptionalFields.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Registers the four linked objects after the base's inner objects. The backing fields are
        /// passed as they are, so links that were never loaded are passed as null.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            RegisterInnerObject(_Firm);
            RegisterInnerObject(_ContactAddress);
            RegisterInnerObject(_DeliveryAddress);
            RegisterInnerObject(_InvoiceAddress);
        }

        /// <summary>
        /// The optional field collection can only raise the state. If base gives UNCHANGED and the
        /// collection write gives anything other than UNCHANGED, the result is INSERTED; if the
        /// collection write gives UNCHANGED, the base state is kept.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState rv = base.GetPropertiesState();

            rv = (WriteCollectionToSaveInfos(_SubjectOptionalFields, "SubjectOptionalFields") == EnumSaveState.UNCHANGED) ? rv : EnumSaveState.INSERTED;

            return rv;
        }

        /// <summary>
        /// When the parent during XML loading is an Account, the subject is not saved on its own.
        /// With any other parent, or none, it is.
        /// </summary>
        internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
        {
            if (parent != null && parent is Account)
                return false;

            return true;
        }

        /// <summary>
        /// Uses the properties rather than the fields, so a child that has an ID but is not loaded
        /// yet may be loaded here before PrepareForUpdate is called on it.
        /// </summary>
        public override void PrepareForUpdate()
        {
            base.PrepareForUpdate();

            if (Firm != null) Firm.PrepareForUpdate();
            if (DeliveryAddress != null) DeliveryAddress.PrepareForUpdate();
            if (ContactAddress != null) ContactAddress.PrepareForUpdate();
            if (InvoiceAddress != null) InvoiceAddress.PrepareForUpdate();

        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        /// <summary>
        /// Creates the attribute object only when it is missing, so repeated calls keep the IDs
        /// already held.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null)
                _Attributes = new SubjectAttributes();
        }
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Subjects.Subject;
        }
        /// <summary>
        /// Sets the field directly and bypasses SetProperty, so IDFirm keeps its old value until
        /// SaveAttrs copies the firm's IDFirm after saving it.
        /// </summary>
        public Firm CreateNewFirm()
        {
            _Firm = new Firm(_BusinessCore);
            return _Firm;
        }
        /// <summary>
        /// Replaces any previous contact address through the setter, then calls PrefillValues on
        /// the new one before returning it.
        /// </summary>
        public Address CreateNewContactAddress()
        {
            ContactAddress = new Address(_BusinessCore);
            ContactAddress.PrefillValues();
            return ContactAddress;
        }
        public Address CreateNewDeliveryAddress()
        {
            DeliveryAddress = new Address(_BusinessCore);
            DeliveryAddress.PrefillValues();
            return DeliveryAddress;
        }
        public Address CreateNewInvoiceAddress()
        {
            InvoiceAddress = new Address(_BusinessCore);
            InvoiceAddress.PrefillValues();
            return InvoiceAddress;
        }
        /// <summary>
        /// Returns the latest of the subject's own update time and those of its loaded firm and
        /// addresses. For example, own time T, contact T+5 min and invoice T−10 min give T+5 min.
        /// Children that were never loaded are ignored, because only the fields are read.
        /// </summary>
        internal override DateTime GetLastUpdateTime()
        {
            DateTime visible = base.GetLastUpdateTime();
            DateTime cur;
            if (_Firm != null)
            {
                cur = _Firm.GetLastUpdateTime();

                if (cur > visible)
                    visible = cur;
            }

            if (_ContactAddress != null)
            {
                cur = _ContactAddress.GetLastUpdateTime();

                if (cur > visible)
                    visible = cur;
            }

            if (_InvoiceAddress != null)
            {
                cur = _InvoiceAddress.GetLastUpdateTime();

                if (cur > visible)
                    visible = cur;
            }

            if (_DeliveryAddress != null)
            {
                cur = _DeliveryAddress.GetLastUpdateTime();

                if (cur > visible)
                    visible = cur;
            }

            return visible;
        }
    }

    /// <summary>
    /// A typed view over BasicCollection that uses the same module as Subject. The indexer casts
    /// the result of GetObject to Subject.
    /// </summary>
    public class SubjectCollection : BasicCollection
    {
        public SubjectCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Subjects.Subject;
        }
        public Subject this[int index]
        {
            get
            {
                return (Subject)GetObject(index);
            }
        }

    }

}
