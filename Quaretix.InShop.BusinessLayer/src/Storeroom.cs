/*
 * Models a storeroom: its code, type, priority, ordering and flags, plus links to a parent
 * storeroom, a storeroom it adds to, and a country. The plain fields live in the nested
 * StoreroomAttributes. Each getter calls CheckAttributes with the field's name before reading, and
 * each setter goes through SetAttrribute with the same name. FreePostageMode and UseAsPickupPoint
 * are kept as merchant attributes rather than fields and fall back to defaults. The linked
 * storerooms and the country are loaded lazily by ID, and getIsInParentChain walks the parent
 * links upward.
 */
namespace Quaretix.InShop.BusinessLayer {
    using System;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.Misc.General;
	using Quaretix.InShop.Misc.Exceptions;

    public class Storeroom : LangISObjectBaseWithSetting {
		internal class StoreroomAttributes : LangISObjectBaseWithSettingAttributes {
            public int IDStoreroom = int.MinValue;
            public string Code = string.Empty;
            public bool IsMain = false;
            public Int16 Type = 0;
            public int Priority = int.MinValue;
            public int Ordering = int.MinValue;
            public int IDParentStoreroom = int.MinValue;
            public int IDAddToStoreroom = int.MinValue;
            public int IDCountry = int.MinValue;
            public bool AddToSum = true;
            public bool Hidden = false;

			public override int GetPrimaryKey() {
				return IDStoreroom;
			}

			public override void SetPrimaryKey(int Value) {
				IDStoreroom = Value;
			}
        }

		private StoreroomAttributes _Attributes;
        private Storeroom _AddToStoreroom;
        private Storeroom _ParentStoreroom;
        private Country _Country;
		#region New override from LangObjBase

        protected override void CreateAttributes() {
            _Attributes = new StoreroomAttributes();
        }

        protected override BaseAttributes Attributes {
            get { return _Attributes; }
        }
		#endregion

		/// <summary>
		/// Gives typed access to the same object that Attributes returns. It is null until
		/// CreateAttributes has run.
		/// </summary>
		private StoreroomAttributes MyAttributes {
			get { return _Attributes; }
		}

        public int IDStoreroom {
			get { CheckAttributes(); return MyAttributes.IDStoreroom; }
        }

        public string Code {
			get { CheckAttributes( "Code" ); return MyAttributes.Code; }
			set { MyAttributes.Code = SetAttrribute( ref MyAttributes.Code, value, "Code" ); }
        }

        public bool IsMain {
			get { CheckAttributes( "IsMain" ); return MyAttributes.IsMain; }
			set { MyAttributes.IsMain = SetAttrribute( ref MyAttributes.IsMain, value, "IsMain" ); }
        }

        /// <summary>
        /// Vrati typ skladu.
        /// </summary>
        public StoreroomTypeEnum Type {
            get { CheckAttributes("Type"); return (StoreroomTypeEnum)MyAttributes.Type; }
            // The enum is stored as Int16. The getter casts the number back, so a stored number
            // with no matching member comes back as an unnamed enum value.
            set { MyAttributes.Type = SetAttrribute(ref MyAttributes.Type, Convert.ToInt16(value), "Type"); }
        }

        public int Priority {
			get { CheckAttributes( "Priority" ); return MyAttributes.Priority; }
			set { MyAttributes.Priority = SetAttrribute( ref MyAttributes.Priority, value, "Priority" ); }
        }

        public int Ordering {
			get { CheckAttributes( "Ordering" ); return MyAttributes.Ordering; }
			set { MyAttributes.Ordering = SetAttrribute( ref MyAttributes.Ordering, value, "Ordering" ); }
        }

        public int IDParentStoreroom {
			get { CheckAttributes( "IDParentStoreroom" ); return MyAttributes.IDParentStoreroom; }
			set { MyAttributes.IDParentStoreroom = SetAttrribute( ref MyAttributes.IDParentStoreroom, value, "IDParentStoreroom" ); }
        }

