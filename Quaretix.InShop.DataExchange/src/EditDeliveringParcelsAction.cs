/*
 * Registers parcels with the web service, sending one RegisterParcel request per parcel UID.
 * ProcessAction collects the UIDs from ActionParams, runs one progress step over them, and checks
 * for cancel before each request. A failure stores the exception text in _ErrorData and sets the
 * result to ERROR; otherwise the first success sets OK.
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
  public class EditDeliveringParcelsAction : BaseExchangeAction
  {
    private DataTransporter _transporter;
      
    BusinessCore _Core = null;
    UserData _UserData = null;
    ImportErrorTable _ErrorTable = null;

    //obsahuje chyby k odeslaným dokladům srove UID dokladu a popisem chyb
    Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

    public EditDeliveringParcelsAction(BusinessCore core, DataTransporter transporter, UserData userData)
      : base()
    {
      _Core = core;
      _UserData = userData;
      _transporter = transporter;
    }

    /// <summary>
    /// Declares one sub-action for the whole batch; the per-UID count goes to Next instead.
    /// </summary>
    protected override void Load()
    {
      _Count = 1;
      base.Load();
    }

    protected override EnumFinishState ProcessAction()
    {
     
      EnumFinishState result = EnumFinishState.NONE;

      string[] uids= null;

      // ParcelUIDs may be a string[] or a List<string>, and it wins over a single ParcelUID. With
      // neither key, an ArgumentNullException is thrown before any request is sent.
      if (_UserData.ActionParams.ContainsKey("ParcelUIDs"))
      {
        var o = _UserData.ActionParams["ParcelUIDs"];
        if (o is string[])
          uids = o as string[];
        else if (o is List<string>)
          uids = (o as List<string>).ToArray();
      }
      else if (_UserData.ActionParams.ContainsKey("ParcelUID"))
      {
        string uid = _UserData.ActionParams["ParcelUID"] as string;
        uids = new String[] { uid };
      }
      else
        throw new ArgumentNullException("ParcelUIDs array missing in ActionParams");

      Next(EnumAction.PARCELS_REGISTERPARCELS.ToString(), uids.Length, EnumFinishState.OK, out _Cancel);
      bool wOk = false;

      for (int i = 0; i < uids.Length; i++)
      {
        if (_Cancel) break;
        string uid = uids[i];


        Hashtable request = new Hashtable();
        // Sends the same UID under both the ParcelUID and UID keys.
        request.Add("ParcelUID", uid);
        request.Add("UID", uid);
        string msgEx = null;
        object wr;

        try
        {
          _transporter.SendWWWRequest(DataTransporter.EnumWWWAction.RegisterParcel,request, out wr);
          wOk = true;
          // The result stays NONE for an empty list. A success after an earlier ERROR doesn't
          // reset it, so fail, ok ends as ERROR.
          if (result == EnumFinishState.NONE) result = EnumFinishState.OK;
        }
        catch (Exception e)
        {
          msgEx = e.ToString();
          wOk = false;
        }

        if (!wOk)
        {
          // Errors are keyed by UID; a later failure of the same UID replaces the earlier
          // entry.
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
