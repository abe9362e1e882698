/*
 * Business object for one row linking a FilterForRightsHolder to a Manufacturer, stored as the two
 * IDs plus a long row key. The main constructor either loads the existing row by both foreign keys
 * or prepares a new row marked as inserted. The Manufacturer and Filter properties resolve the
 * linked objects lazily from the stored IDs and cache them in private fields.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class ManufacturerInFilterForRightsHolder : BaseBusinessObject
    {
        #region Attributes

        private ManufacturerInFilterForRightsHolderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new ManufacturerInFilterForRightsHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        #endregion
        #region Private members

        /// <summary>
        /// Cached linked objects. Their IDs live in _Attributes, and the internal setters keep the
        /// two in step.
        /// </summary>
        private FilterForRightsHolder _Filter;
        private Manufacturer _Manufacturer;

        #endregion

        #region Constructors
        private ManufacturerInFilterForRightsHolder(BusinessCore core)
            : base(core)
        { }

        public ManufacturerInFilterForRightsHolder(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        public ManufacturerInFilterForRightsHolder(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName)
        {
        }

        public ManufacturerInFilterForRightsHolder(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public ManufacturerInFilterForRightsHolder(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public ManufacturerInFilterForRightsHolder(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public ManufacturerInFilterForRightsHolder(BusinessCore inBusinessCore, FilterForRightsHolder inFilter, Manufacturer inManufacturer, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both objects are required; a null throws ENullObject before any lookup.
            if (inFilter == null || inManufacturer == null)
                throw new ENullObject();

            // int.MinValue marks an unassigned ID, so the stored row can be searched for only when
            // both the filter and the manufacturer already have IDs.
            if (inFilter.IDFilter != int.MinValue && inManufacturer.IDManufacturer != int.MinValue)
            {
                string[] Columns = new string[] { "intIDFilter", "intIDManufacturer" };
                object[] Values = new object[] { inFilter.IDFilter, inManufacturer.IDManufacturer };

                try
                {
                    LoadByForeignKeys(Columns, Values);
                }
                catch (InShop.Misc.Exceptions.EdbItmNotExists err)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inFilter, inManufacturer);
                    else
                        throw err;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inFilter, inManufacturer);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Stores the references and copies the current IDs, then marks the row as inserted. The
        /// copied IDs are still int.MinValue for an unsaved filter or manufacturer.
        /// </summary>
        private void CreateNew(FilterForRightsHolder inFilter, Manufacturer inManufacturer)
        {
            _Filter = inFilter;
            _Manufacturer = inManufacturer;
            _Attributes.IDFilter = inFilter.IDFilter;
            _Attributes.IDManufacturer = inManufacturer.IDManufacturer;

            _SaveState = EnumSaveState.INSERTED;
        }

        #endregion

        #region Public properties
        public long IDRow { get { return _Attributes.IDRow; } }
        public int IDManufacturer
        {
            get
            {
                CheckAttributes("IDManufacturer");
                return _Attributes.IDManufacturer;
            }
        }
        public int IDFilter
        {
            get
            {
                CheckAttributes("IDFilter");
                return _Attributes.IDFilter;
            }
        }
        public Manufacturer Manufacturer
        {
            get
            {
                if (_Manufacturer != null)
                    return _Manufacturer;
                else
                {
                    // In server mode, unless the core is running an exchange that is not an XML
                    // feed, the manufacturer is first fetched from the business core.
                    // GetPropertyValue then receives it as the current value, and the result is
                    // cached in _Manufacturer.
                    if (_BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                    {
                        // jsme na serveru a jde objekt
                        _Manufacturer = _BusinessCore.GetManufacturer(IDManufacturer);
                    }
                    return _Manufacturer = (Manufacturer)GetPropertyValue("Manufacturer", _Manufacturer, IDManufacturer);
                }
            }
            internal set
            {
                // SetProperty keeps _Attributes.IDManufacturer in step with the object; a null
                // manufacturer stores int.MinValue as the ID.
                _Manufacturer = (Manufacturer)SetProperty(_Manufacturer, value, ref _Attributes.IDManufacturer, value != null ? value.IDManufacturer : int.MinValue);
            }
        }
        public BusinessLayer.FilterForRightsHolder Filter
        {
            get
            {
                if (_Filter != null)
                    return _Filter;
                else
                    return _Filter = (BusinessLayer.FilterForRightsHolder)GetPropertyValue("Filter", _Filter, IDFilter);
            }
            internal set
            {
                _Filter = (BusinessLayer.FilterForRightsHolder)SetProperty(_Filter, value, ref _Attributes.IDFilter, value != null ? value.IDFilter : int.MinValue);
            }
        }

        #endregion
    }
}
