/*
 * Models the transport options chosen for a parcel service as business objects.
 * ParcelServiceCarrierCollection, DeliveringParcelSetCollection and
 * DeliveringParcelSetCollectionForService wrap BasicCollection, cast what GetObject returns to
 * their item type, and search their items one by one. ParcelServiceCarrier keeps its fields in a
 * ParcelServiceCarrierAttributes instance, and that instance's IDCarrier is the primary key. The
 * constructor that takes a service and a code loads the row by the pair of service ID and code.
 * When no row exists and creation is allowed, it fills a new object and marks it INSERTED.
 * Supported optional parameters are read from an attribute array and matched without regard to
 * case.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Reflection;

    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.MicroCore;

    namespace ParcelServices
    {
        /// <summary>
        /// Kolekce zvolenych zpusobu dopravy.
        /// </summary>
        public class ParcelServiceCarrierCollection : BasicCollection
        {
            protected ParcelServiceCarrierCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName)
            {
            }

            internal ParcelServiceCarrierCollection(BusinessCore inpBusinessCore, String inpName, ParcelService owner)
                : base(inpBusinessCore, inpName, owner)
            {
            }

            internal ParcelServiceCarrierCollection(BasicCollection inParentCollection)
                : base(inParentCollection)
            {
            }

            internal override BaseModule Get_Module()
            {
                return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
            }

            /// <summary>
            /// Hides the base indexer so callers get a typed carrier. The cast assumes every object
            /// the collection holds is a ParcelServiceCarrier.
            /// </summary>
            new public ParcelServiceCarrier this[int index]
            {
                get
                {
                    return (ParcelServiceCarrier)this.GetObject(index);
                }
            }

            /// <summary>
            /// Scans from index 0 and returns the first item whose Code equals carrierCode,
            /// ignoring case, so "abc" finds an item stored as "ABC". Returns null when nothing
            /// matches, including on an empty collection.
            /// </summary>
            public ParcelServiceCarrier FindByCode(String carrierCode)
            {
                for (int i = 0; i < Count; i++)
                {
                    ParcelServiceCarrier itm = this[i];
                    if (String.Compare(itm.Code, carrierCode, true) == 0)
                        return itm;
                }

                return null;
            }

            /// <summary>
            /// Works like FindByCode but compares Name, ignoring case. It returns the first match
            /// in index order, so if two carriers share a name, the one at the lower index wins.
            /// </summary>
            public ParcelServiceCarrier FindByName(String aName)
            {
                for (int i = 0; i < Count; i++)
                {
                    ParcelServiceCarrier itm = this[i];
                    if (String.Compare(itm.Name, aName, true) == 0)
                        return itm;
                }

                return null;
            }
        }

        /// <summary>
        /// Atributy zpusobu dopravy
        /// </summary>
        internal class ParcelServiceCarrierAttributes : BusinessObjectWithSettingAttributes
        {
            /// <summary>
            /// The primary key of a carrier is its IDCarrier field, so the base class reads and
            /// writes the key through this pair of overrides.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDCarrier;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDCarrier = Value;
            }

            /// <summary>
            /// Int32.MinValue marks an ID that has not been assigned yet. The service-and-code
            /// constructor compares the service's ID against it to tell a stored service from one
            /// that was never saved.
            /// </summary>
            public Int32 IDCarrier = Int32.MinValue;
            public Int32 IDParcelService = Int32.MinValue;
            
            public String Code = String.Empty;
            public String Name = String.Empty;
            
            public ParcelServiceCarrierAttributes() : base()
            {
            }
        }

        /// <summary>
        /// Predstavuje jeden zvoleny zpusob dopravy/preravy zasilky v ramci sluzeb.
        /// </summary>
        public class ParcelServiceCarrier : BusinessObjectWithSetting
        {
            private ParcelService _ParcelService = null;

            public ParcelServiceCarrier(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
            {
            }

            public ParcelServiceCarrier(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
            {
            }

            internal ParcelServiceCarrier(BusinessCore inBusinessCore)
            : base(inBusinessCore)
            {
            }

            public ParcelServiceCarrier(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
            {
            }

            public ParcelServiceCarrier(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
            {
            }

            /// <summary>
            /// A null service or an empty code throws ENullObject before anything is loaded. If the
            /// service has an ID, the carrier is looked up by service ID and code. If the service
            /// has no ID, it cannot own stored carriers, so the lookup is skipped and the carrier
            /// is either prepared as new or EObjectNotInserted is thrown.
            /// </summary>
            public ParcelServiceCarrier(BusinessCore inBusinessCore, ParcelService inService, String code, Boolean CreateNewIfNotExists)
            : base(inBusinessCore)
            {
                if (inService == null || string.IsNullOrEmpty(code))
                    throw new Quaretix.InShop.Misc.Exceptions.ENullObject();

                if (inService.IDParcelService != Int32.MinValue)
                {
                    // Property names and values are paired by position: the service ID goes with
                    // intIDParcelService and the code goes with strCode. Both arrays must keep the
                    // same order.
                    String[] strProperties = new String[] { "intIDParcelService", "strCode" };
                    Object[] arrValues = new Object[] { inService.IDParcelService, code };
                    try
                    {
                        LoadByForeignKeys(strProperties, arrValues);
                    }
                    catch (EdbItmNotExists)
                    {
                        // When the record is missing and CreateNewIfNotExists is false, the
                        // exception is passed on to the caller.
                        if (CreateNewIfNotExists)
                            CreateNew(inService, code);
                        else
                            throw;
                    }
                }
                else
                    if (CreateNewIfNotExists)
                        CreateNew(inService, code);
                    else
                        throw new EObjectNotInserted();
            }

            /// <summary>
            /// Fills only the in-memory attributes and the cached service, then sets the save state
            /// to INSERTED so that a later save writes a new row. If the service itself has no ID,
            /// Int32.MinValue is copied as the foreign key.
            /// </summary>
            private void CreateNew(ParcelService inService, string code)
            {
                _ParcelService = inService;
                MyAttributes.Code = code;
                MyAttributes.IDParcelService = inService.IDParcelService;

                _SaveState = EnumSaveState.INSERTED;
            }

            public Int32 IDCarrier
            {
                get { return MyAttributes.IDCarrier; }
            }

            /// <summary>
            /// Reads go through CheckAttributes with the property name first. Writes pass through
            /// SetAttrribute, and its return value is what gets stored in the attribute field.
            /// </summary>
            public String Name
            {
                get
                {
                    CheckAttributes("Name");
                    return MyAttributes.Name;
                }

                set
                {
                    MyAttributes.Name = SetAttrribute(ref MyAttributes.Name, value);
                }
            }

            public String Code
            {
                get
                {
                    CheckAttributes("Code");
                    return MyAttributes.Code;
                }

                set
                {
                    MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value);
                }
            }

            /// <summary>
            /// Identifikace spolecnosti, ktere patri tento zpusob dopravy data
            /// </summary>
            public Int32 IDParcelService
            {
                get
                {
                    CheckAttributes("IDEETProvider");
                    return MyAttributes.IDParcelService;
                }
            }

            protected override BaseAttributes Attributes => _Attributes;

            /// <summary>
            /// Typed view of _Attributes. The cast holds because CreateAttributes stores only a
            /// ParcelServiceCarrierAttributes instance here.
            /// </summary>
            internal ParcelServiceCarrierAttributes MyAttributes
            {
                get { return (ParcelServiceCarrierAttributes)_Attributes; }
            }

            /// <summary>
            /// Creates the attribute holder only when none exists yet, so values already loaded
            /// into it are kept.
            /// </summary>
            protected override void CreateAttributes()
            {
                if (_Attributes == null)
                    _Attributes = new ParcelServiceCarrierAttributes();
            }

            protected override void SaveAttrs(Boolean CheckVersion)
            {
                base.SaveAttrs(CheckVersion);
            }

            protected override EnumSaveState GetPropertiesState()
            {
                return base.GetPropertiesState();
            }

            /// <summary>
            /// The getter resolves the owning service through GetPropertyValue from the cached
            /// instance and IDParcelService, and caches the result. The setter keeps
            /// IDParcelService in step with the assigned object and writes Int32.MinValue when the
            /// value is null.
            /// </summary>
            public ParcelService ParcelService
            {
                get { return _ParcelService = (ParcelService)GetPropertyValue("ParcelService", _ParcelService, IDParcelService); }
                set { _ParcelService = (ParcelService)SetProperty(_ParcelService, value, ref MyAttributes.IDParcelService, value != null ? value.IDParcelService : Int32.MinValue); }
            }

            /// <summary>
            /// Insurance support is not a separate flag. It is true only when "del_insurance"
            /// appears among the supported parameters.
            /// </summary>
            public Boolean IsInsuranceSupported()
            {
                return this.IsParameterSupported("del_insurance");
            }

            /// <summary>
            /// Test pokud metoda preravy  podporuje parametr
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public Boolean IsParameterSupported(string name)
            {
                // Reads the SupportedParameters attribute as a string array. The result is true
                // when any entry equals name, ignoring case, so "DEL_INSURANCE" also matches
                // "del_insurance".
                String[] aParameters = GetAttrArray("SupportedParameters");
                Int32 idx = Array.FindIndex<string>(aParameters, (item) => String.Compare(item, name, true) == 0);
                return idx != -1;
            }
        }

        /// <summary>
        /// Kolekce informaci, jak se posilaji balicky.
        /// </summary>
        public class DeliveringParcelSetCollection : BasicCollection
        {
            public DeliveringParcelSetCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore,inpName)
            {
            }

            public DeliveringParcelSetCollection(BasicCollection inParentCollection)
                : base(inParentCollection)
            {
            }

            protected DeliveringParcelSetCollection(BusinessCore inBusinessCore, string inpName, BaseBusinessObject Owner)
                : base(inBusinessCore, inpName, Owner)
            {
            }

            protected override void AddBasicConditions()
            {
                base.AddBasicConditions();
            }

            /// <summary>
            /// Typed indexer that hides the base one. Every stored object is cast to
            /// DeliveringParcelSet.
            /// </summary>
            new public DeliveringParcelSet this[int index]
            {
                get
                {
                    return (DeliveringParcelSet)this.GetObject(index);
                }
            }
        }

        /// <summary>
        /// Kolekce sestav pro jednotlive zpusoby dopravy
        /// </summary>
        public class DeliveringParcelSetCollectionForService : DeliveringParcelSetCollection
        {
            protected DeliveringParcelSetCollectionForService(BusinessCore inpBussinessCore, String inpName)
                : base(inpBussinessCore, inpName)
            {
            }

            public DeliveringParcelSetCollectionForService(BasicCollection inParentCollection)
                : base(inParentCollection)
            {
            }

            public DeliveringParcelSetCollectionForService(BusinessCore inBusinessCore, string inpName, ParcelService Owner)
                : base(inBusinessCore, inpName, Owner)
            {
            }

            /// <summary>
            /// Returns the first set whose IDCarrier equals the carrier's IDCarrier, or null if
            /// none does. The carrier argument must not be null, because its ID is read on every
            /// pass.
            /// </summary>
            internal DeliveringParcelSet FindByCarrier(ParcelServiceCarrier carrier)
            {
                for (int i = 0; i < Count; i++)
                {
                    DeliveringParcelSet itm = this[i];
                    if (itm.IDCarrier == carrier.IDCarrier)
                        return itm;
                }

                return null;
            }
        }
    }
}
