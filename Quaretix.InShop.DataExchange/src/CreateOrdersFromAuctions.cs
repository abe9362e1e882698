/*
 * Turns auctions into shop orders as one exchange action. Load reads the auction provider and
 * enables the action only when the provider has a user name, then points a connector at the shop's
 * web address. ProcessAction makes one generateOrders call and maps its result to OK, SKIP or
 * ERROR.
 */
#region using...
using System;
using System.Windows.Forms;


using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.DataConnectors;


using Quaretix.InShop.Modules.Aukro;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
#endregion using...

namespace Quaretix.InShop.DataExchange
{
  public class CreateOrdersFromAuctions: BaseExchangeAction
  {
    private BusinessCore _Core = null;
    private UserData _UserData = null;
    private ImportErrorTable _ErrorTable=null;
    private AukroConnector _Connector = null;
    private AuctionProvider _Provider = null;
    private bool Enabled = false;
    
    public CreateOrdersFromAuctions(BusinessCore core, UserData userData): base()
    {
      _Core = core;
      _UserData = userData;
    }

    protected override void Load()
    {
      AukroBaseModule module = new AukroBaseModule(_Core);
      _Provider = module.GetAukroczProvider();
      // An empty or null provider user name disables the action: no connector is built, and
      // ProcessAction returns SKIP.
      Enabled =  !string.IsNullOrEmpty(_Provider.UserName);
      if (Enabled)
      {
        _Connector = new AukroConnector(_Core,_Provider);
        _Connector.url= _UserData.ConfigTable.WWWAddress.Replace("http://", "").Replace("https://", "");
        _Count = 1;
      }
      base.Load();
    }
    
    protected override EnumFinishState ProcessAction()
    {
      EnumFinishState res = EnumFinishState.NONE;
      
      if (Enabled)
      {
        Quaretix.InShop.Modules.Aukro.AukroService3.RequestResult result = _Connector.generateOrders();
        if (result.Result)
          res = EnumFinishState.OK;
        else
        {
          // The error "loginempty" counts as a skip, not a failure.
          if (result.Error != "loginempty")
          {
            res = EnumFinishState.ERROR;
            // The error text from the result becomes the exception message.
            Error = new Exception(result.Error);
          }
          else 
            res = EnumFinishState.SKIP;
        }
       }
      else
        res = EnumFinishState.SKIP;
      
      return res;
    }
  }
}
