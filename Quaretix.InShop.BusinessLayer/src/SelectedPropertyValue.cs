/*
 * Represents one value a customer picked for a product property and turns it into a price. The
 * constructor stores the refinement, the optional text value and the raw selected value, keeping
 * their IDs in a SelectedPropertyValueAttributes instance. Price switches on the property type to
 * choose a charge: a flat initial charge, a step-based interval charge, or the text value's extra
 * charge. It then wraps that charge in a CalcPrice using the owning product's default currency and
 * active VAT rate. SelectedPropertyValueCollection gives typed indexed access and a linear lookup
 * by refinement ID.
 */
namespace Quaretix.InShop.BusinessLayer {
    using System;
    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.Modules.PriceModule;

    public class SelectedPropertyValue : BaseBusinessObject {
        private SelectedPropertyValueAttributes _Attributes = new SelectedPropertyValueAttributes();
        private ProductPropertyRefinement _ProductPropertyRefinement = null;
		private ProductPropertyTextValueRefinement _ProductPropertyTextValue;
		private SelectedProductPart _SelectedProduct = null;

		public int IDProductPropertyRefinement {
			get { return _Attributes.IDProductPropertyRefinement; }
		}

		public object SelectedValue {
			get { return _Attributes.SelectedValue; }
		}

		public int IDProductPropertyTextValue {
			get { return _Attributes.IDProductPropertyTextValue; }
		}

		public SelectedProductPart SelectedProduct {
			get { return _SelectedProduct; }
		}

		public ProductPropertyRefinement ProductPropertyRefinement {
			// Passes the cached object and its stored ID to GetPropertyValue and writes the result
			// back into the field, so the next read hands that same object in again.
			get { return _ProductPropertyRefinement = (ProductPropertyRefinement)GetPropertyValue( "ProductPropertyRefinement", _ProductPropertyRefinement, IDProductPropertyRefinement ); }
		}

		public ProductPropertyTextValueRefinement ProductPropertyTextValue {
			get { return _ProductPropertyTextValue = (ProductPropertyTextValueRefinement)GetPropertyValue( "ProductPropertyTextValue", _ProductPropertyTextValue, IDProductPropertyTextValue ); }
		}

        protected override BaseAttributes Attributes {
            get { return _Attributes; }
        }

		/// <summary>
		/// inProductPropertyRefinement must not be null, because its ID is read at once.
		/// inProductTextValue may be null, which leaves IDProductPropertyTextValue at the attribute
		/// default of int.MinValue.
		/// </summary>
		public SelectedPropertyValue( BusinessCore inBusinessCore, SelectedProductPart inSelProduct, ProductPropertyRefinement inProductPropertyRefinement, ProductPropertyTextValueRefinement inProductTextValue, object inSelectedValue ) : base( inBusinessCore ) {
			_ProductPropertyRefinement = inProductPropertyRefinement;
			_Attributes.IDProductPropertyRefinement = _ProductPropertyRefinement.IDProductPropertyRefinement;
			if ( inProductTextValue!=null ) {
				_ProductPropertyTextValue = inProductTextValue;
				_Attributes.IDProductPropertyTextValue = _ProductPropertyTextValue.IDRow;
            }
			_Attributes.SelectedValue = inSelectedValue;
			_SelectedProduct = inSelProduct;
        }

        /// <summary>
        /// A new CalcPrice is built on every read and nothing is cached. SelectedProduct and its
        /// Product must be set, since the currency and VAT rate come from them.
        /// </summary>
        public CalcPrice Price {
            get {
                double value;
                // Property.Type is a short, so each enum member is cast to short to match it.
                switch ( _ProductPropertyRefinement.Property.Type ) {
                    case (short)EnumPropertyType.LOGICAL:
                        value = _ProductPropertyRefinement.InitialCharge;
                        break;
                    case (short)EnumPropertyType.NUMERICINTERVAL:
                        value = GetExtraPayForNumericInterval();
                        break;
                    case (short)EnumPropertyType.STRING:
                        // ENUM reads the text value through the property, which loads it by ID
                        // when it was not passed to the constructor.
                        value = ProductPropertyTextValue.ExtraCharge;
                        break;
                    // Any unlisted property type is charged the same flat InitialCharge as
                    // LOGICAL.
                    default:
                        value = _ProductPropertyRefinement.InitialCharge;
                        break;
                }
                CalcPrice result = new CalcPrice( _BusinessCore, SelectedProduct.Product.GetDefaultCurrency(), SelectedProduct.Product.GetActiveVatRateForProduct() );
                // The charge is assigned before CalculatePricesForVat is called with the product's
                // active VAT rate.
                result.Value = value;
                result.CalculatePricesForVat( SelectedProduct.Product.GetActiveVatRateForProduct() );
                return result;
            }
        }

