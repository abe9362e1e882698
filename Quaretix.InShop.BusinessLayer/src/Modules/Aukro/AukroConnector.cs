using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.Aukro.AukroService3;

namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// Talks to the auction portal's service (the provider's ServiceUrl) with the provider's login:
	/// checks and offers the shop's auctions, keeping the portal's answer with each auction, and
	/// makes the shop's orders from the portal's sales of them. url is the shop's web address (the
	/// orders' domain).
	/// </summary>
	public class AukroConnector
	{
		private readonly BusinessCore _core;
		private readonly AuctionProvider _provider;

		public string url;

		public AukroConnector(BusinessCore core, AuctionProvider provider)
		{
			_core = core;
			_provider = provider;
		}

		/// <summary>
		/// Has the portal check the auction: true with the price it takes the auction at; false with
		/// its reason (kept as the auction's VerifyMessage).
		/// </summary>
		public bool verifikujAukci(Auction auction, out float cena, out string chyba)
		{
			AuctionResult result = Call(service => service.CheckAuction(_provider.UserName, _provider.Password, auction.GetData()));
			cena = result.Result ? (float)result.Price : 0;
			chyba = result.Error;
			if (result.Result)
				auction.Price = result.Price;
			else
				auction.VerifyMessage = chyba;
			auction.Save();
			return result.Result;
		}

		/// <summary>
		/// Has the portal offer the auction: true when it does (the auction keeps the portal's number
		/// and counts as verified); false with the portal's reason.
		/// </summary>
		public bool vystavAukci(Auction auction, out string chyba)
		{
			AuctionResult result = Call(service => service.PublishAuction(_provider.UserName, _provider.Password, auction.GetData()));
			chyba = result.Error;
			if (result.Result)
			{
				auction.ItemID = result.ItemID;
				auction.PublishedOn = DateTime.Now;
				auction.IsVerified = true;
				auction.VerifyMessage = string.Empty;
			}
			else
				auction.VerifyMessage = chyba;
			auction.Save();
			return result.Result;
		}

		/// <summary>
		/// Makes an order of each sale the portal reports for the provider's auctions that no order
		/// was made from yet (the sale kept as the order's auction transaction). The portal's error
		/// when it lists none ("loginempty": no login).
		/// </summary>
		public RequestResult generateOrders()
		{
			SoldItemsResult sold = Call(service => service.GetSoldItems(_provider.UserName, _provider.Password));
			if (!sold.Result)
				return new RequestResult { Result = false, Error = sold.Error };
			int orders = 0;
			foreach (SoldItem item in sold.Items ?? new SoldItem[0])
			{
				Auction auction = _provider.Auctions.FindByItemID(item.ItemID);
				if (auction == null || _provider.Transactions.FindByTransactionID(item.TransactionID) != null)
					continue;
				MakeOrder(auction, item);
				orders++;
			}
			return new RequestResult { Result = true, Message = orders + " orders made" };
		}

		/// <summary>
		/// The order of a sale, in the default currency: the auction's product, the pieces sold at the
		/// sale's price (with the product's VAT), the buyer in its comment; the sale recorded with it.
		/// </summary>
		private void MakeOrder(Auction auction, SoldItem item)
		{
			AuctionTransaction transaction = new AuctionTransaction(_core);
			transaction.IDAuctionProvider = _provider.IDAuctionProvider;
			transaction.IDAuction = auction.IDAuction;
			transaction.TransactionID = item.TransactionID;
			transaction.Buyer = item.Buyer;
			transaction.BuyerEmail = item.BuyerEmail;
			transaction.Quantity = item.Quantity;
			transaction.Price = item.Price;
			transaction.CreatedOn = DateTime.Now;
			transaction.Save();

			Product product = auction.Product;
			double vat = 0;
			CountryVATRate rate = product.VATRate == null ? null : _core.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(product.VATRate.IDVATRate);
			if (rate != null)
				vat = rate.Rate;
			double piecePrice = Math.Round(item.Price / (1 + vat / 100), 2);

			Order order = _core.CreateNewOrder();
			order.PrefillValues();
			order.Currency = _core.PriceModule.DefaultCurrency;
			order.AuctionProvider = _provider;
			order.IDAuctionTransaction = transaction.IDAuctionTransaction;
			order.ExternalOrderId = item.TransactionID.ToString();
			order.Domain = url;
			order.Comment = string.Format("{0} {1} ({2})", _provider.UniqueID, item.Buyer, item.BuyerEmail);
			OrderedProduct ordered = order.AddNewOrderedProduct();
			ordered.Product = product;
			ordered.Name = product.Name;
			ordered.VATRateValue = vat;
			ordered.Pieces = item.Quantity;
			ordered.PiecePrice = piecePrice;
			ordered.PiecePriceWithVAT = item.Price;
			ordered.AllPiecesPrice = piecePrice * item.Quantity;
			ordered.AllPiecesPriceWithVAT = item.Price * item.Quantity;
			order.MerchantPrice = order.CustomerPrice = order.ItemSumPrice;
			order.MerchantPriceWithVAT = order.CustomerPriceWithVAT = order.ItemSumPriceWithVat;
			order.Save();

			transaction.IDOrder = order.IDOrder;
			transaction.Save();
			_provider.Transactions.Add(transaction);
		}

		/// <summary>
		/// The service's answer; a failed one with the message when the portal can't be reached.
		/// </summary>
		private T Call<T>(Func<AukroService, T> call) where T : RequestResult, new()
		{
			try
			{
				using (AukroService service = new AukroService { Url = _provider.ServiceUrl })
					return call(service);
			}
			catch (Exception ex)
			{
				return new T { Result = false, Error = ex.Message };
			}
		}
	}
}
