/*
 * Represents one rights holder, meaning the owner of an access-control list. It also manages the
 * per-function rights, discounts and product filters attached to that holder. The attribute row
 * moves to and from the micro core through the two Assign methods. The rights, discount and filter
 * collections are created lazily on first access. SaveAttrs writes the base attributes first and
 * then saves only the collections that have been touched. GetPropertiesState reports CHANGED when
 * any of those collections reports a change.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using CMD = Quaretix.InShop.MicroCore;  //Precompiled

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Inshop objekt RightsHolder, resp. ACL
    /// </summary>
    public class RightsHolder : BaseBusinessObject
    { //(tabulka RightsHolder)
        /// <summary>
        /// Sent to the micro core as IsChangeObject by AssignRightsHolderDataToMicroCore, and reset
        /// to false whenever fresh data is assigned from the micro core.
        /// </summary>
        private bool _AttributesChanged = false;

        public int IDRightsHolder
        {
            get { return _Attributes.IDRightsHolder; }
        }

        public int HolderType
        {

            // The int is cast straight to EnumRightHolderType without a range check, so any int is
            // stored as given.
            set { _Attributes.HolderType = (CMD.EnumRightHolderType)value; }
            get { return (int)_Attributes.HolderType; }
        }


        /// <summary>
        /// Stays null until the DiscountsForRightHolder getter first runs; while null, SaveAttrs
        /// and GetPropertiesState have no loaded discounts to handle.
        /// </summary>
        private DiscountForRightsHolderCollection _DiscountsForRightHolder = null;
        /// <summary>
        /// Built separately from the general discount collection and tagged SPECIAL when it is
        /// first created; while null it is skipped on save.
        /// </summary>
        private DiscountForRightsHolderCollection _SpDiscountsForRightHolder = null;
        /// <summary>
        /// Created on the first read of ProductFilters; SaveAttrs saves it only once it exists.
        /// </summary>
        private FilterForRightsHolderCollection _FiltersForRightsHolder = null;

        private RightsCollection _Rights = null;
        private RightsCollection Rights
        {
            get
            {
                // On first access the rights count is read from the micro core, so a failing
                // result throws before the collection is created.
                if (_Rights == null)
                {
                    int CountOfRights = ReadRightsCount();

                    _Rights = new RightsCollectionForRightsHolder(_BusinessCore, "RightHolderRights", this);
                }
                return _Rights;
            }
        }

        /// <summary>
        /// Holds the database row for this holder; AssignRightsHolderDataFromMicroCore replaces the
        /// whole instance rather than copying its fields.
        /// </summary>
        private CMD.Users.Rights.RightsHolderAttributes _Attributes = new CMD.Users.Rights.RightsHolderAttributes();

        /// <summary>
        /// Creates a holder that has not been stored yet; the INSERTED state makes the next save
        /// insert a new row of the given holder type.
        /// </summary>
        public RightsHolder(BusinessCore inBusinessCore, CMD.EnumRightHolderType inHolderType)
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new CMD.Users.Rights.RightsHolderAttributes();

            _Attributes.HolderType = inHolderType;
            // INSERTED here, UNREAD in the id constructor and UNCHANGED after assignment from the
            // micro core are the three starting states this class sets.
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override CMD.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public RightsHolder(BusinessCore inBusinessCore, CMD.ObjectData Data, String Property) :
            base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Only the id is known; the UNREAD state marks the remaining attributes as not yet loaded.
        /// </summary>
        public RightsHolder(BusinessCore inBusinessCore, int inIDRightsHolder)
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new CMD.Users.Rights.RightsHolderAttributes();

            _Attributes.IDRightsHolder = inIDRightsHolder;
            _SaveState = EnumSaveState.UNREAD;
        }

        internal void AssignRightsHolderDataFromMicroCore(CMD.Users.Rights.RightsHolderData inRightsHolderData)
        {
            // The incoming attributes object becomes this holder's state, and the object is then
            // treated as freshly read and unchanged.
            _Attributes = inRightsHolderData.RightsHolder;
            _AttributesChanged = false;
            _SaveState = EnumSaveState.UNCHANGED;
        }

        internal CMD.Users.Rights.RightsHolderData AssignRightsHolderDataToMicroCore()
        {
            // Wraps the current attributes together with the change flag so the micro core can
            // decide whether this holder needs writing.
            CMD.Users.Rights.RightsHolderData Data = new CMD.Users.Rights.RightsHolderData();
            Data.RightsHolder = _Attributes;
            Data.IsChangeObject = _AttributesChanged;

            return Data;
        }

        private int ReadRightsCount()
        {
            int CountOfRights = -1;

            // The count is asked for on behalf of the session's account; CountOfRights stays -1
            // unless the call fills it in.
            CMD.RESULT_STATE Res = _BusinessCore.MicroCore.Users.Rights.RightsHolder.ReadRightHolderCountRights(_BusinessCore.UserSession.IDAccount, _Attributes.IDRightsHolder, out CountOfRights);

            // Any result other than RES_RIGHTS is turned into an exception by the business core
            // and thrown.
            if (Res != CMD.RESULT_STATE.RES_RIGHTS)
                throw (_BusinessCore.GetExceptionByResult(Res));

            return CountOfRights;
        }

        /// <summary>
        /// Vyhledá roli pro pøíslušnou funkèní tøídu a vrací informaci o tom, zda je zakázaná, povolená nebo se dìdí
        /// </summary>
        /// <param name="Function">Instance funkèní tøídy pro kterou chceme informaci o právu</param>
        public EnumRight GetRightToFunctionClass(FunctionClass Function)
        {

            try
            {


                // The Rights constructor without a flag looks up the existing definition for this
                // holder and function; if no row exists it throws EdbItmNotExists.
                Rights Right = new Rights(_BusinessCore, this, Function);

                if (Right != null && Right.Right)
                {
                    return EnumRight.FUNCTIONENABLED;
                }
                else if(Right != null)
                {
                    return EnumRight.FUNCTIONDISABLED;
                }
                else
                {
                    return EnumRight.FUNCTIONINHERITED;
                }

            }
            catch (EdbItmNotExists)
            {

                // A missing rights row means this holder defines nothing for the function, so the
                // right is reported as inherited.
                return EnumRight.FUNCTIONINHERITED;
            }


        }

        private RightsCollection _RightsOnFunctions = null;

        public RightsCollection RightsOnFunctions
        {
            get
            {

                // Created once and cached, so later calls and SaveAttrs work on the same instance.
                if (_RightsOnFunctions == null)
                    _RightsOnFunctions = new RightsCollectionForRightsHolder(_BusinessCore, "RightsOnFunctions", this);
                return _RightsOnFunctions;
            }
        }

        /// <summary>
        /// Pro danou funkèní tøídu vytvoøí novou definici práv
        /// </summary>
        /// <param name="Function">Funkèní tøída pro kterou se definuje právo</param>
        /// <param name="Right">Pokud true... povolit, false... zakázat pøístup k funkèní tøídì</param>
        /// <returns>Objekt</returns>
        public Rights AssignNewRightToFunctionClass(FunctionClass Function, bool Right)
        {

            Rights _TmpRight = new Rights(_BusinessCore, this, Function, Right);

            return _TmpRight;
        }
    


        /// <summary>
        /// Sets, clears or removes this holder's right to a function class and saves the change at
        /// once. Enabled and disabled each create a Rights object with the matching flag, while
        /// inherited deletes any existing definition.
        /// </summary>
        public void ChangeRightToFunctionClass(FunctionClass Function, EnumRight rightValue)
        {
            Rights _TmpRight = null;
            
            // A holder without a positive id has no stored row to attach rights to, so the call
            // does nothing in that case.
            if (_Attributes.IDRightsHolder > 0)
            {
                switch (rightValue)
                {
                    case EnumRight.FUNCTIONDISABLED:
                        _TmpRight = new Rights(_BusinessCore, this, Function, false);
                        _TmpRight.Save();
                        break;

                    case EnumRight.FUNCTIONENABLED:
                        _TmpRight = new Rights(_BusinessCore, this, Function, true);
                        _TmpRight.Save();
                        break;

                    case EnumRight.FUNCTIONINHERITED:
                        try
                        {
                            // Inherited means having no explicit row, so the existing row is
                            // loaded, marked deleted and saved.
                            _TmpRight = new Rights(_BusinessCore, this, Function);
                            _TmpRight.SignedAsDeleted(true);
                            _TmpRight.Save();
                        }
                        catch (EdbItmNotExists)
                        {
                            //je to OK
                            return;
                        }
                        break;

                    default:
                        return;
                }
            }
            
        }

        /// <summary>
        /// Works the same way as ChangeRightToFunctionClass, but the right is scoped to the given
        /// object as well as the function class.
        /// </summary>
        public void ChangeRightToISObject(FunctionClass Function, EnumRight rightValue, ISObjectBase isObjectBase)
        {
            Rights _TmpRight = null;

            if (_Attributes.IDRightsHolder > 0)
            {
                switch (rightValue)
                {
                    case EnumRight.FUNCTIONDISABLED:
                        _TmpRight = new Rights(_BusinessCore, this, Function, false, isObjectBase);
                        _TmpRight.Save();
                        break;

                    case EnumRight.FUNCTIONENABLED:
                        _TmpRight = new Rights(_BusinessCore, this, Function, true, isObjectBase);
                        _TmpRight.Save();
                        break;

                    case EnumRight.FUNCTIONINHERITED:
                        try
                        {
                            _TmpRight = new Rights(_BusinessCore, this, Function, isObjectBase);
                            _TmpRight.SignedAsDeleted(true);
                            _TmpRight.Save();
                        }
                        catch (EdbItmNotExists)
                        {
                            //je to OK
                            return;
                        }
                        break;

                    default:
                        return;
                }
            }

        }

        public DiscountForRightsHolderCollection DiscountsForRightHolder
        {
            get
            {
                if (this._DiscountsForRightHolder == null)
                    this._DiscountsForRightHolder = new DiscountForRightsHolderCollection(this._BusinessCore, "DiscountsForRightHolder", this);
                return _DiscountsForRightHolder;
            }
        }

        public DiscountForRightsHolderCollection SpecialDiscountsForRightHolder
        {
            get
            {
                if (this._SpDiscountsForRightHolder == null)
                {
                    this._SpDiscountsForRightHolder = new DiscountForRightsHolderCollection(this._BusinessCore, "SpecialDiscountsForRightHolder", this);
                    // The SPECIAL type is set only here, when the collection is first built;
                    // SaveChangedDiscounts later forces each changed member to the same type.
                    this._SpDiscountsForRightHolder.DiscountType = (short)EnumDiscountType.SPECIAL;
                }
                return _SpDiscountsForRightHolder;
            }
        }

        public DiscountForRightsHolder AddDiscount(Discount inDiscount)
        {
            // A discount that is already linked returns its existing link, so adding the same
            // discount twice never creates a second entry.
            DiscountForRightsHolder discountForRightHolder = this.DiscountsForRightHolder.FindByDiscount(inDiscount);
            if ( discountForRightHolder != null )
                return discountForRightHolder;
            // The new link is only added to the in-memory collection; it is written when this
            // holder's SaveAttrs runs.
            discountForRightHolder = new DiscountForRightsHolder(this._BusinessCore, this, inDiscount, true);
            this.DiscountsForRightHolder.Add(discountForRightHolder);
            return discountForRightHolder;
        }

        /// <summary>
        /// Pokud je definována osobální sleva, je vracena. Pokud ne, je NULL.
        /// </summary>
        public Discount PersonalDiscount
        {
            get
            {
                return this.DiscountsForRightHolder.FindPersonalDiscount();
            }
        }

        /// <summary>
        /// Pokud je definována osobní sleva, je vrácena. Pokud neexistuje, je vytvoøena.
        /// </summary>
        public Discount AddPersonalDiscount()
        {
            // Only one personal discount is kept: an existing one is returned, and otherwise a new
            // one is created at the root level and linked.
            Discount discount = this.DiscountsForRightHolder.FindPersonalDiscount();
            if ( discount == null )
            {
                discount = new Discount(this._BusinessCore);
                // PrepareForUpdate runs before the type and level are set on the new discount.
                discount.PrepareForUpdate();
                discount.DiscountType = (short)EnumDiscountType.PERSONAL;
                discount.Level = _BusinessCore.GetLevelRoot();
                this.AddDiscount(discount);
            }
            return discount;
        }

        public void RemovePersonalDiscount()
        {
            // Nothing happens when no personal discount is linked.
            DiscountForRightsHolder discountForRightHolder = this.DiscountsForRightHolder.FindPersonalDiscountForRightsHolder();
            if ( discountForRightHolder != null )
            {
                this.DiscountsForRightHolder.Remove(discountForRightHolder.CollectionIndex);
                // Besides unlinking the discount from the collection, the Discount object itself
                // is marked deleted.
                discountForRightHolder.Discount.SignedAsDeleted(false);
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The holder's own attributes are saved before any of its collections.
            base.SaveAttrs(CheckVersion); //uložení atributù
            //ulozeni slev
            if ( this._DiscountsForRightHolder != null )
            {
                // Changed Discount objects are saved individually before the collection itself
                // saves its links.
                this.SaveChangedDiscounts(CheckVersion);
                this._DiscountsForRightHolder.SaveCollection(CheckVersion);
            }
            if ( this._SpDiscountsForRightHolder != null )
            {
                // Passing SPECIAL makes every changed discount in this collection carry the
                // special type before it is saved.
                this.SaveChangedDiscounts(this._SpDiscountsForRightHolder, CheckVersion, EnumDiscountType.SPECIAL);
                this._SpDiscountsForRightHolder.SaveCollection(CheckVersion);
            }

            if (this._RightsOnFunctions != null)
            {
                // Rights are saved only when RightsOnFunctions has been accessed; the rights
                // changed through ChangeRightTo methods are saved immediately instead.
                this._RightsOnFunctions.SaveCollection(CheckVersion);
            }

            if (_FiltersForRightsHolder != null) this._FiltersForRightsHolder.SaveCollection(CheckVersion);

        }


        public void RefreshRights()
        {

            // Reading the property creates the collection if it does not exist yet, so Refresh
            // always has a collection to act on.
            this.RightsOnFunctions.Refresh();
            
        }

        private void SaveChangedDiscounts(bool CheckVersion)
        {
            this.SaveChangedDiscounts(this._DiscountsForRightHolder, CheckVersion, null);
        }

        private void SaveChangedDiscounts(DiscountForRightsHolderCollection discountsForRightHolder, bool CheckVersion, EnumDiscountType? discountType)
        {
            // Pending deletions are written first, then each changed discount is saved. Unchanged
            // entries are skipped.
            discountsForRightHolder.SaveDeleted();
            for ( int i = 0; i < discountsForRightHolder.Count; i++ )
            {
                if ( discountsForRightHolder[ i ].IsChangedDiscount() )
                {
                    // A null discountType leaves each type as it is. For example, a PERSONAL
                    // discount placed in the special collection is changed to SPECIAL before it is
                    // saved.
                    if ( discountType != null && discountsForRightHolder[ i ].Discount.DiscountType != (short)discountType.Value )
                        discountsForRightHolder[ i ].Discount.DiscountType = (short)discountType.Value;
                    // The flag is set on every changed discount before its Save call.
                    discountsForRightHolder[ i ].Discount.SaveOnlyDiscount = true;
                    discountsForRightHolder[ i ].Discount.Save(CheckVersion);
                }
            }
        }

        /// <summary>
        /// Removes the first new entry whose discount compares equal to the given one. Entries that
        /// are already saved are never removed, and a collection that was never loaded is left
        /// alone.
        /// </summary>
        public void RemoveNonSavedDiscount(Discount discount)
        {
            if ( this._DiscountsForRightHolder != null )
            {
                for ( int i = 0; i < this._DiscountsForRightHolder.Count; i++ )
                {
                    if ( this._DiscountsForRightHolder[ i ].IsNewDiscount() )
                    {
                        if ( this._DiscountsForRightHolder[ i ].Discount.Compare(discount) )
                        {
                            this._DiscountsForRightHolder.Remove(i);
                            // The loop stops after the first match, so a second matching new entry
                            // remains.
                            break;
                        }
                    }
                }
            }
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            // Each collection can only raise the result to CHANGED, never lower it. For example,
            // base UNCHANGED combined with a changed filter collection gives CHANGED.
            result = WriteCollectionToSaveInfos(this._DiscountsForRightHolder, "DiscountsForRightHolder") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
            result = WriteCollectionToSaveInfos(this._SpDiscountsForRightHolder, "SpecialDiscountsForRightHolder") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
            result = WriteCollectionToSaveInfos(this._RightsOnFunctions, "RightsOnFunctions") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
            result = WriteCollectionToSaveInfos(this._FiltersForRightsHolder, "ProductFilters") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
            return result;
        }

        public Discount GetSpecialDiscountForLevel(Level level)
        {
            // Looks in the general discount collection, not in SpecialDiscountsForRightHolder.
            return this.DiscountsForRightHolder.FindSpecialDiscountForLevel(level);
        }

        public Discount GetDiscountForLevel(Level level, EnumDiscountType DiscType)
        {
            return this.DiscountsForRightHolder.FindDiscountForLevel(level, DiscType);
        }


        public Discount AddDiscountForLevel(Level level, EnumDiscountType DiscType)
        {
            // Finds an existing discount of this type and level before creating one, so there is
            // at most one per level and type.
            Discount discount = this.DiscountsForRightHolder.FindDiscountForLevel(level, DiscType);
            if ( discount == null )
            {
                discount = new Discount(_BusinessCore);
                discount.DiscountType = (short)DiscType;
                discount.Level = level;
                this.AddDiscount(discount);
            }
            return discount;
        }

        public void RemoveDiscountForLevel(Level level, EnumDiscountType discountType)
        {
            // Only the link is removed from the collection; the Discount object is not marked
            // deleted.
            DiscountForRightsHolder discountForRightHolder = this.DiscountsForRightHolder.FindDiscountForRHForLevel(level, discountType);
            if ( discountForRightHolder != null )
            {
                this.DiscountsForRightHolder.Remove(discountForRightHolder.CollectionIndex);
            }
        }

        public Discount AddSpecialDiscountForLevel(Level level)
        {
            Discount discount = this.DiscountsForRightHolder.FindSpecialDiscountForLevel(level);
            if ( discount == null )
            {
                discount = new Discount(_BusinessCore);
                discount.DiscountType = (short)EnumDiscountType.SPECIAL;
                discount.Level = level;
                this.AddDiscount(discount);
            }
            return discount;
        }

        public void RemoveSpecialDiscountForLevel(Level level)
        {
            // Removes only the link for this level's special discount, and only when one exists.
            DiscountForRightsHolder discountForRightHolder = this.DiscountsForRightHolder.FindSpecialRHDiscountForLevel(level);
            if ( discountForRightHolder != null )
            {
                this.DiscountsForRightHolder.Remove(discountForRightHolder.CollectionIndex);
            }
        }

        public FilterForRightsHolderCollection ProductFilters
        {
            get
            {
                // Created lazily with this holder as owner; SaveAttrs saves it only after this
                // getter has run.
                if (_FiltersForRightsHolder == null) _FiltersForRightsHolder = new FilterForRightsHolderCollectionForHolder(_BusinessCore, "FiltersForRightsHolder", this);
                return _FiltersForRightsHolder;
            }
        }

        public FilterForRightsHolder AddFilter()
        {
            // Each filter gets a new Guid, so every call adds a new filter to ProductFilters.
            FilterForRightsHolder f = new FilterForRightsHolder(_BusinessCore, this, Guid.NewGuid(), true);
            ProductFilters.Add(f);
            return f;
        }
    }


    /// <summary>
    /// Kolekce skupin práv
    /// </summary>
    public class RightsHolderCollection : BasicCollection
    {//(tabulka RightsHolder

        public RightsHolderCollection():base()
        {

        }
    }
}
