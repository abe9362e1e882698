/*
 * Calculates prices for a component of a product assembly on top of the shared product-part logic.
 * The constructor keeps the component as the product and its selected product as the assembly.
 * Discounts come only from the component itself. Basic prices come from a component-specific
 * collection that uses the price module's defaults. The initial price is either the component's
 * given price or the base calculation, and int.MinValue markers are turned into zero.
 */
namespace Quaretix.InShop.Modules.PriceModule
{
	using Quaretix.InShop.BusinessLayer;

	public class PricesForComponent : PricesForProductPart
	{
		/// <summary>
		/// The cast holds because the constructor always assigns an ICompItemForPriceCalc to
		/// _Product.
		/// </summary>
		protected ICompItemForPriceCalc Component {
			get {
				return (ICompItemForPriceCalc)this._Product;
			}
		}

		public Quaretix.InShop.BusinessLayer.IItemForPriceCalc Assembly {
			get {
				return this._Assembly;
			}
		}

		protected override PriceBasicCollection GetPrices()
		{
			PriceBasicCollection tcoll = base.GetPrices();

			return tcoll;
		}

		protected override PriceBasicCollection GetPriceCollection(Currency defCurrency)
		{
			PriceBasicCollection coll = new ComponentPriceBasicCollection(_BusinessCore, "BasicPrices", this._Product.Product);
			coll.IDDefaultPriceList = _BusinessCore.PriceModule.IDDefaultPriceList;
			coll.IDSelectedCurrency = _SelectedCurrency.IDCurrency;
			coll.IDDefaultCurrency = defCurrency.IDCurrency;
			// The action price list is set only when the price module has a default one; otherwise
			// the collection keeps its own value.
			if (_BusinessCore.PriceModule.DefaultActionPriceList != null) coll.IDActionPriceList = _BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;
			return coll;
		}

		protected IItemForPriceCalc _Assembly = null;

		public PricesForComponent(BusinessCore inBusinessCore, ICompItemForPriceCalc inComponent) : base(inBusinessCore, inComponent)
		{
			this._Product = inComponent;
			this._Assembly =  inComponent.SelectedProduct;
		}

		/// <summary>
		/// This replaces the component's discount set instead of adding to it.
		/// </summary>
		public override void ReadDiscounts()
		{
			this._AllProductDiscounts = this.Component.ComponentDiscounts;
		}

		public override void CalcPrice(Currency inSelectedCurrency, Country inCountry, double Amount, double cartAmount, ref PriceCalculator priceCalculator)
		{
			base.CalcPrice(inSelectedCurrency, inCountry, Amount, cartAmount, ref priceCalculator);
		}

		/// <summary>
		/// With UseGivenPrice, the component definition's prices are recalculated for the country
		/// VAT rate, converted to the selected currency, and also kept as a copy in CatPrice; the
		/// price type is marked COMPONENTOFPRICE.
		/// </summary>
		protected override CalcPrice GetInitCalcPrice(Currency defCurrency, CountryVATRate defCountryVatRate, double Amount)
		{
			CalcPrice retVal;
			if (this.Component.ComponentOfProduct.UseGivenPrice) {
				retVal = new CalcPrice(this._BusinessCore, defCurrency, defCountryVatRate);
				retVal.Value = this.Component.ComponentOfProduct.Price;
				retVal.ValueWithVat = this.Component.ComponentOfProduct.PriceWithVAT;

				retVal.CalculatePricesForVat(this._CountryVatRate);
				retVal.ExchangeCurrency(this._SelectedCurrency);
				this.CatPrice = retVal.Copy();

				this._PriceType = EnumBasicPriceType.COMPONENTOFPRICE;
			}
			else {
				retVal = base.GetInitCalcPrice(defCurrency, defCountryVatRate, Amount);
			}

			// int.MinValue in both fields is read as "no price" and becomes zero; if only one of
			// them is int.MinValue, both stay unchanged.
			if (retVal.Value == int.MinValue && retVal.ValueWithVat == int.MinValue) {
				retVal.Value = 0;
				retVal.ValueWithVat = 0;
			}

			// The same conversion for CatPrice. This needs CatPrice to be set at this point; in
			// the given-price branch it is assigned above.
			if (this.CatPrice.Value == int.MinValue && this.CatPrice.ValueWithVat == int.MinValue) {
				this.CatPrice.Value = 0;
				this.CatPrice.ValueWithVat = 0;
			}

			return retVal;
		}
	}
}
