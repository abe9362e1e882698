/*
 * Represents one parcel handed to a parcel service for delivery, as a stored business object whose
 * data live in the nested attribute class and are read and written through property accessors.
 * Most setters for user-entered values stamp EditedByUserOn when a value really changes. Setters
 * for results that come back from the service are gated by the business core's exchange and import
 * flags. Related objects (order, delivery method, parcel service, parcel set, personal-data
 * holder) are cached in fields and resolved from stored IDs, and SaveAttrs writes a new parcel set
 * and the personal-data holder before the parcel row so their keys can be stored with it.
 * Free-form options live in one semicolon-separated string with a lazily parsed dictionary cache
 * that each reload or change of Options clears.
 */
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.MicroCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
  public class DeliveringParcel : ISObjectBase
  {
    #region Private property holders

    /// <summary>
    /// Cached related objects, each paired with an ID attribute; the navigation properties below
    /// re-resolve them through GetPropertyValue from that ID.
    /// </summary>
    private Order               _Order;
    private ParcelService       _ParcelService;
    private DeliveringParcelSet _DeliveringParcelSet;
    private DeliveryMethod      _DeliveryMethod;
    private PersonalDataHolder  _PersonalDataHolder;


    #endregion Private property holders

    //v dotazu uvest alias pro navigacni vlastnosti (Order, ...)
    private static new string _primaryKeyLabelLower;

    //datove atributy objektu
    private DeliveringParcelAttributes _Attributes = new DeliveringParcelAttributes();

    #region Class internal data

    /// <summary>
    /// Vnitřní data uživatelského objektu
    /// </summary>
    internal class DeliveringParcelAttributes : ISObjectBaseAttributes
    {
      public DeliveringParcelAttributes()
      {
      }

      /// <summary>
      /// Unset numbers use int.MinValue as their empty marker, including the double fields, which
      /// hold it converted to double; navigation setters also write int.MinValue into the ID when
      /// the related object is cleared.
      /// </summary>
      public int IDDeliveringParcel = int.MinValue;
      public double Weight = int.MinValue;
      public double Price = int.MinValue;
      public int IDDeliveryMethod = int.MinValue;
      public int IDOrder = int.MinValue;
      public int IDParcelService = int.MinValue;
      public int IDDeliveringParcelSet = int.MinValue;
      public int IDPersonalDataHolder = int.MinValue;

      public string ServiceType = string.Empty;

      /// <summary>
      /// Stored as a short and exposed through the Status property cast to
      /// EnumDeliveringParcelState.
      /// </summary>
      public short Status = 0;
      public string Guid = String.Empty;

      public int Pieces = int.MinValue;

      public double Length = int.MinValue;
      public double Width = int.MinValue;
      public double Height = int.MinValue;
      public bool Fragile = false;
      public bool Oversized = false;
      public bool EveningDelivery = false;
      public double CODPrice = int.MinValue;
      public string VarSymbol = String.Empty;

      public int OrderNumber = int.MinValue;
      public string Name = String.Empty;
      public string Firm = String.Empty;
      public string Street = String.Empty;
      public string City = String.Empty;
      public string ZipCode = String.Empty;
      public string Country = String.Empty;
      public string Phone = String.Empty;
      public string Email = String.Empty;
      public string IDDeliveryPoint = String.Empty;

      public bool RegisteredInService = false;
      /// <summary>
      /// Unset dates hold DBEngine.DATETIME_NULL_VALUE.
      /// </summary>
      public DateTime RegisteredOn = DBEngine.DATETIME_NULL_VALUE;
      public bool PassedToService = false;
      public DateTime PassedOn = DBEngine.DATETIME_NULL_VALUE;

      public string Remark = String.Empty;
      public string ReturnedID1 = String.Empty;
      public string ReturnedID2 = String.Empty;
      public string ReturnedID3 = String.Empty;
      public string Errors = String.Empty;

      public string LabelUrl = String.Empty;
      public string TrackUrl = String.Empty;

      public string LastRequest = String.Empty;
      public DateTime LastRequestOn = DBEngine.DATETIME_NULL_VALUE;
      public short LastResult = 0;

      /// <summary>
      /// Stamped by UpdateEditedByUser; IsEditedByUser compares it with RegisteredOn.
      /// </summary>
      public DateTime EditedByUserOn = DBEngine.DATETIME_NULL_VALUE;

      public string Services = string.Empty;
      /// <summary>
      /// Semicolon-separated name=value pairs with URL-encoded values, parsed by OptionsAsDict and
      /// edited by SetOption.
      /// </summary>
      public string Options = string.Empty;

      /// <summary>
      /// LabelPrintedOn and LabelPrintedForID hold the registration time and first returned ID at
      /// the moment MarkLabelPrint ran; IsInvalidPrintedLabel checks the parcel against them.
      /// </summary>
      public DateTime LabelPrintedOn = DBEngine.DATETIME_NULL_VALUE;
      public string LabelPrintedForID = String.Empty;

      /// <summary>
      /// vraceni klice
      /// </summary>
      /// <returns></returns>
      public override int GetPrimaryKey()
      {
        // IDDeliveringParcel is the key the base class reads and assigns through these two
        // overrides.
        return IDDeliveringParcel;
      }

      /// <summary>
      /// priradit hodnotu primarniho klice
      /// </summary>
      /// <param name="Value"></param>
      public override void SetPrimaryKey(int Value)
      {
        IDDeliveringParcel = Value;
      }
    }
    #endregion Class internal data

    #region Constructors

    /// <summary>
    /// Parsed form of Options, built on the first read of OptionsAsDict; null means it must be
    /// rebuilt. Keys compare without case under the current culture, so "Flag" and "flag" are one
    /// key.
    /// </summary>
    private Dictionary<string, string> _optionsDict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Tento konstruktor se sem nepatri, ale je jen kvuli tomu, aby ho sami
    /// nedoplnila DevStudio.
    /// </summary>
    protected DeliveringParcel()
    {
      //tento konstruktor se nesmi vubec pouzit - je zde kvuli dedicnosti - nesmi byt public
      throw new Exception("Nespravne uziti, tento konstruktor se nesmi volat!");
    }

    //konstruktor pro konkretni sablonu v pripade ze jiz existuje v databazi
    public DeliveringParcel(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    //konstruktor pro konkretni sablonu v pripade ze jiz existuje v databazi
    public DeliveringParcel(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
      : base(11002, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
    {
    }

    //konstruktor pro konkretni sablonu v pripade ze jiz existuje v databazi
    public DeliveringParcel(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    {
    }

    public DeliveringParcel(BusinessCore core, ObjectAttributes attrs) : base(core, attrs)
    {
    }


    /// <summary>
    /// Creates a new parcel tied to a parcel service; assigning ParcelService also writes its key
    /// into IDParcelService through SetProperty, or int.MinValue when service is null.
    /// </summary>
    public DeliveringParcel(BusinessCore inBusinessCore, ParcelService service)
      : base(11002, inBusinessCore)
    {
      ParcelService = service;
    }

    //vlastni konstruktor
    public DeliveringParcel(BusinessCore inBusinessCore)
      : base(11002, inBusinessCore)
    {
    }

    #endregion Constructors

    #region Attribute properties

    /// <summary>
    /// No setter here; the key changes through the attribute class's SetPrimaryKey.
    /// </summary>
    public int IDDeliveringParcel
    {
      get
      {
        return _Attributes.IDDeliveringParcel;
      }
    }

    /// <summary>
    /// ServiceType, IDDeliveryPoint and Guid have no change check and do not stamp EditedByUserOn.
    /// </summary>
    [ExchangeAttrs(true)] public string ServiceType
    {
      get
      {
        CheckAttributes("ServiceType");
        return _Attributes.ServiceType;
      }
      set { _Attributes.ServiceType = SetAttrribute(ref _Attributes.ServiceType, value); }
    }
    [ExchangeAttrs(true)] public string IDDeliveryPoint
    {
      get
      {
        CheckAttributes("IDDeliveryPoint");
        return _Attributes.IDDeliveryPoint;
      }
      set { _Attributes.IDDeliveryPoint = SetAttrribute(ref _Attributes.IDDeliveryPoint, value); }
    }
    [ExchangeAttrs(true)] public EnumDeliveringParcelState Status
    {
      get
      {
        CheckAttributes("Status");
        return (EnumDeliveringParcelState)_Attributes.Status;
      }
      set
      {
        // Status is written only outside an exchange run or while importing from the server; in
        // any other exchange run the assignment is dropped without notice.
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.Status = SetAttrribute(ref _Attributes.Status, (short)value);
      }
    }
    [ExchangeAttrs(true)] public string Guid
    {
      get
      {
        CheckAttributes("Guid");
        return _Attributes.Guid;
      }
      set { _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value); }
    }

    [ExchangeAttrs(true)] public int OrderNumber
    {
      get
      {
        CheckAttributes("OrderNumber");
        return _Attributes.OrderNumber;
      }
      set
      {
        CheckAttributes("OrderNumber");
        if (_Attributes.OrderNumber != value)
        {
          // Once the parcel is registered with the service, changing the order number throws
          // unless importing from the server; assigning the same value never throws because of the
          // check above. Unlike Pieces, a change here does not stamp EditedByUserOn.
          if ((RegisteredInService) && (!_BusinessCore.ImportFromServer)) throw new InvalidOperationException("Nelze měnit pořadové číslo balíku, zásilka již byla registrována");

          _Attributes.OrderNumber = SetAttrribute(ref _Attributes.OrderNumber, value);
        }
      }
    }
    [ExchangeAttrs(true)] public int Pieces
    {
      get
      {
        CheckAttributes("Pieces");
        return _Attributes.Pieces;
      }
      set
      {
        CheckAttributes("Pieces");
        if (_Attributes.Pieces != value)
        {
          // Same registration lock as OrderNumber; a change that passes it also stamps
          // EditedByUserOn.
          if ((RegisteredInService) && (!_BusinessCore.ImportFromServer)) throw new InvalidOperationException("Nelze měnit počet balíků, zásilka již byla registrována");

          _Attributes.Pieces = SetAttrribute(ref _Attributes.Pieces, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public double Weight
    {
      get
      {
        CheckAttributes("Weight");
        return _Attributes.Weight;
      }
      set
      {
        CheckAttributes("Weight");
        // Because of this check, reassigning an equal value leaves EditedByUserOn untouched; only
        // a real change marks the parcel as edited.
        if (_Attributes.Weight != value)
        {
          _Attributes.Weight = SetAttrribute(ref _Attributes.Weight, value);
          UpdateEditedByUser();
        }
      }
    }
    /// <summary>
    /// Length, Width and Height carry no ExchangeAttrs attribute, unlike their neighbours, yet
    /// still stamp EditedByUserOn on change.
    /// </summary>
    public double Length
    {
      get
      {
        CheckAttributes("Length");
        return _Attributes.Length;
      }
      set
      {
        CheckAttributes("Length");
        if (_Attributes.Length != value)
        {
          _Attributes.Length = SetAttrribute(ref _Attributes.Length, value);
          UpdateEditedByUser();
        }
      }
    }
    public double Width
    {
      get
      {
        CheckAttributes("Width");
        return _Attributes.Width;
      }
      set
      {
        CheckAttributes("Width");
        if (_Attributes.Width != value)
        {
          _Attributes.Width = SetAttrribute(ref _Attributes.Width, value);
          UpdateEditedByUser();
        }
      }
    }
    public double Height
    {
      get
      {
        CheckAttributes("Height");
        return _Attributes.Height;
      }
      set
      {
        CheckAttributes("Height");
        if (_Attributes.Height != value)
        {
          _Attributes.Height = SetAttrribute(ref _Attributes.Height, value);
          UpdateEditedByUser();
        }
      }
    }

    [ExchangeAttrs(true)] public double Price
    {
      get
      {
        CheckAttributes("Price");
        return _Attributes.Price;
      }
      set
      {
        CheckAttributes("Price");
        if (_Attributes.Price != value)
        {
          _Attributes.Price = SetAttrribute(ref _Attributes.Price, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public double CODPrice
    {
      get
      {
        CheckAttributes("CODPrice");
        return _Attributes.CODPrice;
      }
      set
      {
        CheckAttributes("CODPrice");
        if (_Attributes.CODPrice != value)
        {
          _Attributes.CODPrice = SetAttrribute(ref _Attributes.CODPrice, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string VarSymbol
    {
      get
      {
        CheckAttributes("VarSymbol");
        return _Attributes.VarSymbol;
      }
      set
      {
        CheckAttributes("VarSymbol");
        if (_Attributes.VarSymbol != value)
        {
          _Attributes.VarSymbol = SetAttrribute(ref _Attributes.VarSymbol, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Remark
    {
      get
      {
        CheckAttributes("Remark");
        return _Attributes.Remark;
      }
      set
      {
        CheckAttributes("Remark");
        if (_Attributes.Remark != value)
        {
          _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public bool Fragile
    {
      get
      {
        CheckAttributes("Fragile");
        return _Attributes.Fragile;
      }
      set
      {
        CheckAttributes("Fragile");
        if (_Attributes.Fragile != value)
        {
          _Attributes.Fragile = SetAttrribute(ref _Attributes.Fragile, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public bool Oversized
    {
      get
      {
        CheckAttributes("Oversized");
        return _Attributes.Oversized;
      }
      set
      {
        CheckAttributes("Oversized");
        if (_Attributes.Oversized != value)
        {
          _Attributes.Oversized = SetAttrribute(ref _Attributes.Oversized, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public bool EveningDelivery
    {
      get
      {
        CheckAttributes("EveningDelivery");
        return _Attributes.EveningDelivery;
      }
      set
      {
        CheckAttributes("EveningDelivery");
        if (_Attributes.EveningDelivery != value)
        {
          _Attributes.EveningDelivery = SetAttrribute(ref _Attributes.EveningDelivery, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Firm
    {
      get
      {
        CheckAttributes("Firm");
        return _Attributes.Firm;
      }
      set
      {
        CheckAttributes("Firm");
        if (_Attributes.Firm != value)
        {
          _Attributes.Firm = SetAttrribute(ref _Attributes.Firm, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Name
    {
      get
      {
        CheckAttributes("Name");
        return _Attributes.Name;
      }
      set
      {
        CheckAttributes("Name");
        if (_Attributes.Name != value)
        {
          _Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Street
    {
      get
      {
        CheckAttributes("Street");
        return _Attributes.Street;
      }
      set
      {
        CheckAttributes("Street");
        if (_Attributes.Street != value)
        {
          _Attributes.Street = SetAttrribute(ref _Attributes.Street, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string City
    {
      get
      {
        CheckAttributes("City");
        return _Attributes.City;
      }
      set
      {
        CheckAttributes("City");
        if (_Attributes.City != value)
        {
          _Attributes.City = SetAttrribute(ref _Attributes.City, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string ZipCode
    {
      get
      {
        CheckAttributes("ZipCode");
        return _Attributes.ZipCode;
      }
      set
      {
        CheckAttributes("ZipCode");
        if (_Attributes.ZipCode != value)
        {
          _Attributes.ZipCode = SetAttrribute(ref _Attributes.ZipCode, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Country
    {
      get
      {
        CheckAttributes("Country");
        return _Attributes.Country;
      }
      set
      {
        CheckAttributes("Country");
        if (_Attributes.Country != value)
        {
          _Attributes.Country = SetAttrribute(ref _Attributes.Country, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Email
    {
      get
      {
        CheckAttributes("Email");
        return _Attributes.Email;
      }
      set
      {
        CheckAttributes("Email");
        if (_Attributes.Email != value)
        {
          _Attributes.Email = SetAttrribute(ref _Attributes.Email, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string Phone
    {
      get
      {
        CheckAttributes("Phone");
        return _Attributes.Phone;
      }
      set
      {
        CheckAttributes("Phone");
        if (_Attributes.Phone != value)
        {
          _Attributes.Phone = SetAttrribute(ref _Attributes.Phone, value);
          UpdateEditedByUser();
        }
      }
    }
    [ExchangeAttrs(true)] public string ReturnedID1
    {
      get
      {
        CheckAttributes("ReturnedID1");
        return _Attributes.ReturnedID1;
      }
      set
      {
        // Values returned by the service (IDs, URLs, errors, request log, registration flags)
        // follow the same gate as Status: ignored during an exchange run unless it is an import
        // from the server. They never stamp EditedByUserOn.
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.ReturnedID1 = SetAttrribute(ref _Attributes.ReturnedID1, value);
      }
    }
    [ExchangeAttrs(true)] public string ReturnedID2
    {
      get
      {
        CheckAttributes("ReturnedID2");
        return _Attributes.ReturnedID2;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.ReturnedID2 = SetAttrribute(ref _Attributes.ReturnedID2, value);
      }
    }
    [ExchangeAttrs(true)] public string ReturnedID3
    {
      get
      {
        CheckAttributes("ReturnedID3");
        return _Attributes.ReturnedID3;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.ReturnedID3 = SetAttrribute(ref _Attributes.ReturnedID3, value);
      }
    }
    [ExchangeAttrs(true)] public string LabelUrl
    {
      get
      {
        CheckAttributes("LabelUrl");
        return _Attributes.LabelUrl;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.LabelUrl = SetAttrribute(ref _Attributes.LabelUrl, value);
      }
    }
    [ExchangeAttrs(true)] public string TrackUrl
    {
      get
      {
        CheckAttributes("TrackUrl");
        return _Attributes.TrackUrl;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.TrackUrl = SetAttrribute(ref _Attributes.TrackUrl, value);
      }
    }
    [ExchangeAttrs(true)] public string Errors
    {
      get
      {
        CheckAttributes("Errors");
        return _Attributes.Errors;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value);
      }
    }
    [ExchangeAttrs(true)] public string LastRequest
    {
      get
      {
        CheckAttributes("LastRequest");
        return _Attributes.LastRequest;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.LastRequest = SetAttrribute(ref _Attributes.LastRequest, value);
      }
    }
    [ExchangeAttrs(true)] public DateTime LastRequestOn
    {
      get
      {
        CheckAttributes("LastRequestOn");
        return _Attributes.LastRequestOn;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.LastRequestOn = SetAttrribute(ref _Attributes.LastRequestOn, value);
      }
    }
    [ExchangeAttrs(true)] public short LastResult
    {
      get
      {
        CheckAttributes("LastResult");
        return _Attributes.LastResult;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.LastResult = SetAttrribute(ref _Attributes.LastResult, value);
      }
    }
    [ExchangeAttrs(true)] public DateTime EditedByUserOn
    {
      get
      {
        CheckAttributes("EditedByUserOn");
        return _Attributes.EditedByUserOn;
      }
      // Settable with no gate and no change check; UpdateEditedByUser writes it through here.
      set { _Attributes.EditedByUserOn = SetAttrribute(ref _Attributes.EditedByUserOn, value); }
    }
    [ExchangeAttrs(true)] public DateTime LabelPrintedOn
    {
      get
      {
        CheckAttributes("LabelPrintedOn");
        return _Attributes.LabelPrintedOn;
      }
      set
      {
        // The label-print marks use the opposite gate: they are ignored during an import from the
        // server and written otherwise, so an import cannot overwrite a print recorded here.
        if (!_BusinessCore.ImportFromServer) _Attributes.LabelPrintedOn = SetAttrribute(ref _Attributes.LabelPrintedOn, value); 
      }
    }
    [ExchangeAttrs(true)] public string LabelPrintedForID
    {
      get
      {
        CheckAttributes("LabelPrintedForID");
        return _Attributes.LabelPrintedForID;
      }
      set
      {
        CheckAttributes("LabelPrintedForID");
        if (_Attributes.LabelPrintedForID != value)
        {
          if (!_BusinessCore.ImportFromServer) _Attributes.LabelPrintedForID = SetAttrribute(ref _Attributes.LabelPrintedForID, value);
        }
      }
    }

    [ExchangeAttrs(true)] public string Services
    {
      get
      {
        CheckAttributes("Services");
        return _Attributes.Services;
      }
      set
      {
        CheckAttributes("Services");
        if (_Attributes.Services != value)
        {
          _Attributes.Services = SetAttrribute(ref _Attributes.Services, value);
          UpdateEditedByUser();
        }
      }
    }

    [ExchangeAttrs(true)]
    public string Options
    {
      get
      {
        CheckAttributes("Options");
        return _Attributes.Options;
      }
      set
      {
        CheckAttributes("Options");
        if (_Attributes.Options != value)
        {
          _Attributes.Options = SetAttrribute(ref _Attributes.Options, value);
          // Dropping the cache makes the next OptionsAsDict read parse the new string.
          _optionsDict = null;
          UpdateEditedByUser();
        }
      }
    }

    public Dictionary<string, string> OptionsAsDict
    {
      get
      {
        // The cached instance itself is returned, so a caller that changes it changes what later
        // reads and GetOption see, without touching Options.
        if (_optionsDict != null) return _optionsDict;

        _optionsDict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        // An empty or null Options yields an empty dictionary, which is then cached.
        if (string.IsNullOrEmpty(Options)) return _optionsDict;

        // Example: "a=1;b=x%20y;a=2" splits into three pairs; b maps to "x y" after URL-decoding,
        // and the second a is skipped because the first occurrence of a key wins.
        var pairs = Options.Split(';');
        foreach (string pair in pairs)
        {
          //inshipping.flags=hpd:20151221151900;
          var parts = Quaretix.InShop.Misc.General.StaticFunctions.SplitNameValue(pair);

          string key = parts[0];
          string value = string.Empty;
          // A pair that SplitNameValue returns as a single part keeps an empty value.
          if (parts.Length == 2) value = System.Web.HttpUtility.UrlDecode(parts[1]);

          if (!_optionsDict.ContainsKey(key)) _optionsDict.Add(key, value);
        }

        return _optionsDict;
      }

      set
      {
        // A null assignment is ignored and leaves Options and the cache unchanged.
        if (value == null) return;

        var list = new StringBuilder();
        
        foreach (var key in value.Keys)
        {
          if (list.Length != 0) list.Append(";");
          // Only values are URL-encoded; keys are written unchanged, so a key containing ";" would
          // be split apart on the next parse.
          var con = key + "=" + System.Web.HttpUtility.UrlEncode(value[key]);

          list.Append(con);
        }
        
        // Assigning Options clears the cache when the string changed; the next line then caches
        // the passed dictionary itself, so later reads return that instance with whatever comparer
        // it was built with.
        Options = list.ToString();
        _optionsDict = value;
      }
    }




    [ExchangeAttrs(true)] public bool RegisteredInService
    {
      get
      {
        CheckAttributes("RegisteredInService");
        return _Attributes.RegisteredInService;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.RegisteredInService = SetAttrribute(ref _Attributes.RegisteredInService, value);
      }
    }
    [ExchangeAttrs(true)] public DateTime RegisteredOn
    {
      get
      {
        CheckAttributes("RegisteredOn");
        return _Attributes.RegisteredOn;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.RegisteredOn = SetAttrribute(ref _Attributes.RegisteredOn, value);
      }
    }
    [ExchangeAttrs(true)] public bool PassedToService
    {
      get
      {
        CheckAttributes("PassedToService");
        return _Attributes.PassedToService;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.PassedToService = SetAttrribute(ref _Attributes.PassedToService, value);
      }
    }
    [ExchangeAttrs(true)] public DateTime PassedOn
    {
      get
      {
        CheckAttributes("PassedOn");
        return _Attributes.PassedOn;
      }
      set
      {
        if ((!_BusinessCore.ForExchange) || (_BusinessCore.ImportFromServer)) _Attributes.PassedOn = SetAttrribute(ref _Attributes.PassedOn, value);
      }
    }
    
    public int IDParcelService
    {
      get
      {
        CheckAttributes("IDParcelService");
        return _Attributes.IDParcelService;
      }
      set { _Attributes.IDParcelService = SetAttrribute(ref _Attributes.IDParcelService, value); }
    }

    public int IDDeliveringParcelSet
    {
      get
      {
        CheckAttributes("IDDeliveringParcelSet");
        return _Attributes.IDDeliveringParcelSet;
      }
      set { _Attributes.IDDeliveringParcelSet = SetAttrribute(ref _Attributes.IDDeliveringParcelSet, value); }

    }

    public int IDPersonalDataHolder
    {
      get
      {
        CheckAttributes("IDPersonalDataHolder");
        return _Attributes.IDPersonalDataHolder;
      }
      set { _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, value); }
    }

    public int IDOrder
    {
      get
      {
        CheckAttributes("IDOrder");
        return _Attributes.IDOrder;
      }
      set
      {
        _Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value);
      }
    }
    public int IDDeliveryMethod
    {
      get
      {
        CheckAttributes("IDDeliveryMethod");
        return _Attributes.IDDeliveryMethod;
      }
      set
      {
        CheckAttributes("IDDeliveryMethod");
        if (_Attributes.IDDeliveryMethod != value)
        {
          _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value);
          UpdateEditedByUser();
        }
      }
    }


    #endregion Attributes properties

    #region Property for navigation atributes

    public ParcelService ParcelService
    {
      // The getter refreshes the cached object through GetPropertyValue from IDParcelService; the
      // setter updates both the cache and IDParcelService. DeliveringParcelSet and
      // PersonalDataHolder below work the same way.
      get { return _ParcelService = (ParcelService)GetPropertyValue("ParcelService", _ParcelService, IDParcelService); }
      set { _ParcelService = (ParcelService)SetProperty(_ParcelService, value, ref _Attributes.IDParcelService, (value != null) ? value.IDParcelService : int.MinValue); }
    }

    public DeliveringParcelSet DeliveringParcelSet
    {
      get { return _DeliveringParcelSet = (DeliveringParcelSet)GetPropertyValue("DeliveringParcelSet", _DeliveringParcelSet, IDDeliveringParcelSet); }
      set { _DeliveringParcelSet = (DeliveringParcelSet)SetProperty(_DeliveringParcelSet, value, ref _Attributes.IDDeliveringParcelSet, (value != null) ? value.IDDeliveringParcelSet : int.MinValue); }
    }

    public Order Order
    {
      get
      {
        try
        {
          // A related order that no longer exists yields null instead of an error.
          _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
          return _Order;
        }
        catch (EdbItmNotExists)
        {
          return null;
        }
        catch (System.Reflection.TargetInvocationException ex)
        {
          // The lookup may wrap EdbItmNotExists in a TargetInvocationException one or two levels
          // deep; those cases also give null, and any other failure is rethrown.
          if ((ex.InnerException != null) && (ex.InnerException is EdbItmNotExists)) return null;
          if ((ex.InnerException != null) && (ex.InnerException.InnerException != null) && (ex.InnerException.InnerException is EdbItmNotExists)) return null;

          throw;
        }
        catch (Exception ex)
        {
          // Any other exception type gets the same inner-exception check before being rethrown.
          if ((ex.InnerException != null) && (ex.InnerException is EdbItmNotExists)) return null;
          if ((ex.InnerException != null) && (ex.InnerException.InnerException != null) && (ex.InnerException.InnerException is EdbItmNotExists)) return null;

          throw;
        }
      }
      set { _Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, (value != null) ? value.IDOrder : int.MinValue); }
    }

    public DeliveryMethod DeliveryMethod
    {
      get
      {
        try
        {
          // Unlike Order, every exception from this lookup is caught and reported as null, so a
          // null here does not tell a missing method apart from a failed load.
          _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
          return _DeliveryMethod;
        }
        catch (EdbItmNotExists)
        {
          return null;
        }
        catch (Exception)
        {
          return null;
        }
      }
      set { _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, (value != null) ? value.IDDeliveryMethod : int.MinValue); }
    }

    
    /// <summary>
    /// Holder dat pro GDPR - organizacni subjekt
    /// </summary>
    [ExchangeAttrs(true, CreateObjectMethod = "EnsurePersonalDataHolder")]
    public PersonalDataHolder PersonalDataHolder
    {
      // Resolved from IDPersonalDataHolder; EnsurePersonalDataHolder creates a holder when this
      // returns null.
      get { return _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder); }
      set { _PersonalDataHolder = (PersonalDataHolder)SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, value == null ? int.MinValue : value.IDPersonalDataHolder ); }
    }

    /// <summary>
    /// Dopravce
    /// Je odvozen od vlastnosti DeliveringParcelSet, pokud je zvolen
    /// </summary>
    public ParcelServiceCarrier Carrier
    {
      get
      {
        // Each read of DeliveringParcelSet goes through its getter; the result is null when no set
        // is assigned or the set has no carrier.
        if (DeliveringParcelSet != null
          && DeliveringParcelSet.Carrier != null)
          return DeliveringParcelSet.Carrier;
        return null;
      }
    }

    #endregion Property for navigation atributes

    #region Methods

    //Ziskani datove struktury objektu
    override protected BaseAttributes Attributes
    {
      // The base class reads and writes the data fields through this object.
      get { return _Attributes; }
    }

    //Ziskani modulu objektu
    override protected BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
    }

    protected override void SaveAttrs(bool CheckVersion)
    {
      //uloz navazujici objekty
      if (_DeliveringParcelSet != null)
      {
        // Only a set still waiting for insert is saved here; a set that is already stored is not
        // saved by this method.
        if (_DeliveringParcelSet.SaveState == EnumSaveState.INSERTED)
        {
          //vytvoreni 1:m vazby na tvurce objektu (pokud je INSERT)
          _DeliveringParcelSet.Save();
          // The set's new key is copied so this row points to the stored set.
          _Attributes.IDDeliveringParcelSet = _DeliveringParcelSet.IDDeliveringParcelSet;
        }
      }

      // Each save of the parcel creates the holder if needed, saves it and copies its key, so that
      // key is known before the base call writes the parcel row.
      EnsurePersonalDataHolder();
      _PersonalDataHolder.Save();
      _Attributes.IDPersonalDataHolder = _PersonalDataHolder.IDPersonalDataHolder;

      // Runs last so the row is written with the related keys set above.
      base.SaveAttrs(CheckVersion);
    }

    protected override EnumSaveState GetPropertiesState()
    {
      var properties = base.GetPropertiesState();

      //tady se resi ulozeni mkomplikovanejsich vazeb napr oznaceni 1:1 vazby

      return properties;
    }

    //virtualni funkce predavajici alias hlavniho klice
    protected override string GetPrimaryKeyLabelLower()
    {
      // The label is cached in a static field, so it is computed once and shared by all parcel
      // instances.
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower;
    }

    protected override void AssignDataFromObjectData(ObjectData inObjectData)
    {
      base.AssignDataFromObjectData(inObjectData);
      // Newly assigned data may carry a different Options string, so the parsed cache is dropped.
      _optionsDict = null;
    }

    public override void Refresh()
    {
      base.Refresh();
      // Same reason as after AssignDataFromObjectData: the reload may change Options.
      _optionsDict = null;
    }

    /// <summary>
    /// Nacte chybejici data objektu z databaze
    /// </summary>
    public override async Task RefreshAsync()
    {
      await base.RefreshAsync();
      // Cleared after the await, once the reloaded data are in place.
      _optionsDict = null;
    }


    private void UpdateEditedByUser()
    {
      // Skipped during exchange runs, so values set by an exchange do not count as user edits for
      // IsEditedByUser.
      if (!_BusinessCore.ForExchange) EditedByUserOn = DateTime.Now;
    }

    public override void PrefillValues()
    {
      base.PrefillValues();
      EnsureCommHolder();
    }

    /// <summary>
    /// Set option to Options attribute
    /// </summary>
    /// <param name="name">option name</param>
    /// <param name="value">option value</param>
    public void SetOption(string name, string value)
    {
      // With no options yet, the string becomes the single encoded pair; for example
      // SetOption("del_insurance", "1") gives "del_insurance=1".
      if (string.IsNullOrEmpty(Options)) Options = name + "=" + System.Web.HttpUtility.UrlEncode(value);
      else
      {
        var optionStrings = Options.Split(';');
        var newStrings = new List<string>();
        bool found = false;

        foreach (var optionStr in optionStrings)
        {
          var parts = Quaretix.InShop.Misc.General.StaticFunctions.SplitNameValue(optionStr);

          string key = parts[0];
          string val = string.Empty;
          if (parts.Length == 2) val = System.Web.HttpUtility.UrlDecode(parts[1]);

          // Names match without case, and the stored key keeps its original spelling; every entry
          // with that name is replaced, not just the first.
          if (string.Compare(name, key, true) == 0)
          {
            //option must be updated in Options string
            string str = key + "=" + System.Web.HttpUtility.UrlEncode(value);
            newStrings.Add(str);
            found = true;
          }
          else newStrings.Add(optionStr);

        }
        // Example: Options "a=1;b=2" with SetOption("B", "x y") gives "a=1;b=x+y", since UrlEncode
        // turns the space into "+"; SetOption("c", "3") instead appends ";c=3".
        if (!found) newStrings.Add(name + "=" + System.Web.HttpUtility.UrlEncode(value));
        var minsertedInString = String.Join(";", newStrings);
        // Going through the Options setter clears the parsed cache and stamps EditedByUserOn when
        // the string changed.
        Options = minsertedInString;
      }
    }

    public string GetOption(string name)
    {
      if (string.IsNullOrEmpty(Options)) return string.Empty;
      // The lookup goes through the cached dictionary and ignores case; a missing name gives an
      // empty string, the same as an empty value.
      if (OptionsAsDict.ContainsKey(name)) return OptionsAsDict[name];
      return string.Empty;
    }


    /// <summary>
    /// Zaznamy o vyuzitych uckelech zpracovani
    /// </summary>
    [ExchangeAttrs(true, "PersonalDataHolder", "PersonalDataHolder", CreateCollectionMethod = "EnsurePersonalDataHolder")]
    public AssignedProcessingReasonCollection ProcessingReasons
    {
      // Null when no holder exists; this getter does not create one.
      get { return PersonalDataHolder == null ? null : PersonalDataHolder.ProcessingReasons; }
    }

    /// <summary>
    /// Data erased
    /// </summary>
    public bool PersonalDataIsErased
    {
      get { return PersonalDataHolder == null ? false : PersonalDataHolder.IsDataErased; }
      // The setters create the holder first, so setting these flags on a parcel without one adds a
      // new holder that the next save stores.
      set { EnsurePersonalDataHolder(); if (PersonalDataHolder != null) PersonalDataHolder.IsDataErased = value; }
    }

    /// <summary>
    /// Data are taken from legacy system (missing associated datasubject and processing purpose)
    /// </summary>
    public bool PersonalDataIsLegacy
    {
      get { return PersonalDataHolder == null ? false : PersonalDataHolder.IsLegacy; }
      set { EnsurePersonalDataHolder(); if (PersonalDataHolder != null) PersonalDataHolder.IsLegacy = value; }
    }

    public void EnsurePersonalDataHolder()
    {
      // Reads through the PersonalDataHolder getter, so a holder already referenced by
      // IDPersonalDataHolder is used first; a new holder is kept only in the field, and its key
      // reaches IDPersonalDataHolder in SaveAttrs.
      if (PersonalDataHolder == null)
        _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.DELIVERINGPARCEL, 0);
    }

    /// <summary>
    /// date when personal data were erased
    /// </summary>
    public DateTime PersonalDataErasedOn
    {
      // Without a holder the date reads as DateTime.MinValue.
      get { return PersonalDataHolder == null ? DateTime.MinValue : PersonalDataHolder.DataErasedOn; }
      set { EnsurePersonalDataHolder(); if (PersonalDataHolder != null) PersonalDataHolder.DataErasedOn = value; }
    }


    /// <summary>
    /// Copies price, weight, order, delivery method, cash-on-delivery data, delivery point and
    /// receiver address from the order; index is the parcel's position among the order's parcels,
    /// and service supplies the cash-on-delivery rule for later parcels.
    /// </summary>
    public void SetPropertiesByOrder(Order order, int index, ParcelService service)
    {
      // Price
      this.Price = order.CustomerPriceWithVAT;

      // Weight
      this.Weight = order.Weight;

      // Order
      this.Order = order;

      // order.SelectedDeliveryMethod and order.SelectedPaymentMethod are read without null checks,
      // so both must be set before this call.
      this.DeliveryMethod = order.SelectedDeliveryMethod.DeliveryMethod;

      // COD
      if (order.SelectedPaymentMethod.PaymentMethod.UniqueID == "PAY_CASHONDELIVERY" || order.SelectedPaymentMethod.PaymentMethod.PaymentType == (int)EnumPaymentType.ONDELIVERY)
      {
        bool cashOnDelivery = true;
        // Parcels after the first carry cash on delivery only when the service's
        // CODPriceForFirstParcelOnly attribute is false. It defaults to true, so by default index
        // 0 gets CODPrice and VarSymbol and index 1 or higher gets neither.
        if (index > 0)
        {
          //u prvniho balicku zadavat dobirku? default: True
          cashOnDelivery = !service.GetBoolAttr("CODPriceForFirstParcelOnly", true);
        }

        if (cashOnDelivery)
        {
          // The collected amount is the order's price including payment, while Price above comes
          // from CustomerPriceWithVAT.
          CODPrice = order.CustomerPriceAndPaymentWithVAT;
          VarSymbol = order.DocumentNumberAsVS;
        }
      }

      // Delivery point
      if (!string.IsNullOrEmpty(this.Order.SelectedDeliveryMethod.IDDeliveryPoint)) IDDeliveryPoint = this.Order.SelectedDeliveryMethod.IDDeliveryPoint;

      string name    = string.Empty;
      string address = string.Empty;
      string city    = string.Empty;
      string zip     = string.Empty;
      string phone   = string.Empty;
      string email   = string.Empty;
      string country = string.Empty;

      Address adrs = null;

      // The delivery address is preferred, with the invoice address as fallback; with neither, the
      // receiver fields keep their current values.
      if (order.DeliveryAddress != null)
      {
        adrs = order.DeliveryAddress;
      }
      else if (order.InvoiceAddress != null)
      {
        adrs = order.InvoiceAddress;
      }

      if (adrs != null)
      {
        Firm = adrs.FirmName;

        name = adrs.FirstName;
        // First name and surname are joined with a space only when both are non-empty, so a first
        // name alone gives just that name with no trailing space.
        if (!string.IsNullOrEmpty(adrs.Surname) && !string.IsNullOrEmpty(name)) name += " ";
        name += adrs.Surname;

        Name = name;

        city = adrs.City;
        City = city;

        ZipCode = adrs.ZipCode;

        address = adrs.Street;
        // Example: Street "Main", StreetNo "5", Street2 "Flat 2" gives "Main 5", a CRLF, then
        // "Flat 2"; an empty street with StreetNo "5" leaves just "5".
        if (!string.IsNullOrEmpty(adrs.StreetNo) && !string.IsNullOrEmpty(address)) address += " ";
        address += adrs.StreetNo;
        if (!string.IsNullOrEmpty(adrs.Street2) && !string.IsNullOrEmpty(address)) address += "\r\n";
        address += adrs.Street2;

        Street = address;

        phone = adrs.Phone;
        // The mobile number is appended when a landline exists, for example "123; 456". With
        // no landline, the mobile number alone is used.
        if (!string.IsNullOrEmpty(phone) && !string.IsNullOrEmpty(adrs.CellPhone)) phone = phone + "; " + adrs.CellPhone;
        else if (string.IsNullOrEmpty(phone)) phone = adrs.CellPhone;

        Phone = phone;

        email = adrs.Email;

        Email = email;

        country = adrs.CountryTextCode;

        this.Country = country;
      }
    }

    public void CloneReceiverTo(DeliveringParcel target)
    {
      // Copies through the target's setters, so each changed value stamps the target's
      // EditedByUserOn.
      target.Firm = this.Firm;
      target.Name = Name;
      target.Street = Street;
      target.City = City;
      target.ZipCode = ZipCode;
      target.Country = this.Country;
      target.Phone = Phone;
      target.Email = Email;
    }

    public bool IsEditedByUser
    {
      get
      {
        // Example: registered at 10:00 and edited at 10:05 gives true; edited at 09:55 gives
        // false, as does a RegisteredOn not later than DateTime.MinValue.
        return RegisteredOn > DateTime.MinValue && EditedByUserOn > RegisteredOn;
      }
    }

    public bool Insurance
    {
      get
      {
        //Pojisteni si zadam jako option, abych nemusel menit databazi
        string val = GetOption("del_insurance");
        // A stored value is parsed with StaticFunctions.BoolFromString; a missing option reads as
        // false.
        if (!string.IsNullOrEmpty(val)) return StaticFunctions.BoolFromString(val);
        return false;
      }
      set
      {
        int v = 0;
        if (value) v = 1;

        // Stored as "1" or "0" in the del_insurance option through SetOption, which also clears
        // the options cache.
        SetOption("del_insurance", v.ToString());
      }
    }

    public void ClonePriceTo(DeliveringParcel target)
    {
      target.Price = this.Price;
      target.CODPrice = CODPrice;
      target.VarSymbol = VarSymbol;
    }

    public void CloneServiceTo(DeliveringParcel target)
    {
      target.ServiceType = ServiceType;
      target.Services = Services;
    }

    public void CloneSizeTo(DeliveringParcel target)
    {
      target.Width = Width;
      target.Height = Height;
      target.Length = Length;
    }

    public void MarkLabelPrint()
    {
      // Records the registration time rather than the current time, so a later registration makes
      // RegisteredOn exceed LabelPrintedOn and IsInvalidPrintedLabel report the label as stale.
      // The parcel is saved at once.
      LabelPrintedOn = RegisteredOn;
      LabelPrintedForID = ReturnedID1;
      Save();
    }

    /// <summary>
    /// Example: a label marked after registration at 10:00 with returned ID "A" becomes invalid if
    /// the service later returns ID "B", if the parcel is edited at 10:05, or if it is registered
    /// again at 11:00.
    /// </summary>
    public bool IsInvalidPrintedLabel()
    {
      if (LabelPrintedOn == DateTime.MinValue) return false; //neni znacena
      //empty archive tracking number or different from ReturnedId1 attribute
      if (string.IsNullOrEmpty(LabelPrintedForID) || LabelPrintedForID != ReturnedID1) return true;
      //parcel is changed by the user or registered again to the service
      if ((IsEditedByUser) || RegisteredOn > LabelPrintedOn) return true;

      return false;
    }
    #endregion Methods
  }

}