        public int IDAddToStoreroom {
			get { CheckAttributes( "IDAddToStoreroom" ); return MyAttributes.IDAddToStoreroom; }
			set { MyAttributes.IDAddToStoreroom = SetAttrribute( ref MyAttributes.IDAddToStoreroom, value, "IDAddToStoreroom" ); }
        }

        public int IDCountry {
			get { CheckAttributes( "IDCountry" ); return MyAttributes.IDCountry; }
			set { MyAttributes.IDCountry = SetAttrribute( ref MyAttributes.IDCountry, value, "IDCountry" ); }
        }

        public bool Hidden {
			get { CheckAttributes( "Hidden" ); return MyAttributes.Hidden; }
			set { MyAttributes.Hidden = SetAttrribute( ref MyAttributes.Hidden, value, "Hidden" ); }
        }

        /// <summary>
        /// Has no setter of its own and reads through Hidden, so the attribute check still runs.
        /// </summary>
        public bool Visible {
            get
            {
                return !this.Hidden;
            }
        }

        public bool AddToSum {
			get { CheckAttributes( "AddToSum" ); return MyAttributes.AddToSum; }
			set { MyAttributes.AddToSum = SetAttrribute( ref MyAttributes.AddToSum, value, "AddToSum" ); }
        }

        /// <summary>
        /// A missing or empty value, or "NEVER", returns NEVER directly. Any text that ConvertTo
        /// fails to turn into the enum also yields NEVER instead of an exception. The setter stores
        /// the member name through ToString, so a stored value converts back to the same member.
        /// </summary>
        public StoreroomFreePostageMode FreePostageMode {
            get {
                string str=GetAttr("FreePostageMode");
                if (string.IsNullOrEmpty(str) || str == "NEVER") return StoreroomFreePostageMode.NEVER;
                else {
                    try {
                        return StaticFunctions.ConvertTo<StoreroomFreePostageMode>(str);
                    } catch (Exception) {
                        return StoreroomFreePostageMode.NEVER;
                    }
                }
            }
            set { 
                this.SetMerchantAttr( "FreePostageMode", value.ToString() );
            }
        }

        // ##################################################################################
        // ########################  O B J E K T Y    P A M E T I
        // ##################################################################################
        public Storeroom AddToStoreroom {
            get {
                // Fetches the storeroom from BusinessCore directly only when four conditions hold:
                // nothing is cached, the ID is positive (so int.MinValue and 0 skip it), the core
                // is in server mode, and the core is either not in exchange mode or is in XML feed
                // mode. Otherwise GetPropertyValue alone decides, and its result is cached in the
                // field either way.
                if ( _AddToStoreroom == null && this.IDAddToStoreroom > 0 && _BusinessCore.ServerMode && ( !_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode ) ) {
                    _AddToStoreroom = _BusinessCore.GetStoreroom( this.IDAddToStoreroom );
                }
				return _AddToStoreroom = (Storeroom)GetPropertyValue("AddToStoreroom", _AddToStoreroom, this.IDAddToStoreroom);
            }
			// SetProperty also writes the linked storeroom's ID into IDAddToStoreroom. Assigning
			// null sets that ID to int.MinValue.
			set { _AddToStoreroom = (Storeroom)SetProperty(_AddToStoreroom, value, ref _Attributes.IDAddToStoreroom, value != null ? value.IDStoreroom : int.MinValue, "AddToStoreroom"); }
        }

		public Storeroom ParentStoreroom {
            get {
                // Uses the same lazy-load conditions as AddToStoreroom, applied to the parent
                // link.
                if ( _ParentStoreroom == null && this.IDParentStoreroom > 0 && _BusinessCore.ServerMode && ( !_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode ) ) {
                    _ParentStoreroom = _BusinessCore.GetStoreroom( this.IDParentStoreroom );
                }
				return _ParentStoreroom = (Storeroom)GetPropertyValue("ParentStoreroom", _ParentStoreroom, this.IDParentStoreroom);
            }
			set { _ParentStoreroom = (Storeroom)SetProperty(_ParentStoreroom, value, ref _Attributes.IDParentStoreroom, value != null ? value.IDStoreroom : int.MinValue, "ParentStoreroom"); }
        }