        /// <summary>
        /// There are two modes. When InitialCharge is negative, the result starts from it, and if
        /// NumberFrom is set the value is shifted down by NumberFrom before steps are added.
        /// Example: InitialCharge -5, NumberFrom 10, step 4, step charge 2, value 19 gives 19-10=9,
        /// ceil(9/4)=3, and -5+6=1. Otherwise InitialCharge is ignored and the result is only the
        /// steps: value 9 with the same step gives ceil(2.25)=3, so 6.
        /// </summary>
        private double GetExtraPayForNumericInterval() {
            double result = 0;
            int Interval = 0;
            double number = Convert.ToDouble( _Attributes.SelectedValue );
            if ( _ProductPropertyRefinement.InitialCharge < 0 ) {
                result = _ProductPropertyRefinement.InitialCharge;
                // When NumberFrom is int.MinValue, no lower bound applies and no steps are added,
                // so the result stays at InitialCharge.
                if ( _ProductPropertyRefinement.NumberFrom != int.MinValue ) {
                    if ( number < _ProductPropertyRefinement.NumberFrom ) {
                        throw new EPropertyValueOverRange( "FromNumber" );
                    }
                    number -= _ProductPropertyRefinement.NumberFrom;
                    if ( ( _ProductPropertyRefinement.IntervalStep > 0 ) && ( _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue ) ) {
                        // Math.Ceiling counts a partial step as a whole one, so a value of 1 with
                        // step 4 already costs one step.
                        Interval = (int)Math.Ceiling( ( number / _ProductPropertyRefinement.IntervalStep ) );
                        result += Interval * _ProductPropertyRefinement.IntervalStepExtraCharge;
                    }
                }
            } else {
                // Steps are charged only when the step is positive and a step charge is set.
                // Without them the result is 0.
                if ( ( _ProductPropertyRefinement.IntervalStep > 0 ) && ( _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue ) ) {
                    Interval = (int)Math.Ceiling( ( number / _ProductPropertyRefinement.IntervalStep ) );
                    result = Interval * _ProductPropertyRefinement.IntervalStepExtraCharge;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same two-mode scheme as the numeric version, with a date value measured in
        /// ticks. DateFrom acts as the lower bound, and IntervalStep counts ticks.
        /// </summary>
        private double GetExtraPayForDateTimeInterval() {
            double result = 0;
            int Interval = 0;
            DateTime number = Convert.ToDateTime( _Attributes.SelectedValue );
            if ( _ProductPropertyRefinement.InitialCharge < 0 ) {
                result = _ProductPropertyRefinement.InitialCharge;
                if ( _ProductPropertyRefinement.DateFrom != DBEngine.DATETIME_NULL_VALUE ) {
                    if ( number < _ProductPropertyRefinement.DateFrom ) {
                        throw new EPropertyValueOverRange( "DateFrom" );
                    }
                    // Subtracting DateFrom's ticks leaves the elapsed ticks since DateFrom, held
                    // in a DateTime.
                    number = number.AddTicks( -_ProductPropertyRefinement.DateFrom.Ticks );
                    if ( ( _ProductPropertyRefinement.IntervalStep > 0 ) && ( _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue ) ) {
                        Interval = (int)Math.Ceiling( ( number.Ticks / _ProductPropertyRefinement.IntervalStep ) );
                        result += Interval * _ProductPropertyRefinement.IntervalStepExtraCharge;
                    }
                }
            } else {
                if ( ( _ProductPropertyRefinement.IntervalStep > 0 ) && ( _ProductPropertyRefinement.IntervalStepExtraCharge != int.MinValue ) ) {
                    Interval = (int)Math.Ceiling( ( number.Ticks / _ProductPropertyRefinement.IntervalStep ) );
                    result = Interval * _ProductPropertyRefinement.IntervalStepExtraCharge;
                }
            }
            return result;
        }
    }

    public class SelectedPropertyValueCollection : BasicCollection {
        public SelectedPropertyValueCollection( BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner ) : base( inpBussinessCore, Name, Owner ) { }

        /// <summary>
        /// Hides the base indexer and casts whatever GetObject returns to SelectedPropertyValue.
        /// </summary>
        public new SelectedPropertyValue this[int index] {
            get {
                return (SelectedPropertyValue)GetObject( index );
            }
        }

        /// <summary>
        /// Scans the collection in order and returns the first entry with the given refinement ID.
        /// If there is no match, it returns null.
        /// </summary>
        public SelectedPropertyValue FindSelectedValue( int IDpropertyRef ) {
            for ( int i = 0; i < this.Count; i++ ) {
                if ( this[i].IDProductPropertyRefinement == IDpropertyRef )
                    return this[i];
            }
            return null;
        }

        internal override MicroCore.BaseModule Get_Module() {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }
	}
}
