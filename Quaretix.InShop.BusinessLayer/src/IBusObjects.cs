namespace Quaretix.InShop.BusinessLayer {
	/// <summary>
	/// Redeclares the abort members with new, so one implementation serves callers through either
	/// interface. It adds phase and progress reporting.
	/// </summary>
	public interface IAbortableAction : IAbortRequest {
		new void RequestAbort();
		new bool IsAbortRequested();
		void StartPhase(string phase);
		void StartSubPhase(string subphase);
		/// <summary>
		/// The index is reported together with the total, so a caller can compute a fraction: index
		/// 25 of 100 is a quarter.
		/// </summary>
		void Progress(int currentIndex, int totalCount);
	}

	public interface IAbortRequest {
		void RequestAbort();
		bool IsAbortRequested();
	}

	/// <summary>
	/// Represents content of cart
	/// </summary>
	public interface ICartContentAnalyzer : IGetMaxVATRate, IContainsFreeShipping {
		/// <summary>
		/// The currency the cart's price values are expressed in.
		/// </summary>
		Currency Currency { get; }
		/// <summary>
		/// Returns true, if at least one item containing action discount exists in cart cart 
		/// </summary>
		bool ContainsActionDiscount();
		/// <summary>
		/// Returns true, if at least one item containing personal price exists in cart cart 
		/// </summary>
		bool ContainsPersonalPrice();
		/// <summary>
		/// Returns true, if at least one item having price for count exists in cart cart 
		/// </summary>
		bool ContainsAmountPrice();
		/// <summary>
		/// Returns max(action_discount, personal_price_discount, amount_price_discount) 
		/// </summary>
		double GetMaxDiscount();
		/// <summary>
		/// Returns total weight of cart content
		/// </summary>
		double Weight { get; }
		/// <summary>
		/// Returns total price of cart content
		/// </summary>
		double CartPrice { get; }
		/// <summary>
		/// Returns total price of cart content
		/// </summary>
		double CartPriceWithVat { get; }
		/// <summary>
		/// Gets whether reverse charge mode is applied, i.e. not all items in the cart have normal VAT charge mode
		/// </summary>
		bool IsReverseCharge { get; }
		/// <summary>
		/// Returns true if International sale is allowed and cart must be with vat
		/// </summary>
		bool IsInternationalSaleWithVATRequired();
		EnumProductKind[] GetProductKinds();
		/// <summary>
		/// Determines whether the specified signs contains goods with sign.
		/// </summary>
		/// <param name="signs">The signs.</param>
		/// <returns>	
		///   <c>true</c> if the specified signs contains goods with sign; otherwise, <c>false</c>.
		/// </returns>
		bool ContainsGoodsWithSigns(string[] signs);
		/// <summary>
		/// Determines whether cart contains any electronic goods
		/// </summary>
		/// <returns>True, if any electronic goods contains. False otherwise.</returns>
		bool ContainsElectronicGoods();
		/// <summary>
		/// Determines if cart contains any product of kind
		/// </summary>
		/// <param name="kind">Kind of product</param> 
		/// <returns>True, if any product of kind contains. False otherwise.</returns>
		bool ContainsProductKind(EnumProductKind kind);
		/// <summary>
		/// True if cart contains any item where online payment is disabled otherwise returns false.
		/// </summary>
		bool IsOnlinePaymentDisabled { get; }
		/// <summary>
		/// Unlike CartPrice, this returns the cart price in the default currency.
		/// </summary>
		double getCartPriceInDefaultCurrency();
		System.Collections.Generic.List<Quaretix.InShop.Modules.PriceModule.ExtraPay> ExtraPay { get; }
		System.Collections.Generic.List<ICartItem> GetCartItems();
		bool ContainsGiftProduct(Product product);
		ICartItem GetGiftItem();
		/// <summary>
		/// True when the cart holds any item matching one of the given ids. An empty list cannot
		/// match any item.
		/// </summary>
		bool ContainsAnyItem(System.Collections.Generic.IEnumerable<int> list);
		double GetMaxProductSize(EnumMinMaxSizeType sizeType);
		/// <summary>
		/// The flag selects whether the unit price is taken with VAT or without it.
		/// </summary>
		double GetMaxProductUnitPrice(bool withVat);
		/// <summary>
		/// Gets the special sales incentives.
		/// </summary>
		System.Collections.Generic.IEnumerable<ISalesIncentive> GetSpSalesIncentives();
		/// <summary>
		/// Get data placed in cart.
		/// </summary>
		/// <param name="name">Code in text format placed in query string.</param>
		/// <returns>Data placed in cart or an empty string.</returns>
		string GetCartDataValue(string name);
		/// <summary>
		/// Get time placed in cart.
		/// </summary>
		/// <param name="name">Code in text format created form date time.</param>
		/// <returns>A <see cref="System.Nullable{T}"/> containing the value of the current time placed in a cart or null.</returns>
		System.Nullable<System.DateTime> GetCartDataTime(string name);
		/// <summary>
		/// Checks if all items in cart are in limit.
		/// </summary>
		/// <param name="maxLength">Max length.</param>
		/// <param name="maxWidth">Max width.</param>
		/// <param name="maxHeight">Max height.</param>
		/// <returns>true or false if max size limit on length is satisfied.</returns>
		bool IsAllItemsInSizeLimit(double? maxLength, double? maxWidth, double? maxHeight);
		/// <summary>
		/// Indicates whether the cart content has at least one special sales incentive 
		/// </summary>
		bool HasSpSalesIncentive { get; }
	}

	/// <summary>
	/// One cart line. The price members return values for the item's Count.
	/// </summary>
	public interface ICartItem {
		/// <summary>
		/// Returns primary key of table TsdCartItem
		/// </summary>
		int IDCartItem { get; }
		/// <summary>
		/// Returns product referenced from cart
		/// </summary>
		Product Product { get; }
		double CustomerPrice { get; }
		double CustomerPriceWithVat { get; }
		double CustomerPriceForRequiredCountWithVat { get; }
		double PriceForRequiredAmount { get; }
		double PriceWithVatForRequiredAmount { get; }
		double AppliedDiscountsPercent { get; }
		/// <summary>
		/// Count is a double, so fractional quantities can be held.
		/// </summary>
		double Count { get; }
		bool AsGift { get; }
		/// <summary>
		/// True for cart_items with product bought for bussines unit (tier) point (bup) for more efficient checking. (default false)
		/// </summary>
		bool BuyedForPoints { get; }
		/// <summary>
		/// Gets whether this item is being shipped for free, meaning the customer would not normally pay for it
		/// </summary>
		bool IsFreeShipping();
		bool HasComponents { get; }
		/// <summary>
		/// Meant to be read when HasComponents is true.
		/// </summary>
		IComponentCollection GetSelectedComponents();
	}

	public interface IChangeLogItem {
		/// <summary>
		/// Gets or sets the id row.
		/// </summary>
		/// <value>The id row.</value>
		long IDRow { get; set; }
		/// <summary>
		/// Gets the changed on time.
		/// </summary>
		/// <value>The changed on.</value>
		System.DateTime ChangedOn { get; set; }
		/// <summary>
		/// Gets the type of the change source.
		/// </summary>
		/// <value>The type of the source.</value>
		EnumLogSourceType SourceType { get; set; }
		/// <summary>
		/// Gets the type of the change.
		/// </summary>
		/// <value>The type of the change.</value>
		ChangeTypeEnum ChangeType { get; set; }
		/// <summary>
		/// Gets Language.
		/// </summary>
		/// <value>Language.</value>
		string Lang { get; set; }
		/// <summary>
		/// Gets the account name.
		/// </summary>
		/// <value>The account name.</value>
		string AccountName { get; }
		/// <summary>
		/// Gets the PC user.
		/// </summary>
		/// <value>The PC user.</value>
		string PCUser { get; set; }
		/// <summary>
		/// Gets the PC name.
		/// </summary>
		/// <value>The PC name.</value>
		string PCName { get; set; }
		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		string Message { get; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="IChangeLogItem"/> is in exchange.
		/// </summary>
		/// <value><c>true</c> if in exchange; otherwise, <c>false</c>.</value>
		bool InExchange { get; set; }
		/// <summary>
		/// Gets or sets the prev value.
		/// </summary>
		/// <value>The prev value.</value>
		string PrevValue { get; set; }
		/// <summary>
		/// Gets or sets the new value.
		/// </summary>
		/// <value>The new value.</value>
		string NewValue { get; set; }
		/// <summary>
		/// Gets the details.
		/// </summary>
		/// <value>The details.</value>
		string Details { get; }
		/// <summary>
		/// Gets a value indicating whether this instance has details.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has details; otherwise, <c>false</c>.
		/// </value>
		bool HasDetails { get; }
	}

	/// <summary>
	/// Validates a whole collection. IsValid reports the result as a bool, while Validate returns
	/// nothing.
	/// </summary>
	public interface ICollectionValidator {
		bool IsValid(BasicCollection collection);
		void Validate(BasicCollection collection);
	}
}
