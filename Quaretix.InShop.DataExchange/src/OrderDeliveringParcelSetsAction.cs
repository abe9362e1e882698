/*
 * Orders delivery for parcel sets through the web service, sending one OrderDeliveringParcelSet
 * request per parcel set UID. The UIDs come from ActionParams under ParcelSetUIDs. It runs one
 * progress step over them, labelled with the create-parcels action name, and stops before the next
 * request once cancel is set. A failure records the exception text by UID and sets the result to
 * ERROR.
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
  public class OrderDeliveringParcelSetsAction : BaseExchangeAction
  {
    private DataTransporter _transporter;
      
    BusinessCore _Core = null;
    UserData _UserData = null;
    ImportErrorTable _ErrorTable = null;

    //obsahuje chyby k odeslaným dokladům srove UID dokladu a popisem chyb
    Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

    public OrderDeliveringParcelSetsAction(BusinessCore core, DataTransporter transporter, UserData userData)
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
      
      // ActionParams must hold a string[] under ParcelSetUIDs.
      string[] orderUIDs= _UserData.ActionParams["ParcelSetUIDs"] as string[];

      Next(EnumAction.PARCELS_CREATEPARCELSFORORDERS.ToString(), orderUIDs.Length, EnumFinishState.OK, out _Cancel);
      bool wOk = false;

      // Cancel is tested in the loop condition, so a cancel returned by the previous iteration's
      // Progress call ends the loop.
      for (int i = 0; i < orderUIDs.Length && !_Cancel; i++)
      {
        string uid = orderUIDs[i];


        Hashtable request = new Hashtable();
        request.Add("ParcelSetUID", uid);
       
        string msgEx = null;
        object wr;

        try
        {
          _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.OrderDeliveringParcelSet,request, out wr);
          wOk = true;
          // The result is NONE for an empty list and OK after the first success. After any failure
          // it stays ERROR.
          if (result == EnumFinishState.NONE) result = EnumFinishState.OK;
        }
        catch (Exception e)
        {
          msgEx = e.ToString();
          wOk = false;
        }

        if (!wOk)
        {
          // Errors are keyed by UID; a later failure of the same UID replaces the earlier entry.
          _ErrorData[uid] = msgEx;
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
