/*
 * Asks the web service to create parcels for a list of orders, sending one request per order UID.
 * It first sends VALIDATE and keeps the returned client IP in UserData and Notes. It then runs one
 * progress step over the UIDs and stops early when cancelled. A failed request stores the
 * exception text under the order UID in _ErrorData and turns the result to ERROR.
 */
#region using...
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataConnectors;
#endregion using...


namespace Quaretix.InShop.DataExchange
{
  public class CreateDeliveringParcelsAction : BaseExchangeAction
  {
    private DataTransporter _transporter;
      
    BusinessCore _Core = null;
    UserData _UserData = null;
    ImportErrorTable _ErrorTable = null;

    //obsahuje chyby k odeslaným dokladům srove UID dokladu a popisem chyb
    Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

    public CreateDeliveringParcelsAction(BusinessCore core, DataTransporter transporter, UserData userData)
      : base()
    {
      _Core = core;
      _UserData = userData;
      _transporter = transporter;
    }

    protected override void Load()
    {
      _Count = 1;
      base.Load();
    }

    protected override EnumFinishState ProcessAction()
    {
     
      EnumFinishState result = EnumFinishState.NONE;
      
      object wwwResult;
      _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.VALIDATE, null, out wwwResult);
      if (wwwResult != null)
      {
        _UserData.ClientIP = wwwResult.ToString();
        Notes.Add("ClientIP=" + _UserData.ClientIP);
      }

      // ActionParams must hold a string[] under OrderUIDs. ParcelsCounts is optional and is
      // matched to the orders by index.
      string[] orderUIDs= _UserData.ActionParams["OrderUIDs"] as string[];
      int[] parcelsCounts = _UserData.ActionParams["ParcelsCounts"] as int[];

      Next(EnumAction.PARCELS_CREATEPARCELSFORORDERS.ToString(), orderUIDs.Length, EnumFinishState.OK, out _Cancel);
      bool wOk = false;

      for (int i = 0; i < orderUIDs.Length; i++)
      {
        if (_Cancel) break;
        string uid = orderUIDs[i];


        Hashtable request = new Hashtable();
        request.Add("OrderUID", uid);
        // Only orders that have a count at the same index get piecesCount; for example, three
        // orders with counts [2] send piecesCount only for the first.
        if(parcelsCounts != null && parcelsCounts.Length>i)
          request.Add("piecesCount", parcelsCounts[i]);

        string msgEx = null;
        object wr;

        try
        {
          _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.CreateParcelForOrder,request, out wr);
          wOk = true;
          // The result stays NONE for an empty list and becomes OK on the first success. Once
          // ERROR it stays ERROR, so ok, fail, ok ends as ERROR.
          if (result == EnumFinishState.NONE) result = EnumFinishState.OK;
        }
        catch (Exception e)
        {
          msgEx = e.ToString();
          wOk = false;
        }

        if (!wOk)
        {
          _ErrorData.Add(uid, msgEx);
          result = EnumFinishState.ERROR;
        }

        Progress(i, String.Empty, out _Cancel);
      }

      return result;
    }

   
    protected override void UnLoad()
    {
      base.UnLoad();
    }
  }
}
