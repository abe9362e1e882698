using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
	/// <summary>
	/// Class ComponentOfProduct. 
	/// </summary>
	public class ComponentOfProduct : BaseBusinessObject {

		#region Atributy

		private ComponentOfProductAttributes _Attributes = 
			new ComponentOfProductAttributes();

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

		/// <summary>
		/// Hodnota klíčového pole tabulky dbComponentOfProduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public int IDComponentOfProduct {
			get {
				return _Attributes.IDComponentOfProduct;
			}
		}

		/// <summary>
		/// Prodejní cena.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public double Price {
			get {

                CheckAttributes("Price");

                return _Attributes.Price;
			}
			set {
				_Attributes.Price = SetAttrribute(ref _Attributes.Price, value);
			}
		}


		/// <summary>
		/// Zahrnout do výpočtu hmotnosti komponenty 
		/// (pro dopravu – zda bude komponenta zahrnuta do výpočtu hmotnosti celé sestavy).
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool IncludeInWeightCalculation {
			get {

                CheckAttributes("IncludeInWeightCalculation");

                return _Attributes.IncludeInWeightCalculation;
			}
			set {
				_Attributes.IncludeInWeightCalculation =
					SetAttrribute(ref _Attributes.IncludeInWeightCalculation, value);
			}
		}


		/// <summary>
		/// Nová od verze InShop Pro 5.20. Defaultní hodnota je 0 (žádné slevy). Hodnota 2 (slevy pro
        /// produkty) je u produktů, která v sestavě figurují vždy jako komponenta, na kterou se aplikuje
        /// sleva. Hodnota 1 (slevy pro produkty v sestavě) je produkt, který v sestavě figuruje vždy pouze jako
        /// členská komponenta produktu a na tuto komponentu se aplikuje sleva na kteroukoliv
        /// skupinu produktů. Hodnota 3 (slevy pro produkty v sestavě včetně jejich pojmenovaných skupin)
        /// je produkt, který v sestavě figuruje vždy pouze jako členská komponenta produktu a na
        /// tuto komponentu se aplikuje sleva pouze na stejnou skupinu produktů, ve které se nachází.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public short ComponentDiscountApplyWay {
			get {

                CheckAttributes("ComponentDiscountApplyWay");

                return _Attributes.ComponentDiscountApplyWay;
			}
			set {
				_Attributes.ComponentDiscountApplyWay =
					SetAttrribute(ref _Attributes.ComponentDiscountApplyWay, value);
			}
		}


		/// <summary>
		/// Zaokrouhlení ceny komponenty na jednu nebo dvě desetinná místa. Hodnota 1 zaokrouhlení
        /// komponenty na jedno desetinné místo, hodnota 2 zaokrouhlení komponenty na dvě desetinná místa.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public short PriceRounding {
			get {

                CheckAttributes("PriceRounding");

                return _Attributes.PriceRounding;
			}
			set {
				_Attributes.PriceRounding =
					SetAttrribute(ref _Attributes.PriceRounding, value);
			}
		}


		/// <summary>
		/// Určuje jestli je tato komponenta hromadně součtovaná v sestavě, či nikoliv. 
		/// Hodnota 1 je hromadně, nula nehromadně.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool GroupPart {
			get {
                CheckAttributes("GroupPart");

                return _Attributes.GroupPart;
			}
			set {
				_Attributes.GroupPart = SetAttrribute(ref _Attributes.GroupPart, value);
			}
		}


		/// <summary>
		/// Množství komponenty v sestavě (počet kusů komponenty v sestavě).
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public double Amount {
			get {
                CheckAttributes("Amount");

                // The first read records the current amount as the previous one, so PrevAmount
                // later holds the value from before any change.
                if ( _PrevAmount == null ) _PrevAmount = _Attributes.Amount;
                return _Attributes.Amount;
			}
			set {
                // The prior value is captured before the assignment; once set it is never
                // overwritten, so it keeps the first value seen, e.g. loaded 4, then set to 6 and
                // 8, PrevAmount stays 4.
                if ( _PrevAmount == null ) _PrevAmount = _Attributes.Amount;
				_Attributes.Amount = SetAttrribute( ref _Attributes.Amount, value );
			}
		}

        private double? _PrevAmount;
        public double PrevAmount {
            get {
                if ( _PrevAmount == null ) {
                    // If Amount was never touched, reading it here also sets _PrevAmount, so
                    // PrevAmount then equals the current amount.
                    _PrevAmount = this.Amount;
                }
                return ( double )_PrevAmount;
            }
        }

		/// <summary>
		/// Cena s DPH.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public double PriceWithVAT {
			get {

                // The key checked is spelled "PriceWithVat", which differs in case from the
                // property name.
                CheckAttributes("PriceWithVat");

                return _Attributes.PriceWithVAT;
			}
			set {
				_Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value);
			}
		}


		/// <summary>
		/// Příznak jaká cena se použije. Hodnota 1 (cena se použije zvlášť), 0 (cena se nepoužije nikde tedy ani u sestavy).
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool UseGivenPrice {
			get {

                CheckAttributes("UseGivenPrice");

                return _Attributes.UseGivenPrice;
			}
			set {
				_Attributes.UseGivenPrice =
					SetAttrribute(ref _Attributes.UseGivenPrice, value);
			}
		}


		/// <summary>
		/// Nová od verze InShop Pro 5.20. Určuje, jestli u komponenty produktu se použije ceník členské komponenty produktu nebo ceník celého produktu.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool UseAssemblyPriceList {
			get {

                CheckAttributes("UseAssemblyPriceList");

                return _Attributes.UseAssemblyPriceList;
			}
			set {
				_Attributes.UseAssemblyPriceList =
					SetAttrribute(ref _Attributes.UseAssemblyPriceList, value);
			}
		}


		/// <summary>
		/// Zobrazit komponentu v seznamu komponent.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool ShowInComponentList {
			get {

                CheckAttributes("ShowInComponentList");

                return _Attributes.ShowInComponentList;
			}
			set {
				_Attributes.ShowInComponentList =
					SetAttrribute(ref _Attributes.ShowInComponentList, value);
			}
		}


		/// <summary>
		/// Nová od verze InShop Pro 5.20. Určuje, jaké DPH se použije, jestli DPH členské
        /// komponenty produktu, nebo DPH celého produktu. Nově použítí celého produktu nebo DPH komponenty sestavy.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool UseComponentVATOnAssembly {
			get {

                CheckAttributes("UseComponentVATOnAssembly");

                return _Attributes.UseComponentVATOnAssembly;
			}
			set {
				_Attributes.UseComponentVATOnAssembly =
					SetAttrribute(ref _Attributes.UseComponentVATOnAssembly, value);
			}
		}


		/// <summary>
		/// Nová od InShop Pro 5.20. Určuje, jestli se u produktu má povinně použít parametr serviceProduct=1 na XML, které
        /// se pošle do ERP systému. Nastavení parametru může mít vliv na účtování do správných účtů.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs( true )]
		public bool ForceAssemblyAsService {
			get {

                CheckAttributes("ForceAssemblyAsService");

                return _Attributes.ForceAssemblyAsService;
			}
			set {
				_Attributes.ForceAssemblyAsService =
					SetAttrribute(ref _Attributes.ForceAssemblyAsService, value);
			}
		}


		/// <summary>
		/// Klíč do tabulky dbPproduct (Zkratka IDProductAssembly, protože NHibernate OQL neumožňoval použít klíč),
		/// dbPProductAssembly je použito pro materialy.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public int IDProductAssembly {
			get {
                CheckAttributes("IDProductAssembly");

                return _Attributes.IDProductAssembly;
			}
			protected set {
				_Attributes.IDProductAssembly = SetAttrribute(ref _Attributes.IDProductAssembly, value);
			}
		}


		/// <summary>
		/// Klíč do tabulky dbPproduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public int IDProduct {
			get {

                CheckAttributes("IDProduct");

                return _Attributes.IDProduct;
			}
		}

		/// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbPproduct.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
        [ExchangeAttrs(true)]
		public Product Product {
			get {
				return _Product = (Product)GetPropertyValue("Product",
					_Product, IDProduct);
			}
			set {
				_Product = (Product)SetProperty(_Product,
					value, ref _Attributes.IDProduct, value != null ? value.IDProduct : Int32.MinValue);
			}
		}


		//================================================================
		private Product _Product;


		/// <summary>
		/// Odkaz na hodnotu atributů ze sdruženého seskupení v tabulce dbPproduct.
		/// ReadOnly - u komponenty tuhle property, nesmí měnit v žádném případě,
		/// protože v avaběolsudce se ještě nezapsaly hodnoty property.
		/// Komponenta se musí napřed zapsat a pak teprve se nastaví property Sestava.
		/// </summary>
		/// <value ></value>
		/// <remarks >
		/// </remarks >
		public Product ProductAssembly {
			get {
				return _ProductAssembly = (Product)GetPropertyValue( "ProductAssembly",
					_ProductAssembly, IDProductAssembly );
			}
			set {
				_ProductAssembly = (Product)SetProperty(_ProductAssembly,
					value, ref _Attributes.IDProductAssembly, value != null ? value.IDProduct : Int32.MinValue);
			}
		}


		//================================================================
		private Product _ProductAssembly;

        /// <summary>
        /// Metoda ověří, zda je možné získat slevu dle uvedeného parametru
        /// </summary>
        /// <param name="discountApllyWay">
        /// Typ aplikace slevy na komponentu.
        /// </param>
        /// <returns>
        /// true/false podporuje/nepodporuje sleva danou slevu.
        /// </returns>
        public bool SupportDiscount( EnumComponentDiscountApplyWay discountApllyWay ) {

            switch ( discountApllyWay ) {
                case EnumComponentDiscountApplyWay.ALL:
                    return true;
                case EnumComponentDiscountApplyWay.COMPONENTPRODUCT:
                    // A component set to ONLYCOMPONENT accepts both the product and the group kind
                    // of discount; each of those kinds also accepts components set to itself.
                    return 
                        this.ComponentDiscountApplyWay == ( short )EnumComponentDiscountApplyWay.ONLYCOMPONENT ||
                        this.ComponentDiscountApplyWay == ( short )EnumComponentDiscountApplyWay.COMPONENTPRODUCT;
                case EnumComponentDiscountApplyWay.GROUPPRODUCT:
                    return
                        this.ComponentDiscountApplyWay == ( short )EnumComponentDiscountApplyWay.ONLYCOMPONENT ||
                        this.ComponentDiscountApplyWay == ( short )EnumComponentDiscountApplyWay.GROUPPRODUCT;
                case EnumComponentDiscountApplyWay.ONLYCOMPONENT:
                    // ALL and ONLYCOMPONENT are granted for every component whatever its own
                    // setting.
                    return true;

                default:
                    return false;
            }

        }

        /// <summary>
        /// Sleva pro komponentu produktu.
        /// </summary>
        private ComponentOfProductInDiscountCollection _ComponentOfProductInDiscounts;

        public ComponentOfProductInDiscountCollection ComponentOfProductInDiscounts {
            get {
                // The discount collection is created on first access and then reused for this
                // object.
                if ( _ComponentOfProductInDiscounts == null )
                        _ComponentOfProductInDiscounts = new ComponentOfProductInDiscountCollection( _BusinessCore ,
                            "ComponentOfProductInDiscounts", this );
                    
                    return _ComponentOfProductInDiscounts;
            }
        }

        #region Konstruktory
        /// <summary>
		/// Ini
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="PrimaryKey"></param>
		/// <remarks >
		/// </remarks >
		public ComponentOfProduct(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}


		/// <summary>
		/// Történie konstruktor.
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="Data"></param>
		/// <param name="Property"></param>
		/// <remarks >
		/// </remarks >
		public ComponentOfProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

        /// <summary>
        /// Konstruktor kvuli bulk load
        /// </summary>
        /// <param name="inBusinessCore"></param>
        public ComponentOfProduct( BusinessCore inBusinessCore , ObjectAttributes attributes )
            : base( inBusinessCore , attributes ) {
        }

		/// <summary>
		/// Konstruktor pokud se načítá více obejktů ze sdruženého seskupení.
		/// </summary>
		/// <param name="inBusinessCore">Objekt BusinessCore.</param>
		/// <param name="propertyInfos">Atributy.</param>
		/// <param name="KeyObjects">Objekty ze sdruženého seskupení.</param>
		public ComponentOfProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {

		}

		/// <summary>
		/// Konstruktor pokud se načítá více obejktů ze sdruženého seskupení.
		/// </summary>
		/// <param name="inBusinessCore">Objekt BusinessCore.</param>
		/// <param name="propertyInfos">Atributy.</param>
		/// <param name="KeyObjects">Objekty ze sdruženého seskupení.</param>
		public ComponentOfProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {

		}


		//================================================================
		/// <summary>
		/// Vytvoření komponenty existujícího produktu
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore</param>
        /// <param name="AssemblyProduct">BusinessObject produktu</param>
		internal ComponentOfProduct( BusinessCore inBusinessCore , Product inProduct , Product inProductAssembly, bool CreateNewIfNotExists )
			: base(inBusinessCore)
		{
			// Both products are required; a null one raises ENullObject before anything is loaded
			// or created.
			if ( inProduct == null || inProductAssembly == null )
				throw new ENullObject();

            // jestliže existují oba soubory tak je zkusí naloadovat, pokud nejsou v db tk zkusí vytvorit
			if ( inProduct.IDProduct != Int32.MinValue && inProductAssembly.IDProduct != Int32.MinValue ) {
                // Field names and values pair by position: the assembly key goes with
                // intIDProductAssembly, the component product key with intIDProduct.
                string[] nameList = new string[] { "intIDProductAssembly", "intIDProduct" };
                object[] valueList = new object[] { inProductAssembly.IDProduct, inProduct.IDProduct };
                try {
                    this.LoadByForeignKeys( nameList, valueList );
                } catch ( EdbItmNotExists ) {
                    // A missing row is only turned into a new record when asked to; otherwise the
                    // exception is swallowed and the object stays unloaded.
                    if ( CreateNewIfNotExists )
                        CreateNew( inProduct, inProductAssembly );
                
                }
			}
			else if ( CreateNewIfNotExists )
				CreateNew( inProduct, inProductAssembly );
            else
                throw new EObjectNotInserted();
		}

		void CreateNew(Product inProduct, Product inProductAssembly) {
			_ProductAssembly = inProductAssembly;
			_Product = inProduct;

            _Attributes.IDProductAssembly = inProductAssembly.IDProduct;
            _Attributes.IDProduct = _Product.IDProduct;

			// Marking the object INSERTED makes the next save write a new row with the two keys
			// set above.
			_SaveState = EnumSaveState.INSERTED;
		}

        /// <summary>
        /// Cache pro label klice (case insensitive)
        /// </summary>
        private static string _primaryKeyLabelLower;

        protected override string GetPrimaryKeyLabelLower() {
            // The label is cached in a static field, so it is computed once and shared by all
            // instances; an empty result is not cached and is fetched again.
            if ( !String.IsNullOrEmpty( ComponentOfProduct._primaryKeyLabelLower ) )
                return ComponentOfProduct._primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Udava, jestli objekt zaokrouhluje k dispozici maximalni pocet kusu vzhledem k 
        /// jednotkovemu zaokrouhleni materialu do sestavy
        /// </summary>
        public enum EnumComponentRounding {
            /// <summary>
            /// vychozi hodnota
            /// </summary>
            Default = 0,
            /// <summary>
            /// zaokrouhluje k maximalnimu pocatu kusu ve skladu
            /// </summary>
            UnitRounding = 1,
            /// <summary>
            /// nezaokrouhluje, znamena to, ze objekt potrebuje prave tolik kusu materialu pro 1 kus sestav, kolik je uvedeno v poli Amount
            /// </summary>
            AmountRounding = 2,
        }

        #endregion
	}



	/// <summary>
	/// Summary description for ComponentOfProductCollection.
	/// </summary>
	public class ComponentOfProductCollection : BasicCollection {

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
		public ComponentOfProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName ) {
		}


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inpBussinessCore">
        /// BusinessCore object
        /// </param>
        /// <param name="inpCollectionProperties">
        /// CollectionProperties object
        /// </param>
        public ComponentOfProductCollection( BusinessCore inpBussinessCore , string inpName , BaseBusinessObject Owner )
            : base( inpBussinessCore , inpName , Owner ) {
        }

		//================================================================
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="inParentCollection">
		/// BasicCollection - rodič
		/// </param>
		public ComponentOfProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) {
		}

        /// <summary>
        /// Konstruktor pro generovani z bulkloaderu
        /// </summary>
        /// <param name="inpBussinessCore">instance __bUsinessCore</param>
        /// <param name="objAttrsList">objAttrsList</param>
        public ComponentOfProductCollection( BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList )
            : base( inpBussinessCore, objAttrsList ) {
        }

		#endregion konstruktory

		internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
			// The collection reports the Currency module as its module.
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}


		//================================================================
		/// <summary>
		/// Property, přes kterou se vrací objekty v kolekci
		/// </summary>
		/// <param name="index">Index objektu v kolekci</param>
		/// <returns>Objekt na pozici index</returns>
		public ComponentOfProduct this[int index] {

			get {
				return (ComponentOfProduct)GetObject(index);
			}
		}

        public ComponentOfProduct GetComponentByProductID(int IDProduct) {
            for (int i = 0; i < Count; i++) {
                // Linear scan; the first component with a matching IDProduct wins, and null means
                // none matched.
                if ( this[i].IDProduct == IDProduct )
                    return this[i];
            }
            return null;

        }

        internal void ReadFromAllItems() {
            // Outside exchange-all mode the collection is left unchanged.
            if (_BusinessCore.ExchangeAllMode) {
                ComponentOfProductCollectionForExchange items = 
                    _BusinessCore.GetCollectionInAllExchangeMode(typeof(ComponentOfProductCollectionForExchange)) 
                    as ComponentOfProductCollectionForExchange;
                // Marked as filled by hand so that it is taken as already loaded from the shared
                // items.
                this.ManuallyFilled = true;
                bool foundItem = false;
                // u kolekce se list nemuze iterovat obracene, protoze by musel byt kazdy item s danym indexem, v mem pripade bych chtel
                // prvky prochazet obracene, junt protoze sestaveni muze mit ve svem ceniku spoustu prvku vzhledem k por. c. produktu
                // a tudiz bych musel prochazet od konce obrovske mnozstvi prvku
                List<int> foundIndexes = new List<int>();
                for ( int i = 0; i < items.Count; i++ ) {
                    // Items are assumed grouped by assembly key, so the items of one assembly form
                    // a contiguous run.
                    if (items[i].IDProductAssembly == this.ParentObject.PrimaryKey) {
                        foundItem = true;
                        foundIndexes.Add( i );
                        this.Add( items[i] );
                    }
                    else {
                        // znamena, ze jedu uz po radu mimo kolekci
                        if (foundItem) {
                            // Matched items are removed from the shared list from the highest
                            // index down, so earlier indexes stay valid while later ones are
                            // removed.
                            for ( int j = foundIndexes.Count - 1; j >= 0; j-- )
                                items.ClearItemFromMemoryAndList( foundIndexes[j] );
                            // The first non-matching item after a run ends the search, since no
                            // more items of this assembly follow.
                            break;
                        }
                        else if ( items[i].IDProductAssembly > this.ParentObject.PrimaryKey ) {
                            // Before any match, the loop stops once an item's IDProductAssembly exceeds
                            // the parent key, so the scan stops at that point instead of reading
                            // the whole list.
                            break;
                        }
                    }
                }
            }
        }
    }

    #region ComponentOfProductCollectionForExchange
    public class ComponentOfProductCollectionForExchange : BasicCollection {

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
        public ComponentOfProductCollectionForExchange( BusinessCore inpBussinessCore, string inpName )
            : base( inpBussinessCore, inpName ) {
        }

        //================================================================
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection">
        /// BasicCollection - rodič
        /// </param>
        public ComponentOfProductCollectionForExchange( BasicCollection inParentCollection )
            : base( inParentCollection ) {
        }
        #endregion konstruktory

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }


        //================================================================
        /// <summary>
        /// Property, přes kterou se vrací objekty v kolekci
        /// </summary>
        /// <param name="index">Index objektu v kolekci</param>
        /// <returns>Objekt na pozici index</returns>
        public ComponentOfProduct this[int index] {

            get {
                return (ComponentOfProduct)GetObject( index );
            }
        }
    }
    #endregion

    /// <summary>
	/// Summary description for ComponentInProductGroupCollection.
	/// </summary>
	public class ComponentInProductGroup : ComponentOfProductCollection {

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
		public ComponentInProductGroup(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) 
			:base(inpBussinessCore, inpName, Owner)
		{
            // The default-component flag is added to both the query and the view, so IsDefault can
            // read it from each loaded item.
            this.DynamicSql.SelectedFields.Add( _BusinessCore.Config.GetConstraint( "IsDefaultComponent" ) );
            this.ViewFilter.SelectedFields.Add( _BusinessCore.Config.GetConstraint( "IsDefaultComponent" ) );
		}


		//================================================================
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inpBussinessCore">
		/// BusinessCore object
		/// </param>
		/// <param name="inpCollectionProperties">
		/// CollectionProperties object
		/// </param>
		public ComponentInProductGroup(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) {
            this.DynamicSql.SelectedFields.Add( _BusinessCore.Config.GetConstraint( "IsDefaultComponent" ) );
            this.ViewFilter.SelectedFields.Add( _BusinessCore.Config.GetConstraint( "IsDefaultComponent" ) );
		}


		//================================================================
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="inParentCollection">
		/// BasicCollection - rodič
		/// </param>
		public ComponentInProductGroup(BasicCollection inParentCollection)
			: base(inParentCollection) {
		}

		#endregion konstruktory


		//================================================================
		/// <summary>
		/// Metoda vrací jestli je komponenata defaultní, nebo ne
		/// </summary>
		/// <param name="Index">Index komponenty v seznamu</param>
		/// <returns>Jestli je komponenta defaultní, true pokud je defaultní</returns>
        public bool IsDefault( int Index ) {
            int def = Convert.ToInt32( this[Index].GetConstraintValue( _BusinessCore.Config.GetConstraint( "IsDefaultComponent" ) ) );
            // Any non-zero value counts as default; the value goes through Convert.ToInt32, and a
            // value that cannot be converted throws.
            return ( def != 0 );
		}
	}
}
