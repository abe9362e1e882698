namespace Quaretix.InShop.BusinessLayer
{
    public class EetProviderCollection : BasicCollection
    {
        public EetProviderCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public EetProviderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public EetProviderCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
#if true
        internal EetProviderCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrs) : base(inpBussinessCore, objAttrs)
        { }
		internal override MicroCore.BaseModule Get_Module()
		{
            return base.Get_Module();
		}
		public EetProvider this[int index]
		{
			get
			{
				return (EetProvider)base.GetObject(index);
			}
		}
		public bool ActiveOnly
		{
			get
			{
				BusinessConfig.WhereConstraint wcActiveExp = new BusinessConfig.WhereConstraint();
				wcActiveExp.Constraint = "IsEnabled";
				wcActiveExp.Operator = "=";

				DynSql.WhereFilterValue wfvActive = DynamicSql.FilterRoot.FindExactWhereValue(wcActiveExp, 1);
				return wfvActive != null;
			}
			set
			{
				DynSql.WhereFilterValue wfvActive = ViewFilter.FilterRoot.IsAppliedConstr("IsEnabled", DynSql.EnumCompareOperator.Equal);

				if (wfvActive != null)
				{
					if (!value)
					{
						ViewFilter.FilterRoot.RemoveFilterOperator(wfvActive.Parent);
						DynSql.WhereFilterValue wfvSqlActive = DynamicSql.FilterRoot.IsAppliedConstr("IsEnabled", DynSql.EnumCompareOperator.Equal);
						if (wfvSqlActive != null)
							DynamicSql.FilterRoot.RemoveFilterOperator(wfvSqlActive.Parent);
					}
					else
						wfvActive.Value = 1;
				}
				else
				{
					if (value)
					{
						BusinessConfig.ConstraintDef constrActive = _BusinessCore.Config.GetConstraint("IsEnabled");
						wfvActive = ViewFilter.FilterRoot.AddFilterValue(constrActive);
						wfvActive.CompareOperator = DynSql.EnumCompareOperator.Equal;
						wfvActive.Value = 1;

						wfvActive = DynamicSql.FilterRoot.AddFilterValue(constrActive);
						wfvActive.CompareOperator = DynSql.EnumCompareOperator.Equal;
						wfvActive.Value = 1;
					}
				}
			}
		}
#endif
	}

    public class EetForPaymentMethodCollection : BasicCollection
    {
        public EetForPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        internal EetForPaymentMethodCollection(BusinessCore inpBusinessCore, string inpName, EetProvider owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        public EetForPaymentMethodCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
#if true
		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}
		public new EetForPaymentMethod this[int index]
		{
			get
			{
				return (EetForPaymentMethod)base.GetObject(index);
			}
		}
#endif
    }


    internal class EetForPaymentMethodAttributes : MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDEETProvider = int.MinValue;
        public int IDPaymentMethod = int.MinValue;
    }

    public class EetForPaymentMethod : BaseBusinessObject
    {
        private EetForPaymentMethodAttributes _Attributes = new EetForPaymentMethodAttributes();
        private EetProvider _EETProvider = null;
        private PaymentMethod _PaymentMethod = null;

        public EetForPaymentMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public EetForPaymentMethod(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

        #region Constructors
        internal EetForPaymentMethod(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{
		}

        internal EetForPaymentMethod(BusinessCore inBusinessCore, EetProvider eetProvider, PaymentMethod paymentMethod)
            : base(inBusinessCore)
		{
			EETProvider = eetProvider;
			PaymentMethod = paymentMethod;
            _Attributes.IDEETProvider = eetProvider.IDEETProvider;
            _Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;
		}
        public EetForPaymentMethod(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		public EetForPaymentMethod(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		#endregion

#if true
		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		public int IDEETProvider
		{
			get
			{
				CheckAttributes("IDEETProvider");
                return _Attributes.IDEETProvider;
			}
		}	

		public int IDPaymentMethod
		{
			get
			{
				CheckAttributes("IDCountry");
                return _Attributes.IDPaymentMethod;
			}
		}	

		protected override MicroCore.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
		
		public EetProvider EETProvider
		{
			get
            {
                return _EETProvider = (EetProvider)GetPropertyValue("EETProvider", _EETProvider, IDEETProvider);
            }
			set
			{
                _EETProvider = (EetProvider)SetProperty(_EETProvider, value, ref _Attributes.IDEETProvider, (value != null) ? value.IDEETProvider : int.MinValue, "EETProvider");
			}
		}

		public PaymentMethod PaymentMethod
        {
			get
			{
				return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
			}
			set
			{
                _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, (value != null)?value.IDPaymentMethod:int.MinValue, "PaymentMethod");
			}
		}
#endif
    }

    public class EetForCountryCollection : BasicCollection
    {
        public EetForCountryCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        internal EetForCountryCollection(BusinessCore inpBusinessCore, string inpName, EetProvider owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        public EetForCountryCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
#if true
		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}
		public new EetForCountry this[int index]
		{
			get
			{
				return (EetForCountry)base.GetObject(index);
			}
		}
#endif
    }


    internal class EetForCountryAttributes : MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDEETProvider = int.MinValue;
        public int IDCountry = int.MinValue;
    }

    public class EetForCountry : BaseBusinessObject
    {
        private EetForCountryAttributes _Attributes = new EetForCountryAttributes();
        private EetProvider _EETProvider = null;
        private Country _Country = null;

        public EetForCountry(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public EetForCountry(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

#region Constructors
		internal EetForCountry(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{
		}

        internal EetForCountry(BusinessCore inBusinessCore, EetProvider eetProvider, Country country)
            : base(inBusinessCore)
		{
			EETProvider = eetProvider;
			Country = country;
            _Attributes.IDEETProvider = eetProvider.IDEETProvider;
            _Attributes.IDCountry = country.IDCountry;
		}
		public EetForCountry(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		public EetForCountry(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
#endregion

#if true
		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		public int IDEETProvider
		{
			get
			{
				CheckAttributes("IDEETProvider");
                return _Attributes.IDEETProvider;
			}
		}	

		public int IDCountry
		{
			get
			{
				CheckAttributes("IDCountry");
                return _Attributes.IDCountry;
			}
		}

		protected override MicroCore.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
		
		public EetProvider EETProvider
		{
			get
            {
                return _EETProvider = (EetProvider)GetPropertyValue("EETProvider", _EETProvider, IDEETProvider);
            }
			set
			{
                _EETProvider = (EetProvider)SetProperty(_EETProvider, value, ref _Attributes.IDEETProvider, (value != null) ? value.IDEETProvider : int.MinValue, "EETProvider");
			}
		}

		public Country Country
        {
			get
			{
				return _Country= (Country)GetPropertyValue("Country", _Country, IDCountry);
			}
			set
			{
                _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, (value != null)?value.IDCountry:int.MinValue, "Country");
			}
		}
#endif
    }

    public class EetProviderBasicAttrsCollection : BasicCollection
    {
        public EetProviderBasicAttrsCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        internal EetProviderBasicAttrsCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        internal EetProviderBasicAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
#if true
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }
        public new EetProviderBasicAttrs this[int index]
        {
            get
            {
                return (EetProviderBasicAttrs)base.GetObject(index);
            }
        }
#endif
    }

    public class EetProviderBasicAttrsCollectionForProvider : EetProviderBasicAttrsCollection
    {
        public EetProviderBasicAttrsCollectionForProvider(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public EetProviderBasicAttrsCollectionForProvider(BusinessCore inpBusinessCore, string inpName, EetProvider owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        public EetProviderBasicAttrsCollectionForProvider(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
    }


    public class EetProviderMerchantAttrsCollection : BasicCollection
    {
        public EetProviderMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        internal EetProviderMerchantAttrsCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        internal EetProviderMerchantAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
#if true
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }
        public new EetProviderMerchantAttrs this[int index]
        {
            get
            {
                return (EetProviderMerchantAttrs)base.GetObject(index);
            }
        }
        public EetProviderMerchantAttrs this[string name]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (string.Compare(this[i].Name, name, true) == 0)
                        return this[i];
                }
                return null;
            }
        }
#endif
    }

    public class EetProviderMerchantAttrsCollectionForProvider : EetProviderMerchantAttrsCollection
    {
        public EetProviderMerchantAttrsCollectionForProvider(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public EetProviderMerchantAttrsCollectionForProvider(BusinessCore inpBusinessCore, string inpName, EetProvider owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }
        public EetProviderMerchantAttrsCollectionForProvider(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
    }
}