        public Country Country {
            get {
                // Uses the same lazy-load conditions as the storeroom links, fetching through
                // GetCountry.
                if ( _Country == null && this.IDCountry > 0 && _BusinessCore.ServerMode && ( !_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode ) ) {
                    _Country = _BusinessCore.GetCountry( this.IDCountry );
                }
				return _Country = (Country)GetPropertyValue("Country", _Country, this.IDCountry);
            }
			set { _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue, "Country"); }
        }

        public bool UseAsPickupPoint
        {
            // The default comes from the storeroom type and is passed to GetBoolAttr. For example,
            // a SHOP with no stored setting yields true. The setter stores "1" or "0".
            get {
                bool bDef= getDefaultUseAsPickupPoint();
                return GetBoolAttr("UseAsPickupPoint", bDef); }
            set {
                string s = "0";
                if (value) s = "1";
                SetMerchantAttr("UseAsPickupPoint", s );
            }
        }

        private bool getDefaultUseAsPickupPoint()
        {
            // SHOWROOM, SHOP and PICKUP_POINT default to true. Both office types and any other
            // value default to false.
            switch (this.Type)
            {
                case StoreroomTypeEnum.SHOWROOM:
                case StoreroomTypeEnum.SHOP:
                case StoreroomTypeEnum.PICKUP_POINT:
                    return true;
                case StoreroomTypeEnum.MAIN_OFFICE:
                case StoreroomTypeEnum.BRANCH_OFFICE:
                default:
                    return false;
            }
        }

        public Storeroom()
        {
        } // public Storeroom() 

        /// <summary>
        /// Each constructor only forwards its arguments to LangISObjectBaseWithSetting; none of
        /// them sets attributes itself.
        /// </summary>
        public Storeroom(BusinessCore inBusinessCore) : base(31, inBusinessCore) {}

        public Storeroom( BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing )
            : base( 31, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing )
        {
        } // public Storeroom() 
        
        public Storeroom( BusinessCore inBusinessCore, string code )
            : base( 31, inBusinessCore, code )
        {
        } // public Storeroom() 
		
		public Storeroom( BusinessCore inBusinessCore, ObjectData Data, string Property )
            : base( inBusinessCore, Data, Property ) {
        } // public Storeroom() 
        
        public Storeroom( BusinessCore inBusinessCore, int PrimaryKey )
            : base( inBusinessCore, PrimaryKey ) {
        } // public Storeroom() 

        public Storeroom( BusinessCore core, ObjectAttributes objAttributes ) : base(core, objAttributes)
        {
        }

        /// <summary>
        /// Recurses through ParentStoreroom and returns true on the first ancestor whose ID
        /// matches. The storeroom's own ID is not compared. Example: if A's parent is B and B's
        /// parent is C, then A.getIsInParentChain(C's ID) checks B, fails, asks B, matches C and
        /// returns true. When there is no parent left, the result is false.
        /// </summary>
        public bool getIsInParentChain( int idStoreroom ) {
            Storeroom parent = ParentStoreroom;
            if ( parent != null ) {
                if ( parent.IDStoreroom == idStoreroom ) return true;
                else return parent.getIsInParentChain( idStoreroom );
            } else return false;
        }
    }

    public class StoreroomCollection : BasicCollection {
        /// <include file='doc/Collection.xml' path='Collection/Constructor[@name="1"]/*' />
        public StoreroomCollection(BusinessCore core, string name) : base(core, name) { }

        /// <include file='doc/Collection.xml' path='Collection/Constructor[@name="2"]/*' />
        public StoreroomCollection(BasicCollection parentCollection) : base(parentCollection) {}

        /// <summary>
        /// Hides the base indexer and casts GetObject's result to Storeroom.
        /// </summary>
        public new Storeroom this[int index] {
            get {
                return (Storeroom)this.GetObject( index );
            }
        }
    }
}
