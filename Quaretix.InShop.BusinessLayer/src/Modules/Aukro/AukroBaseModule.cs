using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// The auction module of a shop: gives the shop's providers (its accounts on the auction portals).
	/// </summary>
	public class AukroBaseModule
	{
		/// <summary>
		/// The external ID of the provider of the portal aukro.cz.
		/// </summary>
		public const string AukroczProviderID = "AUKROCZ";

		private readonly BusinessCore _core;

		public AukroBaseModule(BusinessCore core)
		{
			_core = core;
		}

		/// <summary>
		/// The shop's provider for aukro.cz; a new one, without an account and auctions, while the
		/// shop has none.
		/// </summary>
		public AuctionProvider GetAukroczProvider()
		{
			return (AuctionProvider)_core.GetISObjectByExternalID(typeof(AuctionProvider), AukroczProviderID, false);
		}
	}
}
