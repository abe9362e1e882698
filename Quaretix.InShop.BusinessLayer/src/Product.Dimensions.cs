/*
 * Extends the product with external service categories, VAT and sale attributes, level-link
 * helpers, draft cloning, and dimension and content-amount handling. Each external-category
 * property reads or edits one entry of the external-category collection, keyed by service. The
 * dimension getters fall back to delivery-setting defaults when a stored value is negative. The
 * size and packing-size methods build on those fallbacks, and packing dimensions are raised to at
 * least the product dimensions. Dimension strings are split on x, X or × (or commas), and the
 * validators convert each part, with an optional unit suffix, into centimetres or millimetres
 * through the unit-converter coefficients. Content values live in merchant attributes, and two
 * nested accessors give indexed access to storeroom amounts and named parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BusinessLayer = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using System.Linq;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        #region Public variables

        /// <summary>
        /// External category for service Heureka SK.
        /// </summary>
        public string ExternalCategoryForHeurekaSK
        {
            // Looks up the collection entry for this service and returns its category text, or
            // null when the collection holds no entry for the service.
            get
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.HeurekaSK);

                if (item != null)
                    return item.ExternalCategory;
                else
                    return null;
            }
            // A null or empty value deletes an existing entry instead of storing an empty
            // category. A non-empty value updates the existing entry, or creates and adds one when
            // none exists. Clearing a service that has no entry does nothing.
            set
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.HeurekaSK);

                if (item != null)
                {
                    if (string.IsNullOrEmpty(value))
                        ExternalCategories.Remove(item);
                    else
                        item.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only reached with a non-empty value, so this setter never adds an entry
                        // whose category is empty. The service value is cast to short for the
                        // constructor.
                        item = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.HeurekaSK, true);
                        ExternalCategories.Add(item);
                        item.ExternalCategory = value;
                    }
                }
            }
        }

        /// <summary>
        /// External category for service Google CZ.
        /// </summary>
        public string ExternalCategoryForGoogleCZ
        {
            // Same lookup as the other service properties, keyed on this service; null means the
            // product has no category for it.
            get
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.GoogleCZ);

                if (item != null)
                    return item.ExternalCategory;
                else
                    return null;
            }
            // Empty input removes the entry; otherwise the entry is updated or created. Here the
            // category is assigned before the new entry joins the collection.
            set
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.GoogleCZ);

                if (item != null)
                {
                    if (string.IsNullOrEmpty(value))
                        ExternalCategories.Remove(item);
                    else
                        item.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        item = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.GoogleCZ, true);
                        item.ExternalCategory = value;

                        ExternalCategories.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// External category for service Google SK.
        /// </summary>
        public string ExternalCategoryForGoogleSK
        {
            // Returns the category stored for this service, or null when no entry exists.
            get
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.GoogleSK);

                if (item != null)
                    return item.ExternalCategory;
                else
                    return null;
            }
            // Follows the same remove, update or create rule as the other service setters, keyed
            // on this service.
            set
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.GoogleSK);

                if (item != null)
                {
                    if (string.IsNullOrEmpty(value))
                        ExternalCategories.Remove(item);
                    else
                        item.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        item = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.GoogleSK, true);
                        item.ExternalCategory = value;

                        ExternalCategories.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// External category for service Zbozi CZ.
        /// </summary>
        public string ExternalCategoryForZboziCZ
        {
            // Returns this service's category from the shared external-category collection, or
            // null when it has none.
            get
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.ZboziCZ);

                if (item != null)
                    return item.ExternalCategory;
                else
                    return null;
            }
            // An empty value drops the entry; a non-empty value edits it or adds a fresh entry for
            // this product.
            set
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.ZboziCZ);

                if (item != null)
                {
                    if (string.IsNullOrEmpty(value))
                        ExternalCategories.Remove(item);
                    else
                        item.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        item = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.ZboziCZ, true);
                        item.ExternalCategory = value;

                        ExternalCategories.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// External category for service SizeID.
        /// </summary>
        public string ExternalSizeID
        {
            // The size identifier is kept in the external-category collection under its own
            // service key, so it is read the same way as the categories.
            get
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.SizeID);

                if (item != null)
                    return item.ExternalCategory;
                else
                    return null;
            }
            // Stored through the same entry mechanism as the categories: clearing removes the
            // entry, and a new value creates it on first use.
            set
            {
                ExternalCategoryForProduct item = ExternalCategories.FindService(EnumExternalService.SizeID);

                if (item != null)
                {
                    if (string.IsNullOrEmpty(value))
                        ExternalCategories.Remove(item);
                    else
                        item.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        item = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.SizeID, true);
                        item.ExternalCategory = value;

                        ExternalCategories.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Product VAT Mode
        /// </summary>
        public short VATChargeMode
        {
            get
            {
                // CheckAttributes is called with the property name before the attribute block is
                // read.
                CheckAttributes("VATChargeMode");
                return _Attributes.VATChargeMode;
            }
            set
            {
                // SetAttrribute receives the field by ref, and its return value is written back
                // into the same field.
                _Attributes.VATChargeMode = SetAttrribute(ref _Attributes.VATChargeMode, value);
            }
        }

        /// <summary>
        /// Product international sale kind
        /// </summary>
        public short InternationalSale
        {
            get
            {
                // The attribute block is checked for this property name before the value is
                // returned.
                CheckAttributes("InternationalSale");
                return _Attributes.InternationalSale;
            }
            set
            {
                // Same write-back pattern as VATChargeMode: the helper's result is assigned to the
                // field it was given by ref.
                _Attributes.InternationalSale = SetAttrribute(ref _Attributes.InternationalSale, value);
            }
        }

        /// <summary>
        /// A null filter matches every product. Otherwise the product's kind must be a defined enum
        /// value and appear in the array; an empty array matches nothing. Example: kinds holding
        /// two values, with Kind equal to the second, gives index 1 and returns true.
        /// </summary>
        public bool IsKindOf(EnumProductKind[] kinds)
        {
            if (kinds == null)
                return true;

            // An undefined numeric kind returns false even when a filter is given, so it can never
            // match any entry.
            if (Enum.IsDefined(typeof(EnumProductKind), (int)Kind))
            {
                EnumProductKind prodKind = (EnumProductKind)Convert.ToInt32(Kind);
                int index = Array.IndexOf(kinds, prodKind);

                return index != -1;
            }

            return false;
        }

        /// <summary>
        /// Checks if the specified thumbnail name is used by any other product or
        /// any level tree node (autothumbnail).
        /// </summary>
        /// <param name="thumbnail">The name of thumbnail which should be checked.</param>
        /// <returns>True if the thumbnail is used by any product or level tree node otherwise, false.</returns>
        public bool IsAmbiguousThumbnail(string thumbnail)
        {
            // Null or empty names are never reported as ambiguous, and no lookup is made for them.
            if (string.IsNullOrEmpty(thumbnail))
                return false;

            // The product picture check receives this product's ID together with the thumbnail
            // picture kind.
            if (_BusinessCore.IsAmbiguousProductPicture(thumbnail, IDProduct, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.THUMBNAIL))
                return true;

            // Level-tree auto-thumbnails are checked only in server mode. Outside it, only product
            // pictures are considered, with 0 passed as the level argument.
            if (_BusinessCore.ServerMode)
            {
                if (_BusinessCore.IsAmbiguousLevelPicture(thumbnail, 0, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.AUTOTHUMBNAIL))
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Checks if the specified file name is used by any other product or any level tree node (autopicture).
        /// </summary>
        /// <param name="picture">The picture name which should be checked.</param>
        /// <returns>True if the picture is used by any product or level tree node otherwise, false.</returns>
        public bool IsAmbiguousPicture(string picture)
        {
            // Null or empty names return false without any lookup.
            if (string.IsNullOrEmpty(picture))
                return false;

            // The first check covers product pictures, with this product's ID and the picture
            // kind.
            if (_BusinessCore.IsAmbiguousProductPicture(picture, IDProduct, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.PICTURE))
                return true;

            // Auto-pictures on level-tree nodes are consulted only when the core runs in server
            // mode.
            if (_BusinessCore.ServerMode)
            {
                if (_BusinessCore.IsAmbiguousLevelPicture(picture, 0, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.AUTOPICTURE))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the specified filename is used by any other product.
        /// </summary>
        /// <param name="idPicture">The picture not decorated name which should be checked.</param>
        /// <returns>True if the picture not decorated name is used by any product otherwise, false.</returns>
        public bool IsAmbiguousPictureID(string idPicture)
        {
            // Unlike the picture check, this one never consults the level tree, only product
            // pictures of the picture-ID kind.
            if (string.IsNullOrEmpty(idPicture))
                return false;

            if (_BusinessCore.IsAmbiguousProductPicture(idPicture, IDProduct, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.PICTUREID))
                return true;

            return false;
        }

        /// <summary>
        /// Checks if the specified filename is used by any other product.
        /// </summary>
        /// <param name="idThumbnail">The thumbnail not decorated name which should be checked.</param>
        /// <returns>True if the thumbnail not decorated name is used by any product otherwise, false.</returns>
        public bool IsAmbiguousThumbnailID(string idThumbnail)
        {
            // Only product thumbnails of the thumbnail-ID kind are checked; an empty name returns
            // false at once.
            if (string.IsNullOrEmpty(idThumbnail))
                return false;

            if (_BusinessCore.IsAmbiguousProductPicture(idThumbnail, IDProduct, Quaretix.InShop.BusinessLayer.BusinessCore.EnumProductPicture.THUMBNAILID))
                return true;

            return false;
        }

        /// <summary>
        /// Checks whether the given level is the main level of the product.
        /// </summary>
        /// <param name="level">Level to check.</param>
        /// <returns>True if the given level is the main level, false otherwise.</returns>
        public bool IsMainLevel(Level level)
        {
            // The link is found by the level's ID, and the result is cast with as, so a missing
            // link gives false. A null level throws here when its ID is read.
            Inlevels inLevel = Inlevels.FindByPrimaryKey(level.IDLevel) as Inlevels;
            if (inLevel != null)
                return inLevel.IsMain;
            else
                return false;
        }

        /// <summary>
        /// Return main product level.
        /// </summary>
        /// <returns>Main level returns, otherwise returns null.</returns>
        public Level GetMainLevel()
        {
            // Scans the links in collection order and returns the level of the first one flagged
            // as main, or null when none is flagged.
            for (int i = 0; i < Inlevels.Count; i++)
            {
                if (Inlevels[i].IsMain)
                    return Inlevels[i].Level;
            }
            return null;
        }

        /// <summary>
        /// Odstrani produkt ze vsech levelu krome zadaneho a korenoveho
        /// </summary>
        /// <param name="exceptLevel">Level, ze ktereho produkt neni odstranen</param>
        public void RemoveFromLevels(Level exceptLevel)
        {
            // With zero or one link nothing is removed, so a product never loses its only link
            // here, even when that link is neither the root nor the excepted level.
            if (Inlevels.Count > 1)
            {
                // The root level is fetched once, and its link is always kept.
                Level levelRoot = _BusinessCore.GetLevelRoot();

                for (int i = Inlevels.Count - 1; i >= 0; i--)
                {
                    Inlevels inLevel = Inlevels[i];

                    // A null exceptLevel removes every link except the root one. Example: links to
                    // root, A and B with exceptLevel A leave root and A.
                    if (exceptLevel == null || inLevel.IDLevel != exceptLevel.IDLevel)
                        if (inLevel.IDLevel != levelRoot.IDLevel)
                        {
                            // Indexing backward, so removing an item does not skip the items
                            // still to be checked.
                            Inlevels.Remove(inLevel);
                        }
                }
            }
        }

        /// <summary>
        /// Odstrani produkt ze zadaneho levelu a ponecha korenovy
        /// </summary>
        /// <param name="level">Level odstraneni</param>
        public void RemoveFromLevel(Level level)
        {
            // The same guard as RemoveFromLevels: a product with a single link keeps it.
            if (Inlevels.Count > 1)
            {
                // The root level can never be removed through this method; a request for it is
                // ignored.
                Level foot = _BusinessCore.GetLevelRoot();

                if (level.IDLevel != foot.IDLevel)
                {
                    // A level the product is not linked to is silently skipped.
                    Inlevels inLevel = Inlevels.FindByIDLevel(level.IDLevel);
                    if (inLevel != null)
                        Inlevels.Remove(inLevel);
                }
            }
        }

        /// <summary>
        /// Checks whether any friendly name has been changed to automatic.
        /// </summary>
        public bool AutoFriendlyNamesChanged
        {
            get
            {
                // Delegates to the base product object; with none attached, no change is reported.
                if (_ProductBase != null)
                {
                    return _ProductBase.AutoFriendlyNamesChanged;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Checks whether in the case that any friendly nameis manual, it was changed by the user.
        /// </summary>
        public bool FriendlyNamesChanged
        {
            get
            {
                // Same delegation as AutoFriendlyNamesChanged, returning false when no base
                // product object exists.
                if (_ProductBase != null)
                {
                    return _ProductBase.FriendlyNamesChanged;
                }
                else
                    return false;
            }
        }

        #endregion

        public SelectedProduct ParentObject { get; set; }

        #region CloneItemToDraft methods

        /// <summary>
        /// Copies this product onto a target product, leaving out auto-grouped products, keeping
        /// the same GUID for other files and skipping the ISObject member. Targets that are not
        /// products go to the base implementation.
        /// </summary>
        protected override void CloneFromDraft(ISObjectBase target)
        {
            if (target is Product)
            {
                CloneProductOptions options = new CloneProductOptions(true);
                options.WithAutoGroupedProducts = false;
                options.SameGuidForOtherFiles = true;

                CloneItemTo((Product)target, options, new string[] { nameof(ISObject) });
            }
            else
                base.CloneFromDraft(target);

        }

        /// <summary>
        /// Uses the same options as CloneFromDraft but omits no fields. A target that is not a
        /// product is ignored, with no base call.
        /// </summary>
        public override void CloneToDraft(ISObjectBase target)
        {
            if (target is Product)
            {
                CloneProductOptions options = new CloneProductOptions(true);
                options.WithAutoGroupedProducts = false;
                options.SameGuidForOtherFiles = true;

                CloneItemTo((Product)target, options);
            }
        }

        /// <summary>
        /// SameGuidForOtherFiles is left at the option constructor's default here, and the caller
        /// chooses the omitted fields. After copying, the user-modification flag is cleared on this
        /// product's own ISObject, not on the target's.
        /// </summary>
        public void ResetDraft(ISObjectBase target, string[] omitFields)
        {
            if (target is Product)
            {
                CloneProductOptions clonnningOption = new CloneProductOptions(true);
                clonnningOption.WithAutoGroupedProducts = false;

                CloneItemTo((Product)target, clonnningOption, omitFields);
                ISObject.HasUserModifications = false;
            }
        }

        /// <summary>
        /// Get the Draft object 
        /// </summary>
        /// <param name="createNewIfNotExists">If no Draft object exists, then if passed as true then new object will be returned otherwise null will be returned.</param>
        /// <returns>Returns draft instance</returns>
        public Product GetDraftProduct(bool createNewIfNotExists)
        {
            // The as cast yields null when no draft exists and creation was not requested, or when
            // the draft is not a product.
            return GetDraftObject(createNewIfNotExists) as Product;
        }

        /// <summary>
        /// Get the Draft object 
        /// </summary>
        /// <param name="createNewIfNotExists">If no Draft object exists, then if passed as true then new object will be returned otherwise null will be returned.</param>
        /// <returns>Returns draft instance</returns>
        public async Task<Product> GetDraftProductAsync(bool createNewIfNotExists)
        {
            // Async form of GetDraftProduct with the same null outcomes.
            return await GetDraftObjectAsync(createNewIfNotExists) as Product;
        }

        #endregion


        #region Misc Method

        /// <summary>
        /// Returns product length or default length from Business Core (savzav_s_c_Delivery)
        /// </summary>
        public double LengthDef
        {
            get
            {
                // A negative length means unset and is replaced by the delivery default. For an
                // oversized product, a non-negative oversized default takes priority. Example:
                // Length -1, default 30, oversized default 120 and Oversized true gives 120; with
                // an oversized default of -1 it gives 30. A length of 0 is returned as is.
                if (Length < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefProductLength;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedProductLength >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedProductLength;

                    return result;
                }
                else
                    return Length;
            }
        }

        /// <summary>
        /// Returns product width or default width from Business Core (savzav_s_c_Delivery)
        /// </summary>
        public double WidthDef
        {
            get
            {
                // Same fallback rule as LengthDef: only a negative width is replaced, and a
                // negative oversized default leaves the normal default in place.
                if (Width < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefProductWidth;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedProductWidth >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedProductWidth;

                    return result;
                }
                else
                    return Width;
            }
        }

        /// <summary>
        /// Returns product height or default height from Business Core (savzav_s_c_Delivery)
        /// </summary>
        public double HeightDef
        {
            get
            {
                // A negative height yields the default, or the oversized default when the product
                // is oversized and that default is not negative.
                if (Height < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefProductHeight;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedProductHeight >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedProductHeight;

                    return result;
                }
                else
                    return Height;
            }
        }

        /// <summary>
        /// Returns product packing length or default length from Business Core (savzav_s_c_Delivery).
        /// </summary>
        public double PackingLengthDef
        {
            get
            {
                // Negative packing length falls back to the packing defaults, never to the product
                // length; GetPackSize raises it to the product length later.
                if (PackingLength < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefPackingLength;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedPackingLength >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedPackingLength;

                    return result;
                }
                else
                    return PackingLength;
            }
        }

        /// <summary>
        /// Returns product packing width or default width from Business Core (savzav_s_c_Delivery).
        /// </summary>
        public double PackingWidthDef
        {
            get
            {
                // The same negative-means-unset rule, applied to the packing width with the
                // packing defaults.
                if (PackingWidth < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefPackingWidth;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedPackingWidth >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedPackingWidth;

                    return result;
                }
                else
                    return PackingWidth;
            }
        }

        /// <summary>
        /// Returns product packing height or default height from Business Core (savzav_s_c_Delivery).
        /// </summary>
        public double PackingHeightDef
        {
            get
            {
                // The packing height follows the same fallback as the other packing dimensions.
                if (PackingHeight < 0)
                {
                    double result = _BusinessCore.DeliverySettings.DefPackingHeight;
                    if (Oversized)
                        if (_BusinessCore.DeliverySettings.DefOversizedPackingHeight >= 0)
                            result = _BusinessCore.DeliverySettings.DefOversizedPackingHeight;

                    return result;
                }
                else
                    return PackingHeight;
            }
        }

        /// <summary>
        /// Works on the default-filled dimensions. MAXSIZE takes the largest, clamped to 0. LENGTH
        /// and HEIGHT return the value only when it is positive. SUMOFSIZES adds only the positive
        /// parts, and any other type returns 0. Example: width 20, height 10 and length -5 sum to
        /// 30.
        /// </summary>
        public double GetSize(EnumMinMaxSizeType sizeType)
        {
            double result = 0;
            switch (sizeType)
            {
                case EnumMinMaxSizeType.MAXSIZE:
                    result = Math.Max(Math.Max(WidthDef, LengthDef), HeightDef);
                    if (result > 0)
                        return result;
                    else
                        return 0;
                case EnumMinMaxSizeType.LENGTH:
                    if (LengthDef > 0)
                        result = LengthDef;
                    break;
                case EnumMinMaxSizeType.HEIGHT:
                    if (HeightDef > 0)
                        result = HeightDef;
                    break;
                case EnumMinMaxSizeType.SUMOFSIZES:
                    if (WidthDef > 0)
                        result += WidthDef;
                    if (HeightDef > 0)
                        result += HeightDef;
                    if (LengthDef > 0)
                        result += LengthDef;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Per-axis lookup: a value that is not positive, or an unknown type, gives 0.
        /// </summary>
        public double GetSize2(EnumSizeType sizeType)
        {
            double result = 0;
            switch (sizeType)
            {
                case EnumSizeType.LENGTH:
                    if (LengthDef > 0)
                        result = LengthDef;
                    break;
                case EnumSizeType.WIDTH:
                    if (WidthDef > 0)
                        result = WidthDef;
                    break;
                case EnumSizeType.HEIGHT:
                    if (HeightDef > 0)
                        result = HeightDef;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Get packing size
        /// </summary>
        /// <param name="sizeType"></param>
        /// <returns></returns>
        public double GetPackSize(EnumMinMaxSizeType sizeType)
        {
            // Each packing dimension is first raised to at least the matching product dimension,
            // so the packaging is never reported smaller than the product. Example: packing length
            // 15 and product length 20 give 20.
            double result = 0;
            double rLength = PackingLengthDef;
            double rWidth = PackingWidthDef;
            double rHeight = PackingHeightDef;

            if (rLength < LengthDef)
                rLength = LengthDef;

            if (rWidth < WidthDef)
                rWidth = WidthDef;

            if (rHeight < HeightDef)
                rHeight = HeightDef;

            switch (sizeType)
            {
                case EnumMinMaxSizeType.MAXSIZE:
                    result = Math.Max(Math.Max(rWidth, rLength), rHeight);
                    // A negative maximum, possible when all defaults are negative, is clamped to
                    // 0.
                    if (result < 0) result = 0;
                    break;
                case EnumMinMaxSizeType.LENGTH:
                    if (rLength > 0)
                        result = rLength;
                    break;
                case EnumMinMaxSizeType.HEIGHT:
                    if (rHeight > 0)
                        result = rHeight;
                    break;
                case EnumMinMaxSizeType.SUMOFSIZES:
                    if (rWidth > 0)
                        result += rWidth;
                    if (rHeight > 0)
                        result += rHeight;
                    if (rLength > 0)
                        result += rLength;
                    break;
                default:
                    break;
            }

            // When the packing result is zero, the product-size computation for the same type is
            // used instead.
            if (result <= 0) result = GetSize(sizeType);
            return result;
        }

        /// <summary>
        /// Per-axis form of GetPackSize: the same raising to product dimensions, then a fallback to
        /// GetSize2 when the result is not positive.
        /// </summary>
        public double GetPackSize2(EnumSizeType sizeType)
        {
            double result = 0;
            double rLength = PackingLengthDef;
            double rWidth = PackingWidthDef;
            double rHeight = PackingHeightDef;

            if (rLength < LengthDef)
                rLength = LengthDef;

            if (rWidth < WidthDef)
                rWidth = WidthDef;

            if (rHeight < HeightDef)
                rHeight = HeightDef;

            switch (sizeType)
            {
                case EnumSizeType.LENGTH:
                    if (rLength > 0)
                        result = rLength;
                    break;
                case EnumSizeType.HEIGHT:
                    if (rHeight > 0)
                        result = rHeight;
                    break;
                case EnumSizeType.WIDTH:
                    if (rWidth > 0)
                        result = rWidth;
                    break;
                default:
                    break;
            }
            if (result <= 0) result = GetSize2(sizeType);
            return result;
        }

        /// <summary>
        /// Returns length, width and height in that order, each packing dimension raised to at
        /// least the product dimension; no clamping to zero is done.
        /// </summary>
        public Tuple<double, double, double> GetPackDimensions()
        {
            double rLength = PackingLengthDef;
            double rWidth = PackingWidthDef;
            double rHeight = PackingHeightDef;

            if (rLength < LengthDef)
            {
                rLength = LengthDef;
            }

            if (rWidth < WidthDef)
            {
                rWidth = WidthDef;
            }

            if (rHeight < HeightDef)
            {
                rHeight = HeightDef;
            }

            return new Tuple<double, double, double>(rLength, rWidth, rHeight);
        }

        /// <summary>
        /// Returns the default-filled product dimensions as length, width and height; negative
        /// defaults pass through unchanged.
        /// </summary>
        public Tuple<double, double, double> GetDimensions()
        {
            double length = LengthDef;
            double width = WidthDef;
            double height = HeightDef;

            return new Tuple<double, double, double>(length, width, height);
        }

        //registration for setter and getter
        [ExchangeAttrs(true, ValidationMethod = nameof(ValidateDimensionsCM))]
        public string Dimensions
        {
            get
            {
                // Output requires a positive raw Length, while width and height may come from
                // defaults. The numbers are formatted with the current culture. Example: 10, 20
                // and 5 give "10×20×5".
                if (Length > 0)
                {
                    //xyz
                    Tuple<double, double, double> dim = GetDimensions();
                    return string.Format("{0}×{1}×{2}", dim.Item1, dim.Item2, dim.Item3);
                }
                else
                    return null;
            }
            set
            {
                // Null or empty input leaves the dimensions untouched.
                if (!string.IsNullOrEmpty(value))
                {
                    //1x2x3
                    string[] ss = value.Split(new char[] { 'x', 'X', '×' }, StringSplitOptions.RemoveEmptyEntries);
                    // Only a single part after the x split triggers the comma split, where empty
                    // entries are kept. Example: "10,20,5" gives three parts.
                    if (ss.Length == 1)
                        ss = value.Split(new char[] { ',' });

                    // int.MinValue is used as missing value
                    Length = StaticFunctions.ConvertToDouble(ss[0].Trim(), int.MinValue);
                    // Missing second or third parts leave Width or Height unchanged rather than
                    // resetting them.
                    if (ss.Length > 1)
                        Width = StaticFunctions.ConvertToDouble(ss[1].Trim(), int.MinValue);
                    if (ss.Length > 2)
                        Height = StaticFunctions.ConvertToDouble(ss[2].Trim(), int.MinValue);
                }
            }
        }
        /// <summary>
        /// Named by the ExchangeAttrs on Dimensions; it normalizes the input to centimetres.
        /// </summary>
        public string ValidateDimensionsCM(string input)
        {
            return ValidateDimensionsTo(input, MeasurementUnitConverter.LengthUnitEnum.cm);
        }

        /// <summary>
        /// Named by the ExchangeAttrs on DimensionsMM; it normalizes to millimetres.
        /// </summary>
        public string ValidateDimensionsMM(string input)
        {
            return ValidateDimensionsTo(input, MeasurementUnitConverter.LengthUnitEnum.mm);
        }

        /// <summary>
        /// Empty entries are kept, so exactly three parts are required; any other count returns the
        /// input unchanged. The third part's unit acts as the default for parts written without
        /// one. An empty part, or any exception, also returns the original text. Example: "4x5x6
        /// mm" with target cm turns each number into the mm-to-cm coefficient times its value.
        /// </summary>
        private string ValidateDimensionsTo(string input, MeasurementUnitConverter.LengthUnitEnum targetUnit)
        {
            string result = input;
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    //4x5x6
                    string[] ss = input.Split(new char[] { 'x', 'X', '×' });

                    if (ss.Length == 1)
                        ss = input.Split(new char[] { ',' });

                    if (ss.Length == 3)
                    {
                        string s0 = ss[0].Trim();
                        // Null when the third part has no recognised suffix, so bare numbers are
                        // then taken as already being in the target unit.
                        MeasurementUnitConverter.LengthUnitEnum? lastUnit = getLastUnitFromInput(ss[2].Trim());
                        double lenght;
                        if (!string.IsNullOrEmpty(s0))
                        {
                            lenght = toNumberInUnit(s0, lastUnit, targetUnit);
                        }
                        else
                            return input;

                        string s1 = ss[1].Trim();
                        double width;
                        if (!string.IsNullOrEmpty(s1))
                            width = toNumberInUnit(s1, lastUnit, targetUnit);
                        else
                            return input;
                        string s2 = ss[2].Trim();
                        double height;
                        if (!string.IsNullOrEmpty(s2))
                            height = toNumberInUnit(s2, lastUnit, targetUnit);
                        else
                            return input;

                        // The output uses " x " with spaces, unlike the × used by the Dimensions
                        // getters.
                        return string.Format("{0} x {1} x {2}", lenght, width, height);
                    }
                }
            }
            catch (Exception)
            {
                // Any parse or conversion failure returns the caller's text unchanged, so
                // validation never throws.
                result = input;
            }
            return result;
        }

        /// <summary>
        /// With no default unit, a bare number is returned without scaling.
        /// </summary>
        private double toNumberInUnit(string input, MeasurementUnitConverter.LengthUnitEnum targetUnit)
        {
            return toNumberInUnit(input, null, targetUnit);
        }
        /// <summary>
        /// A bare number is tried first and scaled only when a default unit is given. If that
        /// conversion throws, the text is parsed as a number with its own unit, which wins over the
        /// default. When that fails too, the original exception is rethrown.
        /// </summary>
        private double toNumberInUnit(string input, MeasurementUnitConverter.LengthUnitEnum? defInUnit, MeasurementUnitConverter.LengthUnitEnum targetUnit)
        {
            double result;
            try
            {
                //number only, use Convertor to change to target Length Unit.
                result = StaticFunctions.ConvertToDouble(input);
                if (defInUnit != null)
                {
                    decimal factor = MeasurementUnitConverter.GetConversionCoefficient(defInUnit.Value, targetUnit);
                    result = (double)factor * result;
                }
                return result;
            }
            catch (Exception)
            {
                //number with Unit
                Tuple<double, MeasurementUnitConverter.LengthUnitEnum> tValue;
                if (this.parseNumberWithUnit(input.Trim(), out tValue))
                {
                    MeasurementUnitConverter.LengthUnitEnum inUnit = tValue.Item2;
                    decimal factor = MeasurementUnitConverter.GetConversionCoefficient(inUnit, targetUnit);
                    result = (double)factor * tValue.Item1;
                    return result;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Units are tried longest name first, and the first one whose suffix matches and leaves a
        /// convertible number wins. Array.Sort is not stable, so names of equal length are tried in
        /// an unspecified order.
        /// </summary>
        private bool parseNumberWithUnit(string input, out Tuple<double, MeasurementUnitConverter.LengthUnitEnum> result)
        {
            double number = int.MinValue;
            MeasurementUnitConverter.LengthUnitEnum unit;

            // Enum.GetValues returns a new array on each call, so sorting it in place affects no
            // other caller.
            var allUnits = System.Enum.GetValues(typeof(MeasurementUnitConverter.LengthUnitEnum))
                    as MeasurementUnitConverter.LengthUnitEnum[];

            //we need to sort enumunit accoridng ToString().Length because "dm" must be processd before "m".
            Array.Sort(allUnits, (item1, item2) =>  // sort units by name length
            {
                return -item1.ToString().Length.CompareTo(item2.ToString().Length);
            });


            // On success the tuple holds the number as written and its unit; scaling is left to
            // the caller.
            foreach (MeasurementUnitConverter.LengthUnitEnum lenUnit in allUnits)
            {
                if (this.isNumberWithUnit(input, lenUnit, out number))
                {
                    unit = lenUnit;
                    result = new Tuple<double, MeasurementUnitConverter.LengthUnitEnum>(number, unit);
                    return true;
                }
            }
            result = null;
            return false;
        }
        /// <summary>
        /// Weight counterpart of the length overload: a bare number is kept as is.
        /// </summary>
        private double toNumberInUnit(string input, MeasurementUnitConverter.WeightUnitEnum targetUnit)
        {
            return toNumberInUnit(input, null, targetUnit);
        }
        /// <summary>
        /// Same strategy as the length version: plain number with an optional default unit first,
        /// then a number with its own weight unit, and the original exception rethrown when both
        /// fail.
        /// </summary>
        private double toNumberInUnit(string input, MeasurementUnitConverter.WeightUnitEnum? defInUnit, MeasurementUnitConverter.WeightUnitEnum targetUnit)
        {
            double result;
            try
            {
                //number only, use Convertor to change to target Weight Unit.
                result = StaticFunctions.ConvertToDouble(input);
                if (defInUnit != null)
                {
                    decimal factor = MeasurementUnitConverter.GetConversionCoefficient(defInUnit.Value, targetUnit);
                    result = (double)factor * result;
                }
                return result;
            }
            catch (Exception)
            {
                //weight with unit
                Tuple<double, MeasurementUnitConverter.WeightUnitEnum> tValue;
                if (this.parseNumberWithUnit(input.Trim(), out tValue))
                {
                    MeasurementUnitConverter.WeightUnitEnum inWeightUnit = tValue.Item2;
                    decimal factor = MeasurementUnitConverter.GetConversionCoefficient(inWeightUnit, targetUnit);
                    result = (double)factor * tValue.Item1;
                    return result;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Mirrors the length parser over the weight enum, with longer unit names tried first.
        /// </summary>
        private bool parseNumberWithUnit(string input, out Tuple<double, MeasurementUnitConverter.WeightUnitEnum> result)
        {
            double number = int.MinValue;
            MeasurementUnitConverter.WeightUnitEnum unit;

            var allUnits = System.Enum.GetValues(typeof(MeasurementUnitConverter.WeightUnitEnum))
                    as MeasurementUnitConverter.WeightUnitEnum[];
            //we need to sort enumunit accoridng ToString().Length because "kg" must be processd before "g".
            Array.Sort(allUnits, (item1, item2) =>  // sort units by name length
            {
                return -item1.ToString().Length.CompareTo(item2.ToString().Length);
            });

            foreach (MeasurementUnitConverter.WeightUnitEnum wUnit in allUnits)
            {
                if (this.isNumberWithUnit(input, wUnit, out number))
                {
                    unit = wUnit;
                    result = new Tuple<double, MeasurementUnitConverter.WeightUnitEnum>(number, unit);
                    return true;
                }
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Accepted suffix forms are "12dm", "12 dm", "12(dm)", "12 [dm]" and "12/dm/". The input
        /// is lowercased before matching. For the bracketed forms, two extra characters are cut.
        /// Example: "12 [dm]" has 7 characters, 7 - 2 - 2 leaves "12 ", and Trim gives "12".
        /// </summary>
        private bool isNumberWithUnit(string input, System.Enum unit, out double resNumber)
        {
            // Gives the out value a defined result on every false path.
            resNumber = int.MinValue;
            input = input.ToLower();
            //12dm
            string sUnit = unit.ToString();
            string sResVal;

            if (input.EndsWith(sUnit) || input.EndsWith(" " + sUnit))
            {
                sResVal = input.Substring(0, input.Length - sUnit.Length).Trim();
            }
            else if (input.EndsWith("(" + sUnit + ")") || input.EndsWith(" (" + sUnit + ")"))
            {
                sResVal = input.Substring(0, input.Length - sUnit.Length - 2).Trim();
            }
            else if (input.EndsWith("[" + sUnit + "]") || input.EndsWith(" [" + sUnit + "]"))
            {
                sResVal = input.Substring(0, input.Length - sUnit.Length - 2).Trim();
            }
            else if (input.EndsWith("/" + sUnit + "/") || input.EndsWith(" /" + sUnit + "/"))
            {
                sResVal = input.Substring(0, input.Length - sUnit.Length - 2).Trim();
            }
            else
            {
                return false;
            }

            // A failed conversion returns false rather than throwing, so the caller moves on to
            // the next unit.
            try
            {
                resNumber = StaticFunctions.ConvertToDouble(sResVal);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the first unit, longest name first, whose suffix ends the text, without checking
        /// that the rest is a number. The ordering matters here, because a longer name such as mm
        /// must be checked before any shorter name that it ends with. Returns null when no unit
        /// matches.
        /// </summary>
        private MeasurementUnitConverter.LengthUnitEnum? getLastUnitFromInput(string input)
        {
            var unitPair = System.Enum.GetValues(typeof(MeasurementUnitConverter.LengthUnitEnum));
            // Enum.GetValues returns an array of the enum type, so the direct cast succeeds.
            MeasurementUnitConverter.LengthUnitEnum[] allUnits = (MeasurementUnitConverter.LengthUnitEnum[])unitPair;
            Array.Sort(allUnits, (item1, item2) =>  // sort units by name length
            {
                return -item1.ToString().Length.CompareTo(item2.ToString().Length);
            });
            //no linq for enum (is not select-able).
            foreach (var unit in allUnits)
            {
                if (this.endsWithUnit(input, unit))
                {
                    return unit;
                }
            }
            return null;
        }

        /// <summary>
        /// Recognises the same suffix forms as isNumberWithUnit, on lowercased input, but only
        /// reports whether one is present.
        /// </summary>
        private bool endsWithUnit(string input, System.Enum unit)
        {
            input = input.ToLower();
            //12dm
            string sUnit = unit.ToString();
            if (input.EndsWith(sUnit) || input.EndsWith(" " + sUnit))
            {
                return true;
            }
            else if (input.EndsWith("(" + sUnit + ")") || input.EndsWith(" (" + sUnit + ")"))
            {
                return true;
            }
            else if (input.EndsWith("[" + sUnit + "]") || input.EndsWith(" [" + sUnit + "]"))
            {
                return true;
            }
            else if (input.EndsWith("/" + sUnit + "/") || input.EndsWith(" /" + sUnit + "/"))
            {
                return true;
            }
            return false;
        }

        // Registration for setter and getter is dynamically defined
        [ExchangeAttrs(true, ValidationMethod = nameof(ValidateDimensionsMM))]
        public string DimensionsMM
        {
            get
            {
                // Stored values are taken as centimetres and multiplied by 10. Example: 10, 20 and
                // 5 give "100×200×50".
                if (Length > 0)
                {
                    //xyz
                    Tuple<double, double, double> dim = GetDimensions();
                    //convert to mm
                    return string.Format("{0}×{1}×{2}", dim.Item1 * 10, dim.Item2 * 10, dim.Item3 * 10);
                }
                else
                    return null;
            }
            set
            {
                // Splits on lowercase x, × and spaces, but not uppercase X, and each value is
                // divided by 10 to store centimetres. An unparsable part becomes int.MinValue / 10
                // = -214748364.8, which stays negative, so the default fallbacks still apply.
                if (!string.IsNullOrEmpty(value))
                {
                    //1x2x3
                    string[] ss = value.Split(new char[] { 'x', '×', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ss.Length == 1)
                        ss = value.Split(new char[] { ',' });

                    //convert to cm, int.MinValue is used as missing value
                    Length = StaticFunctions.ConvertToDouble(ss[0].Trim(), int.MinValue) / 10;
                    if (ss.Length > 1)
                        Width = StaticFunctions.ConvertToDouble(ss[1].Trim(), int.MinValue) / 10;
                    if (ss.Length > 2)
                        Height = StaticFunctions.ConvertToDouble(ss[2].Trim(), int.MinValue) / 10;
                }
            }
        }

        #endregion

        /// <summary>
        /// Prida product v kode - pokud neexistuje
        /// </summary>
        /// <param name="code">Kod, ktery ma byt pridan</param>
        public CodeInProduct AddCodeInProduct(string code)
        {
            // Reuses an existing entry with the same code, so repeated calls never add duplicates;
            // the new or found entry is returned.
            CodeInProduct item = CodeInProductColl.FindByCode(code);
            if (item == null)
            {
                item = new CodeInProduct(_BusinessCore, this, code, true);
                CodeInProductColl.Add(item);
            }
            return item;
        }


        /// <summary>
        /// Represents the value of content amount - string amount and Unit.
        /// For example: 100g
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = nameof(ValidateContentAmount))]
        public double ContentAmount
        {
            get
            {
                // An absent attribute reads as int.MinValue.
                return this.GetDoubleAttr(nameof(this.ContentAmount), int.MinValue);
            }
            set
            {
                // Both double.MinValue and int.MinValue mean no value and remove the attribute.
                // Any other value first ensures the setting holder exists, then is stored.
                if (value == double.MinValue || value == int.MinValue)
                    this.RemoveMerchantAttr(nameof(this.ContentAmount));
                else
                {
                    this.EnsureSettingHolder();

                    this.SetMerchantAttr(nameof(this.ContentAmount), value);
                }
            }
        }

        /// <summary>
        /// Helper method. Comparer
        /// </summary>
        private int compareUnitsByLength(MeasurementUnitConverter.UnitInfo item1, MeasurementUnitConverter.UnitInfo item2)
        {// sort units by name length
            string item1String = string.Empty;
            string item2String = string.Empty;

            item1String = item1.Unit.ToString();
            item2String = item2.Unit.ToString();

            return -item1String.Length.CompareTo(item2String.Length);
        }

        /// <summary>
        /// Helper method to parse string value to double value and unit.
        /// </summary>
        /// <param name="input">The input text. Sample "100g".</param>
        /// <returns>Parsed amount in double.</returns>
        /// <exception cref="FormatException">Error occuring during parsing content amount.</exception>
        /// <exception cref="ArgumentNullException">Input argument is null reference.</exception>
        public double ValidateContentAmount(string input)
        {
            // A plain number passes double.TryParse with the current culture and leaves
            // ContentAmountInUnit unchanged. Otherwise every known unit of every kind is tried,
            // longest name first, and the matched unit name is stored as a side effect. Example:
            // "100g" returns 100 and stores "g". Text matching no unit throws FormatException.
            double amount;
            if (double.TryParse(input, out amount))
            {
                return amount;
            }
            else
            {
                var allUnits = MeasurementUnitConverter.GetAllUnits().ToArray();
                Array.Sort(allUnits, compareUnitsByLength);

                foreach (var unit in allUnits)
                {
                    if (isNumberWithUnit(input, unit.Unit, out amount))
                    {
                        //store content amount in the unit (text) what was used, so then it can be recoveder in the same way
                        ContentAmountInUnit = unit.Unit.ToString();
                        return amount;
                    }
                }
                throw new FormatException(string.Format("Hodnota {0} není ve formátu číslo se známou rozměrovou jednotkou", input));
            }
        }

        /// <summary>
        /// Store info about the content amount unit - the unit mapped in input string. Used to restore the string value.
        /// The sample value could be [g]. 
        /// </summary>
        public string ContentAmountInUnit
        {
            get
            {
                // Read through GetAttr, unlike the setter, which writes a merchant attribute; a
                // null value is written as is and never removed.
                return this.GetAttr(nameof(this.ContentAmountInUnit));
            }
            set
            {
                this.SetMerchantAttr(nameof(this.ContentAmountInUnit), value);
            }
        }

        /// <summary>
        /// Unit to use in product page and SEO "price per unit (or 100unit) of the content" - [l], [kg]
        /// </summary>
        public string UseContentUnit //[kg]
        {
            get
            {
                // Plain attribute pass-through for the unit text used for per-unit prices.
                return this.GetAttr(nameof(this.UseContentUnit));
            }
            set
            {
                this.SetMerchantAttr(nameof(this.UseContentUnit), value);
            }
        }

        /// <summary>
        /// Unit what  [cl]
        /// </summary>
        public double UseContentUnitCount
        {
            // Alias: both properties read and write the same UseContentUnitsCount attribute.
            get => UseContentUnitsCount; 
            set => UseContentUnitsCount = value;
        }

        /// <summary>
        /// Multiply count of the content unit count - ex: count=10x[1kg] 
        /// AND UseContentUnit="[kg]", then navigation "price per 10 USE Units" will be produce: "price per 10kg".
        /// set the multiplier
        /// </summary>
        public double UseContentUnitsCount
        {
            get
            {
                // Defaults to 1 when the attribute is absent.
                return this.GetDoubleAttr(nameof(this.UseContentUnitsCount), 1);
            }
            // Only int.MinValue removes the attribute; zero and negative values are stored.
            set
            {
                //we reserve 0 and negative numbers as values for custom behaviors!  (1 before).
                if (value == int.MinValue)
                    this.RemoveMerchantAttr(nameof(this.UseContentUnitsCount));
                else
                    this.SetMerchantAttr(nameof(this.UseContentUnitsCount), value);
            }
        }

        #region Access to properties (from script server)

        /// <summary>
        /// Access to product amounts in storerooms.
        /// </summary>
        public class AmountInStoreroomAccessor : Quaretix.InShop.Modules.IIndexedPropertyAccessor
        {
            /// <summary>
            /// The core is used to resolve storerooms, and the product owns the per-storeroom
            /// records.
            /// </summary>
            private BusinessCore _businessCore;
            private Product _product;

            public AmountInStoreroomAccessor(BusinessCore core, Product product)
            {
                this._businessCore = core;
                this._product = product;
            }

            /// <summary>
            /// Reading never creates a record; a missing one reads as int.MinValue. Writing creates
            /// a record only for values above int.MinValue. Writing int.MinValue to an existing
            /// record stores that value rather than removing the record.
            /// </summary>
            public double this[string index]
            {
                get
                {
                    ProductInStoreroom item = this.getItemFromCollection(index, false); //get what is saved

                    if (item != null)
                        return item.Amount;
                    else
                        return int.MinValue;
                }
                set
                {
                    //if the item doesn't exist, then create a new one only if the value is not int.MinValue
                    ProductInStoreroom item = this.getItemFromCollection(index, (value > int.MinValue));
                    if (item != null)
                        item.Amount = value;
                }
            }

            /// <summary>
            /// An index starting with "code:", in any letter case, looks up by the code after the
            /// first five characters, which keep their case. Example: "Code:MAIN" looks up "MAIN".
            /// Any other index is taken as the unique storeroom ID. An unknown storeroom throws,
            /// for reads and writes alike.
            /// </summary>
            private ProductInStoreroom getItemFromCollection(string index, bool createNew)
            {
                Storeroom StoreroomxTmp;
                if (index.ToLower().StartsWith("code:"))
                {
                    string StoreroomxTmpCode = index.Substring(5);
                    StoreroomxTmp = this._businessCore.GetStoreroomByCode(StoreroomxTmpCode);

                    if (StoreroomxTmp == null)
                        throw new EdbItmNotExists(string.Format("Sklad s kódem '{0}' nenalezen", StoreroomxTmpCode));
                }
                else
                {
                    StoreroomxTmp = this._businessCore.GetStoreroom(index);

                    if (StoreroomxTmp == null)
                        throw new EdbItmNotExists(string.Format("Sklad s unikátním ID '{0}' nenalezen", index));
                }

                // The record is found by storeroom ID and, when allowed, created through
                // AddNewStoreroom.
                ProductInStoreroom ProductInStoreroomItem = _product.ProductInStorerooms.FindByStoreroom(StoreroomxTmp.IDStoreroom);
                if (createNew && ProductInStoreroomItem == null)
                    ProductInStoreroomItem = _product.AddNewStoreroom(StoreroomxTmp);

                return ProductInStoreroomItem;
            }
        }


        /// <summary>
        /// Pristup k polozkam podle jmena.
        /// </summary>
        public partial class ParameterByNameAccessor : Quaretix.InShop.Modules.IIndexedPropertyAccessor
        {
            /// <summary>
            /// Holds the product whose parameters are resolved by name.
            /// </summary>
            private Product _product;
            private BusinessCore _businessCore;
            /// <summary>
            /// Polozky na strance produktu typu list.
            /// </summary>
            private PropertyCollection _allProperties;

            /// <summary>
            /// The constructor stores only the core and the product; the property collection field
            /// is not assigned here.
            /// </summary>
            public ParameterByNameAccessor(BusinessCore core, Product product)
            {
                this._businessCore = core;
                this._product = product;
            }

            /// <summary>
            /// Muze se pouzivat v selectoru, tj. jde o cely seznam nebo tabulka Assortment s Position = 0, tedy defaultni je false v .properties 
            /// </summary>
            public bool Selectable { get; set; }
        }

        #endregion

        /// <summary>
        /// Static, so one flag is shared by all products.
        /// </summary>
        private static bool _isTracing = false;

        /// <summary>
        /// Static concurrent dictionary shared by all product instances and threads, mapping a
        /// string key to a boolean.
        /// </summary>
        private static ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new ConcurrentDictionary<string, bool>();

    }
}
