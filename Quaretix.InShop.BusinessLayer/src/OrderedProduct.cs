/*
 * Models one line of a shop order. Its stored values sit in an OrderedProductAttributes record,
 * and it reaches a Product, an Order and an OrderedProductBase by id. Most descriptive and
 * base-price properties, and every extra-pay figure, are forwarded to that OrderedProductBase.
 * Children (components, product codes and URL references) are created lazily and saved with the
 * line: SaveAttrs writes the base record, then this record, then whichever child collections were
 * opened. The rest covers shipping weight, stock reservation for the product and its components,
 * currency conversion and the highest VAT rate on the line. Two collection classes wrap
 * BasicCollection and cast their items to OrderedProduct.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Orders.OrderProducts;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents one item in Orderd items collection
    /// </summary>
    public class OrderedProduct : ISObjectBase
    {
        #region IDOrderedProduct

        /// <summary>
        /// Read-only key of this line. It is read from _Attributes after the CheckAttributes call,
        /// like every stored-value getter in this class.
        /// </summary>
        public int IDOrderedProduct
        {
            get
            {
                CheckAttributes("IDOrderedProduc");
                return _Attributes.IDOrderedProduct;
            }
        }

        #endregion

        #region Cancelled

        /// <summary>
        /// Cancelled lines are still part of the collection; OrderedProductCollection.GetValidCount
        /// skips them when it counts.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Cancelled
        {
            get
            {
                CheckAttributes("Cancelled");
                return _Attributes.Cancelled;
            }
            set
            {
                // Setters pass the field by ref to SetAttrribute and store its return value back
                // into the same field. Every writable stored property here follows this pattern.
                _Attributes.Cancelled = SetAttrribute(ref _Attributes.Cancelled, value);
            }
        }

        #endregion
        #region IDOrderedProductBase

        /// <summary>
        /// Foreign key of the shared base record. The OrderedProductBase getter uses it to fetch
        /// that record, and the OrderedProductBase setter rewrites it.
        /// </summary>
        public int IDOrderedProductBase
        {
            get
            {
                CheckAttributes("IDOrderedProductBase");
                return _Attributes.IDOrderedProductBase;
            }
        }

        #endregion
        #region IDOrder

        /// <summary>
        /// Foreign key of the owning order. It is used by the Order getter and rewritten by the
        /// Order setter.
        /// </summary>
        public int IDOrder
        {
            get
            {
                CheckAttributes("IDOrder");
                return _Attributes.IDOrder;
            }
        }
        #endregion

        #region WasInOriginalOrder

        [ExchangeAttrs(true)]
        public bool WasInOriginalOrder
        {
            get
            {
                CheckAttributes("WasInOriginalOrder");
                return _Attributes.WasInOriginalOrder;
            }
            set
            {
                _Attributes.WasInOriginalOrder = SetAttrribute(ref _Attributes.WasInOriginalOrder, value);
            }
        }
        #endregion

        #region IDProduct

        /// <summary>
        /// Foreign key of the catalogue product. The Product setter rewrites it, and stores
        /// int.MinValue when it is given null.
        /// </summary>
        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }

        #endregion
        #region Pieces

        /// <summary>
        /// Ordered quantity of this line. Weight, AllPiecesPriceInPoints and the reservation
        /// methods all scale by it, and component quantities are multiplied by it. BasePieces on
        /// the base record is a separate value.
        /// </summary>
        [ExchangeAttrs(true)]
        public double Pieces
        {
            get
            {
                CheckAttributes("Pieces");
                return _Attributes.Pieces;
            }
            set
            {
                _Attributes.Pieces = SetAttrribute(ref _Attributes.Pieces, value);
            }
        }
        #endregion
        #region PiecePrice

        [ExchangeAttrs(true)]
        public double PiecePrice
        {
            get
            {
                CheckAttributes("PiecePrice");
                return _Attributes.PiecePrice;
            }
            set
            {
                _Attributes.PiecePrice = SetAttrribute(ref _Attributes.PiecePrice, value);
            }
        }

        #endregion
        #region PiecePriceWithVAT

        [ExchangeAttrs(true)]
        public double PiecePriceWithVAT
        {
            get
            {
                CheckAttributes("PiecePriceWithVat");
                return _Attributes.PiecePriceWithVAT;
            }
            set
            {
                _Attributes.PiecePriceWithVAT = SetAttrribute(ref _Attributes.PiecePriceWithVAT, value);
            }
        }

        #endregion
        #region AllPiecesPrice

        [ExchangeAttrs(true)]
        public double AllPiecesPrice
        {
            get
            {
                CheckAttributes("AllPiecesPrice");
                return _Attributes.AllPiecesPrice;
            }
            set
            {
                _Attributes.AllPiecesPrice = SetAttrribute(ref _Attributes.AllPiecesPrice, value);
            }
        }

        #endregion
        #region AllPiecesPriceWithVAT

        [ExchangeAttrs(true)]
        public double AllPiecesPriceWithVAT
        {
            get
            {
                CheckAttributes("AllPiecesPriceWithVat");
                return _Attributes.AllPiecesPriceWithVAT;
            }
            set
            {
                _Attributes.AllPiecesPriceWithVAT = SetAttrribute(ref _Attributes.AllPiecesPriceWithVAT, value);
            }
        }

        #endregion
        #region BuyedForPoints

        [ExchangeAttrs(true)]
        public bool BuyedForPoints
        {
            get
            {
                CheckAttributes("BuyedForPoints");
                return _Attributes.BuyedForPoints;
            }
            set
            {
                _Attributes.BuyedForPoints = SetAttrribute(ref _Attributes.BuyedForPoints, value);
            }
        }

        #endregion
        #region PriceInPoints

        /// <summary>
        /// Unit price in points. AllPiecesPriceInPoints multiplies it by Pieces, but only for lines
        /// bought for points.
        /// </summary>
        [ExchangeAttrs(true)]
        public double PriceInPoints
        {
            get
            {
                CheckAttributes("PriceInPoints");
                return _Attributes.PriceInPoints;
            }
            set
            {
                _Attributes.PriceInPoints = SetAttrribute(ref _Attributes.PriceInPoints, value);
            }
        }
        /// <summary>
        /// Total price of products in points.
        /// </summary>
        public double AllPiecesPriceInPoints
        {
            get
            {
                // Example: PriceInPoints 50 and Pieces 3 give 150. When BuyedForPoints is false
                // the NOT_LOADED sentinel is returned instead, cast to double, so callers must
                // compare against that value rather than treat it as a total.
                if (this.BuyedForPoints)
                    return this.PriceInPoints * this.Pieces;
                else
                    return (double)EnumProperties.NOT_LOADED;
            }
        }

        #endregion
        #region OtherDiscounts

        /// <summary>
        /// Discount amount without VAT. MultiplyPricesWithRate converts this value and its with-VAT
        /// twin only when it differs from the NOT_LOADED sentinel.
        /// </summary>
        [ExchangeAttrs(true)]
        public double OtherDiscountsValue
        {
            get
            {
                CheckAttributes("OtherDiscountsValue");
                return _Attributes.OtherDiscountsValue;
            }
            set
            {
                _Attributes.OtherDiscountsValue = SetAttrribute(ref _Attributes.OtherDiscountsValue, value);
            }
        }
        [ExchangeAttrs(true)]
        public double OtherDiscountsValueWithVat
        {
            get
            {
                CheckAttributes("OtherDiscountsValueWithVat");
                return _Attributes.OtherDiscountsValueWithVat;
            }
            set
            {
                _Attributes.OtherDiscountsValueWithVat = SetAttrribute(ref _Attributes.OtherDiscountsValueWithVat, value);
            }
        }
        #endregion

        #region Guarantee

        [ExchangeAttrs(true)]
        public double Guarantee
        {
            get
            {
                CheckAttributes("Guarantee");
                return _Attributes.Guarantee;
            }
            set
            {
                _Attributes.Guarantee = SetAttrribute(ref _Attributes.Guarantee, value);
            }
        }
        #endregion

        #region AsGift

        [ExchangeAttrs(true)]
        public bool AsGift
        {
            get
            {
                CheckAttributes("AsGift");
                return _Attributes.AsGift;
            }
            set
            {
                _Attributes.AsGift = SetAttrribute(ref _Attributes.AsGift, value);
            }
        }
        #endregion

        #region ExchangeRateUsedForConversion

        /// <summary>
        /// Stored rate value. MultiplyPricesWithRate takes its rate as a parameter and does not
        /// read or write this property.
        /// </summary>
        public double ExchangeRateUsedForConversion
        {
            get
            {
                CheckAttributes("ExchangeRateUsedForConversion");
                return _Attributes.ExchangeRateUsedForConversion;
            }
            set
            {
                _Attributes.ExchangeRateUsedForConversion = SetAttrribute(ref _Attributes.ExchangeRateUsedForConversion, value);
            }
        }

        #endregion

        #region CustomerPieces

        /// <summary>
        /// Quantity kept apart from Pieces. Weight and the reservation methods use Pieces, not this
        /// value.
        /// </summary>
        public double CustomerPieces
        {
            get
            {
                CheckAttributes("CustomerPieces");
                return _Attributes.CustomerPieces;
            }
            set
            {
                _Attributes.CustomerPieces = SetAttrribute(ref _Attributes.CustomerPieces, value);
            }
        }

        #endregion

        /// <summary>
        /// Backing record for every stored property of the line. The base class reaches it through
        /// the Attributes override, and MultiplyPricesWithRate writes its fields directly.
        /// </summary>
        private OrderedProductAttributes _Attributes = new OrderedProductAttributes();
        #region Product

        /// <summary>
        /// Cache for the Product property. It is refreshed on every read by assigning the result of
        /// GetPropertyValue.
        /// </summary>
        private Product _Product = null;

        [ExchangeAttrs(true)]
        public Product Product
        {
            get
            {
                try
                {
                    // The lookup takes the cached instance and the current IDProduct. A missing
                    // product shows up as null instead of an exception, so Weight, ReferID and the
                    // reservation methods test for null.
                    return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
                }
                catch (EdbItmNotExists)
                {
                    return null;
                }
            }
            set
            {
                // Besides caching the new instance, SetProperty writes the new key through the ref
                // argument into _Attributes.IDProduct; null clears the link by storing
                // int.MinValue.
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        #endregion
        #region OrderedProduct

        /// <summary>
        /// Shared base record holding names, codes, VAT, base prices, extra pays and the storeroom.
        /// The new-record constructors create it directly. Otherwise it is loaded on demand through
        /// IDOrderedProductBase.
        /// </summary>
        private OrderedProductBase _OrderedProductBase = null;

        [ExchangeAttrs(true)]
        public OrderedProductBase OrderedProductBase
        {
            get
            {
                // Unlike the Product getter, this one does not catch EdbItmNotExists, so a missing
                // base record is not turned into null here. Every forwarded property below goes
                // through this getter.
                return _OrderedProductBase = (OrderedProductBase)GetPropertyValue("OrderedProductBase", _OrderedProductBase, IDOrderedProductBase);
            }
            set
            {
                _OrderedProductBase = (OrderedProductBase)SetProperty(_OrderedProductBase, value, ref _Attributes.IDOrderedProductBase, value != null ? value.IDOrderedProductBase : int.MinValue);
            }
        }

        #endregion
        #region Order

        private Order _Order = null;

        [ExchangeAttrs(true)]
        public Order Order
        {
            get
            {
                // Lazy load by IDOrder. The reservation methods compare the order's CreatedOn with
                // the product's ReservedFixedOn date.
                return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
            }
            set
            {
                // A line cannot be detached from its order: assigning null throws
                // OrderMissingException before anything is changed.
                if (value == null)
                {
                    throw new OrderMissingException("OrderDeliveryMethod: Order cannot be empty!");
                }
                _Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue);
            }
        }

        #endregion

        #region ComponentOfOrderedProducts

        /// <summary>
        /// Created on first access with this line as owner. Until then it stays null, and SaveAttrs
        /// and GetPropertiesState skip it.
        /// </summary>
        private ComponentOfOrderedProductCollection _ComponentOfOrderedProducts = null;

        [ExchangeAttrs(true, "OrderedProduct")]
        public ComponentOfOrderedProductCollection ComponentOfOrderedProducts
        {
            get
            {
                if (_ComponentOfOrderedProducts == null)
                {
                    // The collection is bound to this object and named
                    // "ComponentsOfOrderedProduct". Reading the property is enough to create it,
                    // so code that only iterates components still leaves a collection instance
                    // behind.
                    _ComponentOfOrderedProducts = new ComponentOfOrderedProductCollection(_BusinessCore, "ComponentsOfOrderedProduct", this);
                }

                return _ComponentOfOrderedProducts;
            }
        }

        #endregion
        #region OrderedProductCodes

        /// <summary>
        /// Lazily created collection of product codes attached to the line. AddNewProductCode uses
        /// it to avoid duplicates.
        /// </summary>
        private OrderedProductCodeCollection _OrderedProductCodes = null;

        [ExchangeAttrs(true, "OrderedProduct")]
        public OrderedProductCodeCollection OrderedProductCodes
        {
            get
            {
                if (_OrderedProductCodes == null)
                {
                    _OrderedProductCodes = new OrderedProductCodeCollection(_BusinessCore, "OrderedProductCodes", this);
                }

                return _OrderedProductCodes;
            }
        }

        #endregion

        /// <summary>
        /// Opens an existing line by primary key. No base record is created here; it is loaded
        /// later through IDOrderedProductBase.
        /// </summary>
        public OrderedProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }

        /// <summary>
        /// Looks a line up by external id. A new OrderedProductBase is attached only when the base
        /// constructor leaves the object in the INSERTED state, that is, when a new record is being
        /// made.
        /// </summary>
        public OrderedProduct(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {if(_SaveState == EnumSaveState.INSERTED)_OrderedProductBase=new OrderedProductBase(inBusinessCore); }

        /// <summary>
        /// Builds the line from already fetched object data under the given property name.
        /// </summary>
        public OrderedProduct(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        /// <summary>
        /// Default constructor - creates new record in db
        /// </summary>
        public OrderedProduct(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.ORDEREDPRODUCT, inBusinessCore)
        {
            // A brand-new line gets a fresh base record at once, so the forwarded properties can
            // be set before the first save.
            _OrderedProductBase = new OrderedProductBase(inBusinessCore);
        }

        /// <summary>
        /// Sets the order after the default constructor has run. A null order therefore throws
        /// OrderMissingException through the Order setter.
        /// </summary>
        internal OrderedProduct(BusinessCore inBusinessCore, Order order)
            : this(inBusinessCore)
        {
            this.Order = order;
        }

        /// <summary>
        /// Overrides MarkAsUpdated only to call the base implementation, with no extra behaviour.
        /// </summary>
        protected override void MarkAsUpdated()
        {
            base.MarkAsUpdated();
        }

        /// <summary>
        /// Hands the backing record to the base class, which works on stored values through this
        /// property.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// The save order matters. The base record is written first, then this object's attributes,
        /// then each child collection that was opened. Collections never touched are skipped, so
        /// unopened children cause no database work.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_OrderedProductBase != null)_OrderedProductBase.Save();
            base.SaveAttrs(CheckVersion);
            if (_ComponentOfOrderedProducts != null) _ComponentOfOrderedProducts.SaveCollection(CheckVersion);
            if (_OrderedURLReferences != null) _OrderedURLReferences.SaveCollection(CheckVersion);
            if (_OrderedProductCodes != null) _OrderedProductCodes.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Starts from the base class state and adds the base record and the three child
        /// collections to the save infos.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState saveState = base.GetPropertiesState();

            // Any child whose state is not UNCHANGED forces the result to INSERTED, whatever the
            // base state was. Example: base UPDATED, base record UNCHANGED, codes UPDATED gives
            // INSERTED, while all-UNCHANGED children keep UPDATED.
            saveState = (WriteSinglePropertyToSaveInfos(_OrderedProductBase, "OrderedProductBase") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.INSERTED);
            saveState = (WriteCollectionToSaveInfos(_ComponentOfOrderedProducts, "ComponentOfOrderedProducts") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.INSERTED);
            saveState = (WriteCollectionToSaveInfos(_OrderedURLReferences, "OrderedURLReferences") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.INSERTED);
            saveState = (WriteCollectionToSaveInfos(_OrderedProductCodes, "OrderedProductCodes") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.INSERTED);

            return saveState;
        }
        /// <summary>
        /// Returning false tells the base class that this object need not be dropped from the cache
        /// after an insert.
        /// </summary>
        protected override bool IsRemoveFromCacheOnInsertNeeded()
        {
            return false;
        }

        #region business methods

        /// <summary>
        /// Adds new component
        /// </summary>
        /// <returns></returns>
        public ComponentOfOrderedProduct AddNewComponent()
        {
            // The component is built with this line as its parent and then added to the lazily
            // created collection, so it is saved with the next SaveAttrs.
            ComponentOfOrderedProduct newComponent = new ComponentOfOrderedProduct(_BusinessCore, this);

            ComponentOfOrderedProducts.Add(newComponent);
            return newComponent;
        }

        /// <summary>
        /// Adds new code if does not exist
        /// </summary>
        /// <param name="codeInProduct"></param>
        /// <returns></returns>
        public OrderedProductCode AddNewProductCode(CodeInProduct codeInProduct)
        {
            // De-duplication: if a code for this CodeInProduct is already attached, that instance
            // is returned and nothing new is added.
            OrderedProductCode orderedProductCode = OrderedProductCodes.FindByCodeInProduct(codeInProduct);
            if (orderedProductCode == null)
            {
                // Creates the code bound to this line with its trailing flag set to true, and
                // appends it to the collection.
                orderedProductCode = new OrderedProductCode(_BusinessCore, this, codeInProduct, true);
                OrderedProductCodes.Add(orderedProductCode);
            }

            return orderedProductCode;
        }

        #endregion

        #region SwitchedProperties

        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                // Name and the other properties in this region store nothing on the line itself.
                // They read and write the OrderedProductBase, which is loaded first if it is not
                // cached.
                return this.OrderedProductBase.ProductNameForCust;
            }
            set
            {
                this.OrderedProductBase.ProductNameForCust = value;
            }
        }
        [ExchangeAttrs(true)]
        public string NameForMerch
        {
            get
            {
                return this.OrderedProductBase.ProductNameForMerch;
            }
            set
            {
                this.OrderedProductBase.ProductNameForMerch = value;
            }
        }

        /// <summary>
        /// Gives the total price as text with a dot as the decimal separator, whatever the current
        /// culture.
        /// </summary>
        public string GoogleAllPiecesPrice
        {
            get
            {
                // Example: in a culture that writes 12,5 the result is "12.5". The number is not
                // padded to two decimals, although the NOT_LOADED fallback is "0.00".
                if (AllPiecesPrice != (double)EnumProperties.NOT_LOADED)
                    return AllPiecesPrice.ToString().Replace(",", ".");
                else
                    return "0.00";
            }
        }

        [ExchangeAttrs(true)]
        public string MeasurementUnit
        {
            get
            {
                return this.OrderedProductBase.MeasurementUnit;
            }
            set
            {
                this.OrderedProductBase.MeasurementUnit = value;
            }
        }

        [ExchangeAttrs(true)]
        public string EAN
        {
            get
            {
                return this.OrderedProductBase.EAN;
            }
            set
            {
                this.OrderedProductBase.EAN = value;
            }
        }
        [ExchangeAttrs(true)]
        public string ProductNo
        {
            get
            {
                return this.OrderedProductBase.ProductNo;
            }
            set
            {
                this.OrderedProductBase.ProductNo = value;
            }
        }

        [ExchangeAttrs(true)]
        public string UserField1
        {
            get
            {
                return this.OrderedProductBase.UserField1;
            }
            set
            {
                this.OrderedProductBase.UserField1 = value;
            }
        }
        [ExchangeAttrs(true)]
        public string UserField2
        {
            get
            {
                return this.OrderedProductBase.UserField2;
            }
            set
            {
                this.OrderedProductBase.UserField2 = value;
            }
        }
        [ExchangeAttrs(true)]
        public string UserField3
        {
            get
            {
                return this.OrderedProductBase.UserField3;
            }
            set
            {
                this.OrderedProductBase.UserField3 = value;
            }
        }

        [ExchangeAttrs(true)]
        public string IDES2
        {
            get
            {
                return this.OrderedProductBase.IDES2;
            }
            set
            {
                this.OrderedProductBase.IDES2 = value;
            }
        }

        [ExchangeAttrs(true)]
        public string ESData
        {
            get
            {
                return this.OrderedProductBase.ESData;
            }
            set
            {
                this.OrderedProductBase.ESData = value;
            }
        }
        [ExchangeAttrs(true)]
        public string CatalogueNumber
        {
            get
            {
                return this.OrderedProductBase.CatalogueNumber;
            }
            set
            {
                this.OrderedProductBase.CatalogueNumber = value;
            }
        }
        [ExchangeAttrs(true)]
        public double VATRateValue
        {
            get
            {
                return this.OrderedProductBase.VATRateValue;
            }
            set
            {
                this.OrderedProductBase.VATRateValue = value;
            }
        }
        [ExchangeAttrs(true)]
        public VATRate VATRate
        {
            get
            {
                return this.OrderedProductBase.VATRate;
            }
            set
            {
                this.OrderedProductBase.VATRate = value;
            }
        }
        [ExchangeAttrs(true)]
        public double CataloguePrice
        {
            get
            {
                return this.OrderedProductBase.CataloguePrice;
            }
            set
            {
                this.OrderedProductBase.CataloguePrice = value;
            }
        }
        [ExchangeAttrs(true)]
        public double CataloguePriceWithVAT
        {
            get
            {
                return this.OrderedProductBase.CataloguePriceWithVAT;
            }
            set
            {
                this.OrderedProductBase.CataloguePriceWithVAT = value;
            }
        }
        [ExchangeAttrs(true)]
        public string IDES
        {
            get
            {
                return this.OrderedProductBase.IDES;
            }
            set
            {
                this.OrderedProductBase.IDES = value;
            }
        }

        /// <summary>
        /// The Base-prefixed quantities and prices come from the base record and are separate from
        /// this line's own Pieces and price fields.
        /// </summary>
        [ExchangeAttrs(true)]
        public double BasePieces
        {
            get
            {
                return this.OrderedProductBase.Pieces;
            }
            set
            {
                this.OrderedProductBase.Pieces = value;
            }
        }
        [ExchangeAttrs(true)]
        public double BasePiecePrice
        {
            get
            {
                return this.OrderedProductBase.PiecePrice;
            }
            set
            {
                this.OrderedProductBase.PiecePrice = value;
            }
        }
        [ExchangeAttrs(true)]
        public double BasePiecePriceWithVAT
        {
            get
            {
                return this.OrderedProductBase.PiecePriceWithVAT;
            }
            set
            {
                this.OrderedProductBase.PiecePriceWithVAT = value;
            }
        }
        [ExchangeAttrs(true)]
        public double BaseAllPiecesPrice
        {
            get
            {
                return this.OrderedProductBase.AllPiecesPrice;
            }
            set
            {
                this.OrderedProductBase.AllPiecesPrice = value;
            }
        }
        [ExchangeAttrs(true)]
        public double BaseAllPiecesPriceWithVAT
        {
            get
            {
                return this.OrderedProductBase.AllPiecesPriceWithVAT;
            }
            set
            {
                this.OrderedProductBase.AllPiecesPriceWithVAT = value;
            }
        }
        
        /// <summary>
        /// Passes through the property collection owned by the base record, so changes to it are
        /// saved when the base record is saved.
        /// </summary>
        [ExchangeAttrs(true, "OrderedProductBase", "")]
        public DecidedProductPropertyCollection DecidedProductProperties
        {
            get
            {
                return OrderedProductBase.DecidedProductProperties;
            }
        }

        #endregion

        #region ExtraPays

        /// <summary>
        /// Total of one extra-pay kind, read from a sum member of the base record's ExtraPayXml. No
        /// calculation happens here.
        /// </summary>
        public virtual double SettlingExtraPay
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum_101;
            }
        }
        public virtual double SettlingExtraPayWithVat
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat_101;
            }
        }
        public virtual double UnitSettlingExtraPay
        {
            get
            {
                // Linear search of the extra-pay entries. The first entry of the SETTLING_EXTRAPAY
                // type wins, and 0 is returned when there is none or the list is empty. The other
                // Unit properties below use the same search with their own type.
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.SETTLING_EXTRAPAY)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].Value;
                    }
                }
                return 0;
            }
        }
        public virtual double UnitSettlingExtraPayWithVat
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    // Same search as UnitSettlingExtraPay, but it returns the with-VAT value of
                    // the first matching entry.
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.SETTLING_EXTRAPAY)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                    }
                }
                return 0;
            }
        }

        public virtual double AuthorExtraPay
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum_102;
            }
        }
        public virtual double AuthorExtraPayWithVat
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat_102;
            }
        }
        public virtual double UnitAuthorExtraPay
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    // First AUTHOR_EXTRAPAY entry decides the unit value, 0 if absent.
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.AUTHOR_EXTRAPAY)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].Value;
                    }
                }
                return 0;
            }
        }
        public virtual double UnitAuthorExtraPayWithVat
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.AUTHOR_EXTRAPAY)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                    }
                }
                return 0;
            }
        }

        public virtual double UserExtraPay1
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum_103;
            }
        }
        public virtual double UserExtraPayWithVat1
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat_103;
            }
        }
        public virtual double UnitExtraPay1
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    // Unit value of the first USER_EXTRAPAY1 entry, 0 if absent. The totals for
                    // user extra pays come from separate sum members instead.
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY1)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].Value;
                    }
                }
                return 0;
            }
        }
        public virtual double UnitExtraPayWithVat1
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY1)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                    }
                }
                return 0;
            }
        }

        public virtual double UnitExtraPay2
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    // Unit values for USER_EXTRAPAY2 and USER_EXTRAPAY3 exist as searches only.
                    // Their totals are UserExtraPay2 and UserExtraPay3 further down.
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY2)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].Value;
                    }
                }
                return 0;
            }
        }
        public virtual double UnitExtraPayWithVat2
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY2)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                    }
                }
                return 0;
            }
        }

        public virtual double UnitExtraPay3
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY3)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].Value;
                    }
                }
                return 0;
            }
        }
        public virtual double UnitExtraPayWithVat3
        {
            get
            {
                for (int i = 0; i < this.OrderedProductBase.ExtraPayXml.Count; i++)
                {
                    if (this.OrderedProductBase.ExtraPayXml[i].IDExtraPayType == (int)Quaretix.InShop.MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY3)
                    {
                        return this.OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                    }
                }
                return 0;
            }
        }
        public virtual double UserExtraPay2
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum_104;
            }
        }
        public virtual double UserExtraPayWithVat2
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat_104;
            }
        }
        public virtual double UserExtraPay3
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum_105;
            }
        }
        public virtual double UserExtraPayWithVat3
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat_105;
            }
        }

        /// <summary>
        /// Overall extra-pay totals, taken from ExtraPayXml's Sum and SumWithVat members.
        /// </summary>
        public virtual double TotalExtraPay
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.Sum;
            }
        }
        public virtual double TotalExtraPayWithVat
        {
            get
            {
                return this.OrderedProductBase.ExtraPayXml.SumWithVat;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Shipping weight of the whole line, or NOT_LOADED when the product cannot be found.
        /// </summary>
        public double Weight
        {
            get
            {
                if (this.Product != null)
                {
                    // Packing weight is preferred. The plain weight is used when the packing
                    // weight is zero or negative, and the delivery settings' minimum when both are
                    // zero or negative.
                    double weight = this.Product.PackingWeight <= 0 ? this.Product.Weight : this.Product.PackingWeight;

                    if (weight <= 0) weight = _BusinessCore.DeliverySettings.MinimalPackingWeight;
                    // Example: PackingWeight 0, Weight 0.4 and Pieces 3 give 1.2; with both
                    // weights 0 and a minimum of 0.5, the result is 1.5.
                    return this.Pieces * weight;
                }
                else return (double)EnumProperties.NOT_LOADED;
            }
        }

        /// <summary>
        /// Reserves stock for this.Pieces of the product in the base record's storeroom, and for
        /// each component scaled by the line quantity. This overload reads this.Order.CreatedOn
        /// without a null test on the order.
        /// </summary>
        public void AddToReservedAmount(bool asAfterOrder)
        {
            if (this.Product != null && Product.ReservedFixedOn <= this.Order.CreatedOn)//Add to reseved amount only if Amount was fixed
            {
                this.Product.AddToReservedAmount(this.Pieces, asAfterOrder, this.OrderedProductBase.Storeroom);
            }
            if (ComponentOfOrderedProducts != null)
            {
                // Example: a component with Pieces 2 on a line with Pieces 3 reserves 6. Each
                // component uses its own base record's storeroom, or null when it has no base
                // record.
                foreach (ComponentOfOrderedProduct component in ComponentOfOrderedProducts)
                {
                    Storeroom storeroom = null;
                    if (component.OrderedProductBase != null) storeroom = component.OrderedProductBase.Storeroom;
                    if (component.Product != null && component.Product.ReservedFixedOn <= this.Order.CreatedOn) //Add to reseved amount only if Amount was fixed
                        component.Product.AddToReservedAmount(component.Pieces * this.Pieces, asAfterOrder, storeroom);
                }
            }
        }

        /// <summary>
        /// Undoes a reservation by calling AddToReservedAmount with negated quantities. The same
        /// ReservedFixedOn test decides which products are touched, so the same pieces are released
        /// that were reserved.
        /// </summary>
        public void RemoveFromReservedAmount(bool asAfterOrder)
        {
            // Here the order is tested for null before the main product is adjusted.
            if (this.Product != null && this.Order != null && Product.ReservedFixedOn <= this.Order.CreatedOn)//Add to reseved amount only if Amount was fixed
                this.Product.AddToReservedAmount(-this.Pieces, asAfterOrder, this.OrderedProductBase.Storeroom);
            if (ComponentOfOrderedProducts != null)
            {
                foreach (ComponentOfOrderedProduct component in ComponentOfOrderedProducts)
                {
                    Storeroom storeroom = null;
                    if (component.OrderedProductBase != null) storeroom = component.OrderedProductBase.Storeroom;
                    if (component.Product != null && component.Product.ReservedFixedOn <= this.Order.CreatedOn) //Add to reseved amount only if Amount was fixed
                        component.Product.AddToReservedAmount(-component.Pieces * this.Pieces, asAfterOrder, storeroom);
                }
            }
        }

        /// <summary>
        /// Like the first overload, but the caller gives the quantity. Components are scaled by
        /// that quantity rather than by this.Pieces.
        /// </summary>
        public void AddToReservedAmount(double pieces, bool asAfterOrder)
        {
            if (this.Product != null && this.Order != null && Product.ReservedFixedOn <= this.Order.CreatedOn)//Add to reseved amount only if Amount was fixed
                this.Product.AddToReservedAmount(pieces, asAfterOrder, this.OrderedProductBase.Storeroom);
            if (ComponentOfOrderedProducts != null)
            {
                foreach (ComponentOfOrderedProduct component in ComponentOfOrderedProducts)
                {
                    // Components here reserve in the component's own storeroom, as the other two
                    // methods do.
                    Storeroom storeroom = null;
                    if (component.OrderedProductBase != null) storeroom = component.OrderedProductBase.Storeroom;
                    if (component.Product != null && component.Product.ReservedFixedOn <= this.Order.CreatedOn) //Add to reseved amount only if Amount was fixed
                        component.Product.AddToReservedAmount(component.Pieces * pieces, asAfterOrder, storeroom);
                }
            }
        }

        #endregion

        /// <summary>
        /// Lazily created collection of URL references for this line. It is saved by SaveAttrs only
        /// once it has been opened.
        /// </summary>
        private OrderedURLReferenceCollection _OrderedURLReferences;

        public OrderedURLReferenceCollection OrderedURLReferences
        {
            get
            {
                if (_OrderedURLReferences == null)
                {
                    // The collection type created is
                    // OrderedURLReferenceCollectionForOrderedProduct, bound to this line.
                    _OrderedURLReferences = new OrderedURLReferenceCollectionForOrderedProduct(_BusinessCore, "OrderedURLReferences", this);
                }

                return _OrderedURLReferences;
            }
        }

        /// <summary>
        /// Vytvori nove URLReference, kopii predaneho URLReference a prida ji do seznamu.
        /// Pouziva se pro stahovani pri poplatku
        /// </summary>
        /// <param name="urlReference"></param>
        public void AddUrlReferenceCopy(URLReference urlReference)
        {
            // The copy is a separate URLReference with the source's data. The fresh GUID and the
            // reassigned ISObject keep it apart from the source.
            URLReference newUrlReference = new URLReference(_BusinessCore);
            urlReference.CloneItem(newUrlReference);
            newUrlReference.Guid = Guid.NewGuid().ToString();
            newUrlReference.ISObject = this.ISObject;

            OrderedURLReference newOrderedURLReference = new OrderedURLReference(_BusinessCore);

            newOrderedURLReference.OrderedProduct = this;
            newOrderedURLReference.URLReference = newUrlReference;
            // Each copy gets its own check code. Nothing is written here; the new link is saved
            // with this line's child collections.
            newOrderedURLReference.GenerateNewCheckCode();

            // An expiry is set only for a positive day limit, counted from the current local time.
            // Otherwise ValidTo keeps whatever the new object starts with.
            if (urlReference.LimitAccessDays > 0)
                newOrderedURLReference.ValidTo = DateTime.Now.AddDays(urlReference.LimitAccessDays);

            OrderedURLReferences.Add(newOrderedURLReference);

        }

        /// <summary>
        /// Uses the product's ReferID when the product resolves, and the base class value when the
        /// Product getter returns null.
        /// </summary>
        public override string ReferID
        {
            get
            {
                if (this.Product != null) return this.Product.ReferID;
                return base.ReferID;
            }
        }

        #region data exchange for orders
        /// <summary>
        /// Converts this line's money values into another currency by multiplying each by rate and
        /// rounding to targetCurrency. Pieces and PriceInPoints are not touched.
        /// </summary>
        internal void MultiplyPricesWithRate(double rate, Currency targetCurrency)
        {
            // The fields are assigned directly on _Attributes instead of through the property
            // setters, so CheckAttributes is called once up front.
            CheckAttributes();
            _Attributes.PiecePrice = roundPrice(_Attributes.PiecePrice * rate, targetCurrency);
            _Attributes.PiecePriceWithVAT = roundPrice(_Attributes.PiecePriceWithVAT * rate, targetCurrency);
            _Attributes.AllPiecesPrice = roundPrice(_Attributes.AllPiecesPrice * rate, targetCurrency);
            _Attributes.AllPiecesPriceWithVAT = roundPrice(_Attributes.AllPiecesPriceWithVAT * rate, targetCurrency);

            // Discounts are converted only when a value is loaded. This keeps the NOT_LOADED
            // sentinel from being multiplied into a bogus number. The with-VAT discount follows
            // the check made on the plain discount.
            if(_Attributes.OtherDiscountsValue != (double)EnumProperties.NOT_LOADED)
            {
                _Attributes.OtherDiscountsValue = roundPrice(_Attributes.OtherDiscountsValue * rate, targetCurrency);
                _Attributes.OtherDiscountsValueWithVat = roundPrice(_Attributes.OtherDiscountsValueWithVat * rate, targetCurrency);
            }
            // The base record's prices are converted last by its own MultiplyPricesWithRate with
            // the same rate and currency.
            OrderedProductBase.MultiplyPricesWithRate(rate, targetCurrency);
        }

        private double roundPrice(double value, Currency currency)
        {
            // Rounds with the price module's ROUND mode for the given currency.
            return Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundPrice(true, Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType.ROUND, currency, value);
        }
        #endregion

        //vrati sazbu dane, ktera je v tomto orderedproductu nejvyssi. (zkouma tez vsechny komponenty)
        //to se pouziva pro vypocet, kdyz je prepravce i v jine zemi nez v cr, pak se pouziva nejvyssi vat sazba ze vsech v kosiku pro vypocet vat sazby ve strede
        internal VATRate GetMaxVATRate(Country country)
        {
            // Starts from the line's own rate and value. A component replaces it only when its
            // rate is strictly higher, so on ties the earlier rate is kept. Example: own 15 and
            // components 21, 21 give the first component's 21.
            VATRate result = this.VATRate;
            double resultValue = this.VATRateValue;

            for (int i = 0; i < ComponentOfOrderedProducts.Count; i++)
            {
                ComponentOfOrderedProduct component = ComponentOfOrderedProducts[i];
                if (component.VatRateValue > resultValue)
                {
                    result = component.VatRate;
                    resultValue = component.VatRateValue;
                }
            }

            return result;
        }

        internal bool IsFreeShipping()
        {
            // True when the product itself ships free, or when the line was bought for points and
            // the price module grants free shipping for such products.
            return this.Product.FreeShipping || (BuyedForPoints && _BusinessCore.PriceModule.FreeShippingForProductForPoints);
        }
    }

    /// <summary>
    /// Represents collection of ordered items in Order
    /// </summary>
    public class OrderedProductCollection : BasicCollection
    {
        public OrderedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public OrderedProductCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }
        public OrderedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Items are returned by GetObject and cast to OrderedProduct.
        /// </summary>
        public OrderedProduct this[int index]
        {
            get
            {
                return (OrderedProduct)GetObject(index);
            }
        }

        /// <summary>
        /// Returns valid count of products in collection, meaning, that canceled products are not counted in.
        /// </summary>
        /// <returns></returns>
        public int GetValidCount()
        {
            // Example: five lines with two cancelled give 3. Each item is read through the
            // indexer, so its Cancelled attribute is checked.
            int resultCount = 0;
            for (int i = 0; i < base.Count; i++)
            {
                OrderedProduct item = this[i];
                if (!item.Cancelled) resultCount++;
            }
            return resultCount;
        }
    }

    /// <summary>
    /// Collection of order lines used for exchange. Unlike OrderedProductCollection, it is built
    /// without an owner object and has no GetValidCount.
    /// </summary>
    public class OrderedProductCollectionForExchange : BasicCollection
    {

        public OrderedProductCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public OrderedProductCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }


        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public OrderedProduct this[int index]
        {
            get
            {
                // Cast the same way as in OrderedProductCollection.
                return (OrderedProduct)GetObject(index);
            }
        }
    }

}
