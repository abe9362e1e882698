using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders.OrderProducts;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
    /// <summary>
    /// Class ComponentOfOrderedProduct. 
    /// </summary>
    public class ComponentOfOrderedProduct : BaseBusinessObject {

        private OrderedProduct _OrderedProduct;
        private ComponentOfProduct _ComponentOfProduct;
        private ComponentGroup _ComponentGroup;
        private Product _Product;
        private OrderedProductBase _OrderedProductBase;

        #region Atributy
        /// <summary>
		/// Hodnota klíčového pole tabulky dbComponentOfOrderedProduct.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  int IDComponentOfOrderedProduct {
		get {
			return _Attributes.IDComponentOfOrderedProduct;
		}
	}

        /// <summary>
        /// GUID prvku, používá se pro exchange
        /// </summary>
        [ExchangeAttrs(true)]
        public string Guid {
            get {

                // The attribute may be unloaded when the object was created from a primary key
                // alone, so the check comes before reading the field.
                CheckAttributes("Guid");

                return _Attributes.Guid;
            }
            set {
                // SetAttrribute receives the field by reference and its result is stored back, so
                // the attribute keeps the value it returns and the object can register the change
                // for saving.
                _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value);
            }
        }


        /// <summary>
        /// Jméno složky pro zobrazení na faktuře.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public string ComponentGroupNameForMerch {
            get {

                CheckAttributes("ComponentGroupNameForMerch");

                return _Attributes.ComponentGroupNameForMerch;
            }
            set {
                _Attributes.ComponentGroupNameForMerch =
                    SetAttrribute(ref _Attributes.ComponentGroupNameForMerch, value);
            }
        }


        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbVATRate.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  double VatRateValue	{
		set {
            // The value is kept on the shared OrderedProductBase, not on this object's own
            // attributes, so it is saved by SaveAttrs through OrderedProductBase.Save.
            OrderedProductBase.VATRateValue = value;
		}
		get {
            // Reading goes through the OrderedProductBase property, which may load the base record
            // by IDOrderedProductBase on first access.
            return OrderedProductBase.VATRateValue;
		}
	}

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public double Pieces {
            set {
                // Pieces, prices and names are held only on OrderedProductBase; this object copies
                // none of them, so two components sharing one base record see each other's
                // changes.
                OrderedProductBase.Pieces = value;
            }
            get {
                return OrderedProductBase.Pieces;
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public double PiecePrice {
            set {
                OrderedProductBase.PiecePrice = value;
            }
            get {
                return OrderedProductBase.PiecePrice;
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public double PiecePriceWithVAT {
            set {
                OrderedProductBase.PiecePriceWithVAT = value;
            }
            get {
                return OrderedProductBase.PiecePriceWithVAT;
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public double AllPiecesPrice {
            set {
                OrderedProductBase.AllPiecesPrice = value;
            }
            get {
                return OrderedProductBase.AllPiecesPrice;
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public double AllPiecesPriceWithVAT {
            set {
                OrderedProductBase.AllPiecesPriceWithVAT = value;
            }
            get {
                return OrderedProductBase.AllPiecesPriceWithVAT;
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public string CatalogueNumber {
            set {
                OrderedProductBase.CatalogueNumber = value;
            }
            get {
                return OrderedProductBase.CatalogueNumber;
            }
        }

        /// <summary>
        /// EAN kód vybraného produktu.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        [ExchangeAttrs(true)]
        public string EAN {
            set {
                OrderedProductBase.EAN = value;
            }
            get {
                return OrderedProductBase.EAN;
            }
        }

        /// <summary>
		/// Číslo produktu.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
        [ExchangeAttrs(true)]
        public string ProductNo {
            set {
                OrderedProductBase.ProductNo = value;
            }
            get {
                return OrderedProductBase.ProductNo;
            }
        }

        /// <summary>
		/// Uživatelské pole 1.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
        [ExchangeAttrs(true)]
        public string UserField1 {
            set {
                OrderedProductBase.UserField1 = value;
            }
            get {
                return OrderedProductBase.UserField1;
            }
        }

        /// <summary>
        /// Uživatelské pole 2.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        [ExchangeAttrs(true)]
        public string UserField2 {
            set {
                OrderedProductBase.UserField2 = value;
            }
            get {
                return OrderedProductBase.UserField2;
            }
        }

        /// <summary>
        /// Uživatelské pole 3.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        [ExchangeAttrs(true)]
        public string UserField3 {
            set {
                OrderedProductBase.UserField3 = value;
            }
            get {
                return OrderedProductBase.UserField3;
            }
        }

        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  string IDES	{
		set {
            OrderedProductBase.IDES = value;
		}
		get {
            return OrderedProductBase.IDES;
		}
	}

        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  string IDES2	{
		set {
            OrderedProductBase.IDES2 = value;
		}
		get {
            return OrderedProductBase.IDES2;
		}
	}

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public string ESData
        {
            set
            {
                OrderedProductBase.ESData = value;
            }
            get
            {
                return OrderedProductBase.ESData;
            }
        }

        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  string NameForMerch	{
		set {
            // NameForMerch maps to ProductNameForMerch on the base record, while Name below maps
            // to ProductNameForCust.
            OrderedProductBase.ProductNameForMerch = value;
		}
		get {
            return OrderedProductBase.ProductNameForMerch;
		}
	}

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public VATRate VatRate {
            set {
                OrderedProductBase.VATRate = value;
            }
            get {
                return OrderedProductBase.VATRate;
            }
        }

        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  string Name	{
		set {
            OrderedProductBase.ProductNameForCust = value;
		}
		get {
            return OrderedProductBase.ProductNameForCust;
		}
	}

        /// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProductBase.
        /// </summary>
	/// <value ></value>
	/// <remarks >
	/// </remarks >
	public  string MeasurementUnit	{
		set {
            OrderedProductBase.MeasurementUnit = value;
		}
		get {
            return OrderedProductBase.MeasurementUnit;
        }
	}

        /// <summary>
        /// ComponentGroupName and ComponentGroupNameForCust read and write the same attribute, so
        /// setting either changes both.
        /// </summary>
        public string ComponentGroupName {
            get {

                CheckAttributes("ComponentGroupNameForCust");

                return _Attributes.ComponentGroupNameForCust;
            }
            set {
                _Attributes.ComponentGroupNameForCust =
                    SetAttrribute(ref _Attributes.ComponentGroupNameForCust, value);
            }
        }

		/// <summary>
		/// Jméno složky pro zobrazení.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  string ComponentGroupNameForCust {
			get {

                CheckAttributes("ComponentGroupNameForCust");

                return _Attributes.ComponentGroupNameForCust;
			}
			set {
				_Attributes.ComponentGroupNameForCust =
					SetAttrribute(ref _Attributes.ComponentGroupNameForCust, value);
			}
		}

		/// <summary>
		/// Klíč do tabulky dbOrderedProductBase.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  int IDOrderedProductBase {
			get {

                CheckAttributes("IDOrderedProductBase");

                return _Attributes.IDOrderedProductBase;
			}
			set {
				_Attributes.IDOrderedProductBase =
					SetAttrribute(ref _Attributes.IDOrderedProductBase, value);
			}
		}

		/// <summary>
		/// Klíč do tabulky dbOrderedProduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  int IDOrderedProduct {
			get {

                CheckAttributes("IDOrderedProduct");

                return _Attributes.IDOrderedProduct;
			}
			set {
				_Attributes.IDOrderedProduct =
					SetAttrribute(ref _Attributes.IDOrderedProduct, value);
			}
		}

		/// <summary>
		/// Klíč do tabulky dbComponentGroup.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  int IDComponentGroup {
			get {

                CheckAttributes("IDComponentGroup");

                return _Attributes.IDComponentGroup;
			}
			set {
				_Attributes.IDComponentGroup =
					SetAttrribute(ref _Attributes.IDComponentGroup, value);
			}
		}

		/// <summary>
		/// Klíč do tabulky dbComponentOfProduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  int IDComponentOfProduct {
			get {

                CheckAttributes("IDComponentOfProduct");

                return _Attributes.IDComponentOfProduct;
			}
			set {
				_Attributes.IDComponentOfProduct =
					SetAttrribute(ref _Attributes.IDComponentOfProduct, value);
			}
		}

		/// <summary>
		/// Klíč do tabulky dbPproduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  int IDProduct {
			get {

                CheckAttributes("IDProduct");

                return _Attributes.IDProduct;
			}
			// Only code in this assembly can set the product key; outside code sees it read-only.
			internal set {
				_Attributes.IDProduct =
					SetAttrribute(ref _Attributes.IDProduct, value);
			}
		}

		/// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  OrderedProduct OrderedProduct {
			internal set {
				// SetProperty stores the object and writes its key into IDOrderedProduct; a null
				// value writes Int32.MinValue, which the class uses for a missing key.
				_OrderedProduct = (OrderedProduct)SetProperty(_OrderedProduct,
					value, ref _Attributes.IDOrderedProduct, value != null ? value.IDOrderedProduct : Int32.MinValue);
			}
			get {
				// The cached object is returned when present; otherwise it is resolved from
				// IDOrderedProduct and the result is cached in the field.
				return _OrderedProduct = (OrderedProduct)GetPropertyValue("OrderedProduct",
					_OrderedProduct, IDOrderedProduct);
			}
		}

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbOrderedProduct.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public OrderedProductBase OrderedProductBase {
            internal set {
                // Assigning a base object also writes its IDOrderedProductBase into this object's
                // attributes, keeping key and cached object in step.
                _OrderedProductBase = (OrderedProductBase)SetProperty(_OrderedProductBase,
                    value, ref _Attributes.IDOrderedProductBase, value != null ? value.IDOrderedProductBase : Int32.MinValue);
            }
            get {
                return _OrderedProductBase = (OrderedProductBase)GetPropertyValue("OrderedProductBase",
                    _OrderedProductBase, IDOrderedProductBase);
            }
        }

        /// <summary>
        /// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbComponentOfProduct.
        /// </summary>
        /// <value ></value>
        /// <remarks >
        /// </remarks >
        public ComponentOfProduct ComponentOfProduct {
            set {
                // This setter is public, unlike those for OrderedProduct, OrderedProductBase and
                // Product, so any caller may relink the component definition.
                _ComponentOfProduct = (ComponentOfProduct)SetProperty(_ComponentOfProduct,
                    value, ref _Attributes.IDComponentOfProduct, value != null ? value.IDComponentOfProduct : Int32.MinValue);
            }
            get {
                return _ComponentOfProduct = (ComponentOfProduct)GetPropertyValue("ComponentOfProduct",
                    _ComponentOfProduct, IDComponentOfProduct);
            }
        }

		/// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbComponentGroup.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  ComponentGroup ComponentGroup {
			set {
				_ComponentGroup = (ComponentGroup)SetProperty(_ComponentGroup,
					value, ref _Attributes.IDComponentGroup, value != null ? value.IDComponentGroup : Int32.MinValue);
			}
			get {
				return _ComponentGroup = (ComponentGroup)GetPropertyValue("ComponentGroup",
					_ComponentGroup, IDComponentGroup);
			}
		}


		/// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbPproduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public  Product Product {
			get {
				return _Product = (Product)GetPropertyValue("Product",
					_Product, IDProduct);
			}
			internal set {
				_Product = (Product)SetProperty(_Product,
					value, ref _Attributes.IDProduct, value != null ? value.IDProduct : Int32.MinValue);
			}
		}
		#endregion



		#region Atributy

		/// <summary>
		/// All persisted fields of this object live here; the field initialiser runs before any
		/// constructor body, so constructors may write to it.
		/// </summary>
		private ComponentOfOrderedProductAttributes _Attributes = 
			new ComponentOfOrderedProductAttributes();

		/// <summary>
		/// Atributy pro zapsání/načtení z databáze - to co má BusinessObject, je pouze jeho obal
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// Spolupracuje s Datalayer.
		/// </remarks >
		protected override BaseAttributes Attributes {
			get {
				return _Attributes;
			}
		}
		#endregion


        #region konstruktory
        /// <summary>
		/// Ini
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="PrimaryKey"></param>
		/// <remarks >
		/// </remarks >
		public ComponentOfOrderedProduct(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}


		/// <summary>
		/// Történie konstruktor.
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="Data"></param>
		/// <param name="Property"></param>
		/// <remarks ></remarks>
		public ComponentOfOrderedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

        /// <summary>
        /// Konstruktor pokud se načítá více obejktů ze sdruženého seskupení.
        /// </summary>
        /// <param name="inBusinessCore">Objekt BusinessCore.</param>
        /// <param name="propertyInfos">Atributy.</param>
        /// <param name="KeyObjects">Objekty ze sdruženého seskupení.</param>
        public ComponentOfOrderedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) {

            // Only a newly inserted object gets a fresh base record and Guid; loaded objects keep
            // what the store holds.
            if (SaveState == EnumSaveState.INSERTED) {
                _OrderedProductBase = new OrderedProductBase(inBusinessCore);
                _Attributes.Guid = System.Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Konstruktor pokud se načítá více obejktů ze sdruženého seskupení.
        /// </summary>
        /// <param name="inBusinessCore">Objekt BusinessCore.</param>
        /// <param name="propertyInfos">Atributy.</param>
        /// <param name="KeyObjects">Objekty ze sdruženého seskupení.</param>
        public ComponentOfOrderedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {

			if ( SaveState == EnumSaveState.INSERTED ) {
                _Attributes.Guid = System.Guid.NewGuid().ToString();
				_OrderedProductBase = new OrderedProductBase(inBusinessCore);
			}
		}


		//================================================================
        public ComponentOfOrderedProduct(BusinessCore inBusinessCore)
            : base(inBusinessCore) {
                
            // Every new object created this way gets its own OrderedProductBase, so the delegating
            // properties never see a null base before one is assigned.
            _OrderedProductBase = new OrderedProductBase(inBusinessCore);
            // A new Guid per instance, for example a 36-character string, identifies the item
            // during exchange.
            _Attributes.Guid = System.Guid.NewGuid().ToString();
        }
  
        //================================================================
        public ComponentOfOrderedProduct( BusinessCore inBusinessCore ,OrderedProduct orderedProduct )
            : this( inBusinessCore ) {

                // Runs after the delegated constructor, so the base record and Guid already exist
                // when the order link is set.
                OrderedProduct = orderedProduct;
        }

        #endregion


        #region SavingAndDelete

        ///<summary>Save object attributes and sub objects property if exists</summary>
        protected override void SaveAttrs(bool CheckVersion) {

            // The base record is saved first so that its key is already known when this object's
            // attributes, holding IDOrderedProductBase, are written.
            OrderedProductBase.Save(CheckVersion);
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Will create SaveInfos from properties, each object in properties collection 
        ///     will determine if he has that SaveInfo, if of course, it has any changes. Better
        ///     way on how to create SaveInfos
        /// </summary>
        protected override EnumSaveState GetPropertiesState() {

            EnumSaveState state = base.GetPropertiesState();

            // If the base record has any change, this object is reported as changed in ATTRIBUTES,
            // even when its own fields are unchanged; otherwise the state from
            // base.GetPropertiesState stands.
            state = (WriteSinglePropertyToSaveInfos(_OrderedProductBase, "OrderedProductBase") == EnumSaveState.UNCHANGED ? state : EnumSaveState.ATTRIBUTES);

            return state;
        }

        #endregion

        #region nove properties pro platebni prikazku a zavozni cenu

        /// <summary>
        /// Celková doplatková cena v selhání na jeden kus.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double SettlingExtraPay {
            get {
                // Reads the total kept by ExtraPayXml; this property computes nothing itself.
                return OrderedProductBase.ExtraPayXml.Sum_101;
            }
        }

        /// <summary>
        /// Celková doplatková cena v selhání na jeden kus v spolu s DPH.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double SettlingExtraPayWithVat {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat_101;
            }
        }

        /// <summary>
        /// Doplatková cena v selhání na jeden kus.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitSettlingExtraPay {
            get {
                // Returns the Value of the first entry of type SETTLING; any later entries of that
                // type are ignored.
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.SETTLING_EXTRAPAY )
                        return OrderedProductBase.ExtraPayXml[i].Value;
                }
                // With no SETTLING entry, including an empty list, the result is zero rather than
                // an error.
                return 0d;
            }
        }

        /// <summary>
        /// Doplatková cena v selhání na jeden kus spolu s DPH.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitSettlingExtraPayWithVat {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.SETTLING_EXTRAPAY )
                        return OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Celková doplatková cena pro autora.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double AuthorExtraPay {
            get {
                return OrderedProductBase.ExtraPayXml.Sum_102;
            }
        }

        /// <summary>
        /// Celková doplatková cena pro autora s DPH.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double AuthorExtraPayWithVat {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat_102;
            }
        }

        /// <summary>
        /// Doplatková cena pro autora na jeden kus.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitAuthorExtraPay {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.AUTHOR_EXTRAPAY )
                        return OrderedProductBase.ExtraPayXml[i].Value;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Doplatková cena pro autora na jeden kus s DPH.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitAuthorExtraPayWithVat {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.AUTHOR_EXTRAPAY )
                        return OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika ze zavozní cenou.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPay1 {
            get {
                return OrderedProductBase.ExtraPayXml.Sum_103;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika spolu s DPH ze zavozní cenou.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPayWithVat1 {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat_103;
            }
        }

        /// <summary>
        /// Doplatková cena zakaznika na jeden kus ze zavozní cenou.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPay1 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY1 )
                        return OrderedProductBase.ExtraPayXml[i].Value;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Jednotková doplatková cena zakaznika na jeden kus s DPH ze zavozní cenou.
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPayWithVat1 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY1 )
                        return OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Jednotková doplatková cena zakaznika na jeden kus spolu s DPH (slev. za min. odber)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPay2 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY2 )
                        return OrderedProductBase.ExtraPayXml[i].Value;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Jednotková cena slevy za minimální odber na jeden kus spolu s DPH (slev. za min. odber)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPayWithVat2 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY2 )
                        return OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Jednotková doplatková cena zakaznika na jeden kus (drobny material)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPay3 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY3 )
                        return OrderedProductBase.ExtraPayXml[i].Value;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Jednotková doplatková cena zakaznika na jeden kus spolu s DPH (drobny material)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UnitExtraPayWithVat3 {
            get {
                for ( int i = 0; i < OrderedProductBase.ExtraPayXml.Count; i++ ) {
                    if ( OrderedProductBase.ExtraPayXml[i].IDExtraPayType ==
                        ( int )MicroCore.Settling.Settlers.EnumSettlers.USER_EXTRAPAY3 )
                        return OrderedProductBase.ExtraPayXml[i].ValueWithVat;
                }
                return 0d;
            }
        }

        /// <summary>
        /// Celková cena slevy za min. odber
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPay2 {
            get {
                return OrderedProductBase.ExtraPayXml.Sum_104;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika spolu s DPH (slev. za min. odber)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPayWithVat2 {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat_104;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika (drobny material)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPay3 {
            get {
                return OrderedProductBase.ExtraPayXml.Sum_105;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika spolu s DPH (drobny material)
        /// </summary>
        /// <value>
        /// </value>
        public virtual double UserExtraPayWithVat3 {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat_105;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika pro uživatele (typy doplatku pro selhání i autora nejsou brane v úvahu)
        /// </summary>
        /// <value></value>
        public virtual double TotalExtraPay {
            get {
                // Sum is the total exposed by ExtraPayXml; which surcharge types it includes is
                // decided there, not here.
                return OrderedProductBase.ExtraPayXml.Sum;
            }
        }

        /// <summary>
        /// Celková doplatková cena zakaznika pro uživatele spolu s DPH (typy doplatku pro selhání i autora nejsou brane v úvahu)
        /// </summary>
        /// <value></value>
        public virtual double TotalExtraPayWithVat {
            get {
                return OrderedProductBase.ExtraPayXml.SumWithVat;
            }
        }

        #endregion

    }


	/// <summary>
	/// Summary description for ComponentOfOrderedProductCollection.
	/// </summary>
	public class ComponentOfOrderedProductCollection : BasicCollection {

		#region konstruktory

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inpBussinessCore">
		/// BusinessCore object
		/// </param>
		/// <param name="inpCollectionProperties">
		/// CollectionProperties object
		/// </param>
		public ComponentOfOrderedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner ) {

		}


		//================================================================
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="inParentCollection">
		/// BasicCollection - rodič
		/// </param>
		public ComponentOfOrderedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) {
		}

		#endregion konstruktory

		internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
			// The collection reports the module ComponentOfOrderedProduct uses; whatever depends on
			// Get_Module uses that module for this collection.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}


		//================================================================
		/// <summary>
		/// Property, přes kterou se vrací objekty v kolekci
		/// </summary>
		/// <param name="index">Index objektu v kolekci</param>
		/// <returns>Objekt na pozici index</returns>
		public ComponentOfOrderedProduct this[int index] {

			get {
				// The cast fails at run time if the collection holds an object of another type.
				return (ComponentOfOrderedProduct)GetObject(index);
			}
		}


	}
}
