/*
 * Business object for one row linking a FilterForRightsHolder to a Level, stored as the two IDs
 * plus a long row key. The main constructor either loads the existing row by both foreign keys or
 * prepares a new row marked as inserted. The Level and Filter properties resolve the linked
 * objects lazily from the stored IDs and cache them in private fields.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelInFilterForRightsHolder : BaseBusinessObject
    {
        #region Attributes

        private LevelInFilterForRightsHolderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new LevelInFilterForRightsHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }


        #endregion

        #region Private members

        /// <summary>
        /// Cached linked objects. Their IDs live in _Attributes, and the internal setters keep the
        /// two in step.
        /// </summary>
        private FilterForRightsHolder _Filter;
        private Level _Level;

        #endregion

        #region Constructors
        private LevelInFilterForRightsHolder(BusinessCore core)
            : base(core)
        { }

        public LevelInFilterForRightsHolder(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        public LevelInFilterForRightsHolder(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName)
        {
        }

        public LevelInFilterForRightsHolder(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public LevelInFilterForRightsHolder(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public LevelInFilterForRightsHolder(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public LevelInFilterForRightsHolder(BusinessCore inBusinessCore, FilterForRightsHolder inFilter, Level inLevel, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both objects are required; a null throws ENullObject before any lookup.
            if (inFilter == null || inLevel == null)
                throw new ENullObject();

            // int.MinValue marks an unassigned ID, so the existing row can be looked up only when
            // both linked objects already have IDs.
            if (inFilter.IDFilter != int.MinValue && inLevel.IDLevel != int.MinValue)
            {
                string[] Columns = new string[] { "intIDFilter", "intIDLevel" };
                object[] Values = new object[] { inFilter.IDFilter, inLevel.IDLevel };

                try
                {
                    LoadByForeignKeys(Columns, Values);
                }
                catch (InShop.Misc.Exceptions.EdbItmNotExists err)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inFilter, inLevel);
                    else
                        throw err;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inFilter, inLevel);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Stores the references and copies the current IDs, then marks the row as inserted. The
        /// copied IDs are still int.MinValue for an unsaved filter or level.
        /// </summary>
        private void CreateNew(FilterForRightsHolder inFilter, Level inLevel)
        {
            _Filter = inFilter;
            _Level = inLevel;
            _Attributes.IDFilter = inFilter.IDFilter;
            _Attributes.IDLevel = inLevel.IDLevel;

            _SaveState = EnumSaveState.INSERTED;
        }

        #endregion

        #region Public properties
        public long IDRow { get { return _Attributes.IDRow; } }
        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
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
        public Level Level
        {
            get
            {
                if (_Level != null)
                    return _Level;
                else
                {
                    // In server mode, unless the core is running an exchange that is not an XML
                    // feed, the level is first fetched from the business core. GetPropertyValue
                    // then receives it as the current value, and the result is cached in _Level.
                    if (_BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                    {
                        // jsme na serveru a jde objekt
                        _Level = _BusinessCore.GetLevel(IDLevel, true);
                    }
                    return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
                }
            }
            internal set
            {
                // SetProperty keeps _Attributes.IDLevel in step with the object; a null level
                // stores int.MinValue as the ID.
                _Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue);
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
