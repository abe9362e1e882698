
namespace Quaretix.InShop.BusinessLayer
{
	public class OrderSetting
	{
		private BusinessCore _BusinessCore;
		private bool _PreOrderByNotInStoreEnabled=false;
		private bool _PreOrderByPreparingEnabled=false;
		/// <summary>
		/// 720 hours is 30 days.
		/// </summary>
		private int _IncludeProcessingOrdersNewerHours=720;
		private bool _SubtractCancelledOrdersFromReserved=false;
		private bool _IncludeCancelRequestInReserved=true;
		private int _CancelledIgnoreHours=0;
		private bool _NegativeReservationsEnabled=true;

		public OrderSetting(BusinessCore inBusinessCore)
		{
			_BusinessCore=inBusinessCore;
			RefreshSetting();
		}

		/// <summary>
		/// pri prazdnom sklade  nepovoli pridat polozku do objednavky
		/// </summary>
		public bool PreOrderByNotInStoreEnabled
		{
			get{ return _PreOrderByNotInStoreEnabled; }
		}
		/// <summary>
		/// pri vyprodanom sklade  povoli pridat polozku do objednavky
		/// </summary>
		public bool PreOrderByPreparingEnabled
		{
			get{ return _PreOrderByPreparingEnabled;}
		}
		public bool PaymentFreeByDelivery
		{
			get;
			set;
		}
		/// <summary>
		/// User field na ukladani informace specifické pro každý systém - osobní číslo, etc.
		/// </summary>
		public string UserField1
		{
			get;
			set;
		}

		/// <summary>
		/// User field na ukladani informace specifické pro každý systém - osobní číslo, etc.
		/// </summary>
		public string UserField2
		{
			get;
			set;
		}
		/// <summary>
		/// User field na ukladani informace specifické pro každý systém - osobní číslo, etc.
		/// </summary>
		public string UserField3
		{
			get;
			set;
		}
		/// <summary>
		/// Jestli se od skladu maji odecitat i objednavky, ktere nastavily "zpracovava se" -  flag "reserve" je pak zaples
		/// </summary>
		public bool IncludeProcessingOrdersInReserved
		{
			get;
			set;
		}
		/// <summary>
		/// Nad jak stare objednavky se uplatmni flag IncludeProcessingOrdersInReserved
		/// </summary>
		public int IncludeProcessingOrdersNewerHours
		{
			get
			{
				return _IncludeProcessingOrdersNewerHours;
			}
			set
			{
				_IncludeProcessingOrdersNewerHours=value;
			}
		}
		/// <summary>
		/// Jestli se od skladu odecitaji i rezervace u objednavek, ktere jsou ve stavu "stornovano"
		/// </summary>
		public bool SubtractCancelledOrdersFromReserved
		{
			get
			{
				return _SubtractCancelledOrdersFromReserved;
			}
		}

		public bool IncludeCancelRequestInReserved
		{
			get
			{
				return _IncludeCancelRequestInReserved;
			}
		}
		/// <summary>
		/// Kolik hodin nazpet se budou nastavene stornovane objednavky promitat do rezervace
		/// </summary>
		public int CancelledIgnoreHours
		{
			get
			{
				return _CancelledIgnoreHours;
			}
		}

		/// <summary>
		/// Povoleni ramazani rezervaci na sklade pri stornu objednavek
		/// </summary>
		public bool NegativeReservationsEnabled
		{
			get
			{
				return _NegativeReservationsEnabled;
			}
			set
			{
				_NegativeReservationsEnabled = value;
			}
		}
		/// <summary>
		/// Fills values only when the ORDERSETTINGS section exists, otherwise the field defaults
		/// remain. The direct casts throw if a stored value is missing or of another type; only
		/// PAYMENTFREEBYDELIVERY is type-checked first.
		/// </summary>
		public void RefreshSetting()
		{
			GlobalSettSection settSections=_BusinessCore.GetGlobalSettSection("ORDERSETTINGS");
			if (settSections != null)
			{
				DocumentNumberMasc=(string)settSections.FindValue("GENERAL","DocumentNumberMasc");
				ExpiratonTime=(int)settSections.FindValue("GENERAL","EXPIRATIONTIME");
				_PreOrderByNotInStoreEnabled   =(bool)settSections.FindValue("PREORDER","NOTINSTORE");
				_PreOrderByPreparingEnabled=(bool)settSections.FindValue("PREORDER","PREPARING");
				UserField1 = (string)settSections.FindValue("GENERAL", "UserField1");
				UserField2 = (string)settSections.FindValue("GENERAL", "UserField2");
				UserField3 = (string)settSections.FindValue("GENERAL", "UserField3");
				object paymFreByDeliv = settSections.FindValue("GENERAL", "PAYMENTFREEBYDELIVERY");
				if (paymFreByDeliv is bool)
					PaymentFreeByDelivery = (bool)paymFreByDeliv;
			}
		}
		/// <summary>
		/// Default format with three placeholders for string.Format.
		/// </summary>
		string _DocumentNumberMasc="{0}{1}{2}";
		public string DocumentNumberMasc
		{
			get{ return _DocumentNumberMasc;}
			set{ _DocumentNumberMasc=value;}
		}
		int _ExpiratonTime=0;
		public int ExpiratonTime
		{
			get{ return _ExpiratonTime;}
			set{ _ExpiratonTime=value;}
		}
	}
}
