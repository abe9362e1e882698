/*
 * Calls the portal's SOAP operations through SoapHttpClientProtocol. Each method sends the
 * account's user name and password, plus the auction when one is needed, as the wrapped literal
 * request. It then casts the first element that Invoke returns to the result type. Every operation
 * and its request and response elements use the one Namespace constant.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// Client of the auction portal's web service (SOAP, at the provider's ServiceUrl): checks and
	/// offers an auction of the account, and lists the sales of its auctions.
	/// </summary>
	[WebServiceBinding(Name = "AukroServiceSoap", Namespace = Namespace)]
	public class AukroService : SoapHttpClientProtocol
	{
		public const string Namespace = "http://tempuri.org/";

		[SoapDocumentMethod(Namespace + "CheckAuction", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public AuctionResult CheckAuction(string userName, string password, AuctionData auction)
		{
			// The parameters are passed in the order of the service's request, and element 0 of
			// the result holds the return value.
			return (AuctionResult)Invoke("CheckAuction", new object[] { userName, password, auction })[0];
		}

		[SoapDocumentMethod(Namespace + "PublishAuction", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public AuctionResult PublishAuction(string userName, string password, AuctionData auction)
		{
			return (AuctionResult)Invoke("PublishAuction", new object[] { userName, password, auction })[0];
		}

		[SoapDocumentMethod(Namespace + "GetSoldItems", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SoldItemsResult GetSoldItems(string userName, string password)
		{
			return (SoldItemsResult)Invoke("GetSoldItems", new object[] { userName, password })[0];
		}
	}
}
