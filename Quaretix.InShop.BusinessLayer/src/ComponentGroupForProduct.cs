/*
 * Models one component group attached to an assembly product, together with the products linked
 * into that group as its components. Scalar settings live in a ComponentGroupForProductAttributes
 * record: getters read it after CheckAttributes, and setters write it through SetAttrribute. The
 * assembly and group objects are resolved lazily from their stored IDs. Membership is kept in the
 * lazily created ComponentForProductCompGroups collection. UIDComponentList and
 * UIDDefaultComponent let callers edit that membership and the default choice by product unique
 * ID; both go through AddNewComponent and cache their views until a setter drops the cache. Saving
 * writes the attributes first and then the membership collection, if it was created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {


    public class ComponentGroupForProduct : BaseBusinessObject
    {
        /// <summary>
        /// Backing record for every scalar setting here; the assembly and group IDs hold
        /// int.MinValue when the related object is set to null, and the constructor treats
        /// int.MinValue as "not saved yet".
        /// </summary>
        private Quaretix.InShop.MicroCore.Catalogue.Products.Components.ComponentGroupForProductAttributes _Attributes = new ComponentGroupForProductAttributes();

        /// <summary>
        /// Each member has an explicit number, so the numbers stay the same if members are
        /// reordered; ChoosingMethod itself is stored as a short, not as this enum.
        /// </summary>
        public enum EnumChoosingMethod
        {
            COMBOBOX = 0,
            HORIZONTALLIST = 1,
            VERTICALBOX = 2
        };

        /// <summary>
        /// Cached assembly product, set by CreateNew or filled by the ProductAssembly getter from
        /// the parent collection's owner or from IDProductAssembly.
        /// </summary>
        private Product _ProductAssembly;

        private ComponentGroup _ComponentGroup;

        /// <summary>
        /// Null until DefaultComponents is first read.
        /// </summary>
        private DefaultComponentForCompGroupCollection _DefaultComponents = null;

        /// <summary>
        /// Null until Components is first read.
        /// </summary>
        private ComponentOfProductCollection _Components = null;

        public int IDComponentGroupForProduct
        {
            // Unlike the other getters, this one reads the key without calling CheckAttributes.
            get { return _Attributes.IDComponentGroupForProduct; }
        }

        [ExchangeAttrs(true)]
        public int GroupOrdering
        {
            // Pattern shared by the settings: the getter calls CheckAttributes with the property
            // name before reading the field, and the setter passes the field by ref to
            // SetAttrribute and stores its return value back into the same field.
            get { CheckAttributes("GroupOrdering"); return _Attributes.GroupOrdering; }
            set { _Attributes.GroupOrdering = SetAttrribute(ref _Attributes.GroupOrdering, value); }
        }

        [ExchangeAttrs(true)]
        public short ChoosingMethod
        {
            get { CheckAttributes("ChoosingMethod"); return _Attributes.ChoosingMethod; }
            set { _Attributes.ChoosingMethod = SetAttrribute(ref _Attributes.ChoosingMethod, value); }
        }

        public bool Required
        {
            get { CheckAttributes("Required"); return _Attributes.Required; }
            set { _Attributes.Required = SetAttrribute(ref _Attributes.Required, value); }
        }

        [ExchangeAttrs(true)]
        public double DefaultAmount
        {
            get { CheckAttributes("DefaultAmount"); return _Attributes.DefaultAmount; }
            set { _Attributes.DefaultAmount = SetAttrribute(ref _Attributes.DefaultAmount, value); }
        }

        [ExchangeAttrs(true)]
        public bool CanChooseDifferentAmountThanDefault
        {
            get { CheckAttributes("CanChooseDifferentAmountThanDefault"); return _Attributes.CanChooseDifferentAmountThanDefault; }
            set { _Attributes.CanChooseDifferentAmountThanDefault = SetAttrribute(ref _Attributes.CanChooseDifferentAmountThanDefault, value); }
        }

        [ExchangeAttrs(true)]
        public bool CanChooseMoreParts
        {
            get { CheckAttributes("CanChooseMoreParts"); return _Attributes.CanChooseMoreParts; }
            set { _Attributes.CanChooseMoreParts = SetAttrribute(ref _Attributes.CanChooseMoreParts, value); }
        }
        /// <summary>
        /// Read-only here; the value changes through the ComponentGroup setter or CreateNew.
        /// </summary>
        public int IDComponentGroup
        {
            get 
            {
                CheckAttributes("IDComponentGroup"); 
                return _Attributes.IDComponentGroup; 
            }
        }

        /// <summary>
        /// Read-only here; the value changes through the ProductAssembly setter or CreateNew.
        /// </summary>
        public int IDProductAssembly
        {
            get 
            {
                CheckAttributes("IDProductAssembly"); 
                return _Attributes.IDProductAssembly; 
            }
        }

        #region ComponentGroup
        /// <summary>
        /// Returns the IDProduct of each linked component in collection order, or an empty list
        /// when the group has no links.
        /// </summary>
        public List<int> GetComponentIDs()
        {
            List<int> ret = new List<int>();

            for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
            {
                ret.Add(ComponentForProductCompGroups[i].Product.IDProduct);
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Static, so one cached label serves every instance of this class; it is filled by
        /// GetPrimaryKeyLabelLower.
        /// </summary>
        private static string _primaryKeyLabelLower;

        public string UIDComponentList
        {
            get
            {
                // The cached list is rebuilt only when it is null; both UID setters reset it to
                // null.
                if (_uIDComponentList == null) SetUIDComponentList();
                return StaticFunctions.StringListToCommaString(_uIDComponentList);
            }
            set
            {
                // A null or empty value unlinks every component; removing from the last index down
                // keeps the lower indexes valid while the collection shrinks.
                if (string.IsNullOrEmpty(value))
                {
                    //remove ALL
                    int count = ComponentForProductCompGroups.Count;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        ComponentForProductCompGroups.Remove(i);
                    }
                }
                else
                {
                    if (_uIDComponentList == null) SetUIDComponentList();
                    // Splits on ";" and drops empty entries, so "A;;B;" yields A and B.
                    string[] splitted = value.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    List<string> newList = new List<string>(splitted.Length);
                    List<string> orgList = new List<string>(UIDComponentList.Length);
                    // orgList is a working copy. Entries matched by the new list are struck off
                    // it, so what remains afterwards are the components to unlink.
                    orgList.AddRange(_uIDComponentList);
                    newList.AddRange(splitted);
                    int index = 0;
                    // Example: with current components A, B and C and the value "B;D", B is struck
                    // from orgList, leaving A and C. D is added through AddNewComponent. A and C
                    // are then removed below, leaving B and D.
                    for (int i = 0; i < newList.Count; i++)
                    {
                        CompareUIDComponentsInner(orgList, newList[i]);
                    }
                    if (orgList.Count > 0)
                    {
                        for (int i = 0; i < orgList.Count; i++)
                        {
                            // FindByProductUID gives -1 when the product is not linked, and then
                            // nothing is removed.
                            index = ComponentForProductCompGroups.FindByProductUID(orgList[i]);
                            if (index > -1)
                                ComponentForProductCompGroups.Remove(index); //those, than are in orglist and not in the newList will be removed
                        }
                    }
                }
                // Dropped so that the next read rebuilds the list from the changed collection.
                _uIDComponentList = null;
            }
        }

        /// <summary>
        /// Builds the list of unique IDs of the currently assigned components
        /// </summary>
        private void SetUIDComponentList()
        {
            // Reads Product.UniqueID of each link in collection order.
            _uIDComponentList = new List<string>();
            for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
            {
                _uIDComponentList.Add(ComponentForProductCompGroups[i].Product.UniqueID);
            }
        }

        /// <summary>
        /// compare passed uniqueID with currently assigned list.
        /// When the uniqueID is found in orgList, it is removed from orgList,
        /// otherwise the product with this uniqueID is added as a new component via AddNewComponent.
        /// </summary>
        /// <param name="orgList"></param>
        /// <param name="uniqueID"></param>
        private void CompareUIDComponentsInner(List<string> orgList, string uniqueID)
        {
            // With an empty orgList, every incoming UID counts as new; otherwise the first
            // case-insensitive match is struck off. A UID listed twice finds no match on its
            // second pass and goes to AddNewComponent. That method returns the existing link,
            // because it matches by IDProduct, so no duplicate is added.
            if (orgList.Count > 0)
            {
                int index = -1;
                for (int i = 0; i < orgList.Count; i++)
                {
                    if (string.Compare(uniqueID, orgList[i], true) == 0)
                    {
                        index = i;
                        break;
                    }
                }
                if (index > -1)
                    orgList.RemoveAt(index);
                else
                {
                    // The business core resolves the product by unique ID, and AddNewComponent
                    // links it to this group.
                    AddNewComponent(_BusinessCore.GetProductByUID(uniqueID));
                }
            }
            else
            {
                AddNewComponent(_BusinessCore.GetProductByUID(uniqueID));
            }
        }

        /// <summary>
        /// Cache behind UIDDefaultComponent: null means not computed yet, and an empty string means
        /// no component is flagged default.
        /// </summary>
        private string _uIDDefaultComponent;
        public string UIDDefaultComponent
        {
            get
            {
                if (_uIDDefaultComponent == null)
                {
                    
                    // The first component flagged IsDefault wins; any later flagged ones are not
                    // reported.
                    for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
                    {
                        if (ComponentForProductCompGroups[i].IsDefault)
                        {
                            _uIDDefaultComponent = ComponentForProductCompGroups[i].Product.UniqueID;
                            break;
                        }
                    }
                    if (_uIDDefaultComponent == null) _uIDDefaultComponent = string.Empty;
                }
                return _uIDDefaultComponent;
            }
            set
            {
                // A case-insensitive match with the current default skips all work, including the
                // cache reset below.
                if (string.Compare(UIDDefaultComponent, value, true) == 0) return;
                bool found = false;
                // A single pass sets IsDefault on the first case-insensitive UID match and clears
                // it on every other link, so at most one link stays default; an empty value clears
                // them all.
                for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
                {
                    if (value != string.Empty && !found && string.Compare(ComponentForProductCompGroups[i].Product.UniqueID, value, true) == 0)
                    {
                        ComponentForProductCompGroups[i].IsDefault = true;
                        found = true;
                    }
                    else
                    {
                        if (ComponentForProductCompGroups[i].IsDefault)
                            ComponentForProductCompGroups[i].IsDefault = false;
                    }
                }
                // When no assigned component matched, AddNewComponent adds the product and it is
                // made default; the component list cache is dropped in case the collection changed.
                if (!found && value != string.Empty)
                {
                    ComponentForProductCompGroup cig = AddNewComponent(_BusinessCore.GetProductByUID(value));
                    cig.IsDefault = true;
                    _uIDComponentList = null; // after setting default, current list MIGHT be changed
                }
                // Cleared so that the getter scans the IsDefault flags again on its next read.
                _uIDDefaultComponent = null;
            }
        }

        public Product ProductAssembly
        {
            get 
            {
                // With nothing cached, and this object held in a collection owned by a Product,
                // that owner is taken as the assembly. GetPropertyValue then receives the cached
                // object and IDProductAssembly, and its return value replaces the cache.
                if (_ProductAssembly == null) 
                    if (ParentCollection != null && ParentCollection.ParentObject != null && ParentCollection.ParentObject is Product ) 
                    _ProductAssembly = (Product)ParentCollection.ParentObject;
                _ProductAssembly = (Product)GetPropertyValue("ProductAssembly", _ProductAssembly, IDProductAssembly); 
                return _ProductAssembly;
            }

            internal set 
            { 
                // SetProperty also writes the new ID into _Attributes.IDProductAssembly by ref;
                // assigning null stores int.MinValue.
                _ProductAssembly = (Product)SetProperty(_ProductAssembly, value, ref _Attributes.IDProductAssembly, value!= null? value.IDProduct: int.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public ComponentGroup ComponentGroup
        {
            // Resolved like ProductAssembly, but only from IDComponentGroup.
            get { _ComponentGroup = (ComponentGroup)GetPropertyValue("ComponentGroup", _ComponentGroup, IDComponentGroup); return _ComponentGroup; }
            internal set 
            { 
                _ComponentGroup = (ComponentGroup)SetProperty(_ComponentGroup, value, ref _Attributes.IDComponentGroup, value != null ? value.IDComponentGroup : int.MinValue);
            }
        }

        /// <summary>
        /// Cache behind UIDComponentList: null until SetUIDComponentList runs, and reset to null by
        /// both UID setters.
        /// </summary>
        List<string> _uIDComponentList = null;

        public DefaultComponentForCompGroupCollection DefaultComponents
        {
            get 
            {
                // Created on first access, with this object as owner.
                if (_DefaultComponents == null) _DefaultComponents = new DefaultComponentForCompGroupCollection(_BusinessCore, "DefaultComponents", this);
                return _DefaultComponents; 
            }
        }


        /// <summary>
        /// The public constructors hand their arguments unchanged to BaseBusinessObject, which does
        /// the loading.
        /// </summary>
        public ComponentGroupForProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects) { }

        internal ComponentGroupForProduct(BusinessCore inBusinessCore, Product inProduct, ComponentGroup inComponentGroup, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // A null product or group throws ENullObject. If either ID is int.MinValue, no lookup
            // is tried: a new object is prepared when CreateNewIfNotExists is set, and
            // EObjectNotInserted is thrown otherwise. When the row is missing and the flag is
            // false, the exception is swallowed and the object stays as the base constructor left
            // it.
            if (inProduct == null || inComponentGroup == null) throw new ENullObject();
            if (inProduct.IDProduct != int.MinValue && inComponentGroup.IDComponentGroup != int.MinValue)
            {
                // The column names pair by position with fieldValues below, so both arrays must
                // keep the same order.
                string[] fieldNames = new string[] { "intIDComponentGroup", "intIDProductAssembly" };
                object[] fieldValues = new object[] { inComponentGroup.IDComponentGroup, inProduct.IDProduct };
                try
                {
                    LoadByForeignKeys(fieldNames, fieldValues);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists) CreateNew(inProduct, inComponentGroup);
                }
            }
            else
            if (CreateNewIfNotExists)
                CreateNew(inProduct, inComponentGroup);
            else throw new EObjectNotInserted();
        }

        //Jen pri vytvoreni noveho ComponentGroupInProductu, pokud s IDProduct a IDComponentGroupInProduct nebyl nalezen zaznam v db
        private void CreateNew(Product inProduct, ComponentGroup inComponentGroup)
        {
            // Sets both cached references and their IDs directly, without SetProperty, and marks
            // the object INSERTED so that the next save inserts it.
            _ComponentGroup = inComponentGroup;
            _ProductAssembly = inProduct;
            _Attributes.IDComponentGroup = inComponentGroup.IDComponentGroup;
            _Attributes.IDProductAssembly = _ProductAssembly.IDProduct;
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Link to ObjectAttributes
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The attributes are saved first, then the membership links. The collection is saved
            // only if it already exists, so saving never creates it.
            base.SaveAttrs(CheckVersion);
            if (_ComponentForProductCompGroups != null) _ComponentForProductCompGroups.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            // If WriteCollectionToSaveInfos reports any change in the membership collection, the
            // result becomes CHANGED; otherwise the base state stands.
            EnumSaveState rtnState = base.GetPropertiesState();

            rtnState = WriteCollectionToSaveInfos(_ComponentForProductCompGroups, "ComponentForProductCompGroups") == EnumSaveState.UNCHANGED ? rtnState : EnumSaveState.CHANGED;
            
            return rtnState;
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cache is computed again on each call; once a non-empty label is
            // stored, every instance reuses it.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Matches products by IDProduct in three steps. A link already in this group is returned
        /// as is. A product already among the assembly's ComponentOfProducts is linked without
        /// creating a new ComponentOfProduct. Otherwise a new ComponentOfProduct is added to the
        /// assembly and then linked. Calling it twice with the same product adds only one link.
        /// </summary>
        public ComponentForProductCompGroup AddNewComponent(Product Product)
        {
            ComponentForProductCompGroup cfpcg;

            for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
            {
                if (ComponentForProductCompGroups[i].Product.IDProduct == Product.IDProduct)
                    return ComponentForProductCompGroups[i];
            }

            for (int i = 0; i < ProductAssembly.ComponentOfProducts.Count; i++)
            {
                if (ProductAssembly.ComponentOfProducts[i].Product.IDProduct == Product.IDProduct)
                {
                    cfpcg = new ComponentForProductCompGroup(_BusinessCore, ProductAssembly.ComponentOfProducts[i], this, true);
                    ComponentForProductCompGroups.Add(cfpcg);
                    return cfpcg;
                }
            }

            // The assembly-level component record is created and added first, because the link
            // constructor below takes it.
            ComponentOfProduct cop = new ComponentOfProduct(_BusinessCore, Product, ProductAssembly, true);
            ProductAssembly.ComponentOfProducts.Add(cop);

            cfpcg = new ComponentForProductCompGroup(_BusinessCore, cop, this, true);
            ComponentForProductCompGroups.Add(cfpcg);

            return cfpcg;
        }

        /// <summary>
        /// Lazy and null until first access, which is why SaveAttrs and GetPropertiesState read the
        /// field instead of the property.
        /// </summary>
        private ComponentForProductCompGroupCollection _ComponentForProductCompGroups;

        /// <summary>
        /// Kolekce vazebni tbaulky ComponentForProdukt
        /// </summary>
        [ExchangeAttrs(true, "ComponentGroupForProduct")]
        public ComponentForProductCompGroupCollection ComponentForProductCompGroups
        {
            get
            {
                if (_ComponentForProductCompGroups == null)
                {
                    // Named "ComponentForProductCompGroups", the same name GetPropertiesState
                    // passes when writing save infos.
                    _ComponentForProductCompGroups = new ComponentForProductCompGroupCollection(_BusinessCore, "ComponentForProductCompGroups", this);
                }
                return _ComponentForProductCompGroups;
            }
        }

        public ComponentOfProductCollection Components
        {
            get
            {
                // The object created is a ComponentInProductGroup, held through the
                // ComponentOfProductCollection field.
                if (_Components == null) _Components = new ComponentInProductGroup(_BusinessCore, "Components", this);
                return _Components;
            }
        }
    }
}
