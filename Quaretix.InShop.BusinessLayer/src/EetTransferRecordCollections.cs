using System;
using Quaretix.InShop.DatabaseLayer;


namespace Quaretix.InShop.BusinessLayer
{
	public class EetTransferRecordLogCollection : BasicCollection
	{
		public EetTransferRecordLogCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		protected EetTransferRecordLogCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		internal EetTransferRecordLogCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
#if true
		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}
		public new EetTransferRecordLog this[int index]
		{
			get
			{
				return (EetTransferRecordLog)base.GetObject(index);
			}
		}
#endif
	}

	public class EetTransferRecordLogCollectionForTransfer : EetTransferRecordLogCollection
	{
		public EetTransferRecordLogCollectionForTransfer(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		public EetTransferRecordLogCollectionForTransfer(BusinessCore inpBusinessCore, string inpName, EetTransferRecord owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		public EetTransferRecordLogCollectionForTransfer(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
	}

	public class EetTransferRecordCollection : BasicCollection
	{
		public EetTransferRecordCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		internal EetTransferRecordCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		internal EetTransferRecordCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
#if true
		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}
		public new EetTransferRecord this[int index]
		{
			get
			{
				return (EetTransferRecord)base.GetObject(index);
			}
		}
		public EetTransferRecord FindByGuid(Guid guid)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].guid == guid)
					return this[i];
			}
			return null;
		}
#endif
	}

	public class EetTransferRecordCollectionForProvider : EetTransferRecordCollection
	{
		public EetTransferRecordCollectionForProvider(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		public EetTransferRecordCollectionForProvider(BusinessCore inpBusinessCore, string inpName, EetProvider owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		public EetTransferRecordCollectionForProvider(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
	}

	public class EetTransferRecordCollectionForOrder : EetTransferRecordCollection
	{
		public EetTransferRecordCollectionForOrder(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		public EetTransferRecordCollectionForOrder(BusinessCore inpBusinessCore, string inpName, Order owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		public EetTransferRecordCollectionForOrder(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
	}

	public class EetTransferRecordCollectionForOrderPaymentMethod : EetTransferRecordCollection
	{
		public EetTransferRecordCollectionForOrderPaymentMethod(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}
		public EetTransferRecordCollectionForOrderPaymentMethod(BusinessCore inpBusinessCore, string inpName, OrderPaymentMethod owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}
		public EetTransferRecordCollectionForOrderPaymentMethod(BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }
	}
	
	internal class EetTransferRecordLogAttributes : MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDTransferRecordLog;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDTransferRecordLog = Value;
		}

		public int IDTransferRecordLog = int.MinValue;
		public int IDTransferRecord = int.MinValue;
		public string UUID = string.Empty;
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime TransferDate = DBEngine.DATETIME_NULL_VALUE;
		public DateTime SendOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime AnsweredOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ServerDate = DBEngine.DATETIME_NULL_VALUE;
		public double PaidAmount = int.MinValue;
		public short State = 0;
		public bool IsPostponed = false;
		public bool IsTest = false;
		public string SigningCode = string.Empty;
		public string SigningCodeDigest = string.Empty;
		public string TransferDocID = string.Empty;
		public string ReceivedTransferID = string.Empty;
		public double AmountNoVAT = int.MinValue;
		public double AmountVAT1 = int.MinValue;
		public double VAT1 = int.MinValue;
		public double AmountVAT2 = int.MinValue;
		public double VAT2 = int.MinValue;
		public double AmountVAT3 = int.MinValue;
		public double VAT3 = int.MinValue;
		public double UsedAmount1 = int.MinValue;
		public double UsedAmount2 = int.MinValue;
		public double UsedAmount3 = int.MinValue;
		public double AmountForNextUse = int.MinValue;
		public double NextUseAmount = int.MinValue;
		public short Mode = 0;
		public bool IsWarning = false;
		public string Errors = string.Empty;
		public string Warnings = string.Empty;
		public string Response = string.Empty;
		public string Message = string.Empty;
		public bool InPlaygroundMode = false;
		public bool ServerAsTest = false;
	}

	public class EetTransferRecordLog : BaseBusinessObject
	{
		#region Declaration
		private EetTransferRecord _EETTransferRecord;		
		#endregion

		#region Attribute handling callbacks
		protected override MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override void CreateAttributes()
		{
			_Attributes = new EetTransferRecordLogAttributes();
		}
		#endregion

		private EetTransferRecordLogAttributes _Attributes = new EetTransferRecordLogAttributes();

		#region Constructors
		public EetTransferRecordLog(BusinessCore core)
			: base(core)
		{
		}

		public EetTransferRecordLog(BusinessCore core, int primaryKey)
			: base(core, primaryKey)
		{
		}
		public EetTransferRecordLog(BusinessCore core, EetTransferRecord inTransferRecord)
			: base(core)
		{
			EETTransferRecord = inTransferRecord;
            CopyValuesFromTransferRecord();
		}
		public EetTransferRecordLog(BusinessCore core, MicroCore.ObjectAttributes objAttributes)
			: base(core, objAttributes)
		{
		}
		public EetTransferRecordLog(BusinessCore core, MicroCore.ObjectData objectData, string propertyName)
			: base(core, objectData, propertyName)
		{
		}
		#endregion


		#region Properties
		public int IDTransferRecordLog
		{
			get
			{
				CheckAttributes();
				return _Attributes.GetPrimaryKey();
			}
		}

		public int IDTransferRecord
		{
			get
			{
				CheckAttributes("IDTransferRecord");
				return _Attributes.IDTransferRecord;
			}
			set
            {
                if (value > 0)
                {
                    _EETTransferRecord = new EetTransferRecord(_BusinessCore, value);
                    _Attributes.IDTransferRecord = value;
                    MarkAsUpdated();
                }
			}
		}

		public string UUID
		{
			get
			{
				CheckAttributes("UUID");
				return _Attributes.UUID;
			}
			set
			{
				_Attributes.UUID = SetAttrribute(ref _Attributes.UUID, value);
			}
		}

		[ExchangeAttrs(true)]
		public double PaidAmount
		{
			get
			{
				CheckAttributes("PaidAmount");
				return _Attributes.PaidAmount;
			}
			set
			{
				_Attributes.PaidAmount = SetAttrribute(ref _Attributes.PaidAmount, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime TransferDate
		{
			get
			{
				CheckAttributes("TransferDate");
				return _Attributes.TransferDate;
			}
			set
			{
				_Attributes.TransferDate = SetAttrribute(ref _Attributes.TransferDate, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime CreatedOn
		{
			get
			{
				CheckAttributes("CreatedOn");
				return _Attributes.CreatedOn;
			}
			set
			{
				_Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime SendOn
		{
			get
			{
				CheckAttributes("SendOn");
				return _Attributes.SendOn;
			}
			set
			{
				_Attributes.SendOn = SetAttrribute(ref _Attributes.SendOn, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime AnsweredOn
		{
			get
			{
				CheckAttributes("AnsweredOn");
				return _Attributes.AnsweredOn;
			}
			set
			{
				_Attributes.AnsweredOn = SetAttrribute(ref _Attributes.AnsweredOn, value);
			}
		}

		[ExchangeAttrs(true)]
		public DateTime ServerDate
		{
			get
			{
				CheckAttributes("ServerDate");
				return _Attributes.ServerDate;
			}
			set
			{
				_Attributes.ServerDate = SetAttrribute(ref _Attributes.ServerDate, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool IsPostponed
		{
			get
			{
				CheckAttributes("IsPostponed");
				return _Attributes.IsPostponed;
			}
			set
			{
				_Attributes.IsPostponed = SetAttrribute(ref _Attributes.IsPostponed, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool IsTest
		{
			get
			{
				CheckAttributes("IsTest");
				return _Attributes.IsTest;
			}
			set
			{
				_Attributes.IsTest = SetAttrribute(ref _Attributes.IsTest, value);
			}
		}

		[ExchangeAttrs(true)]
		public bool InPlaygroundMode
		{
			get
			{
				CheckAttributes("InPlaygroundMode");
				return _Attributes.InPlaygroundMode;
			}
			set
			{
				_Attributes.InPlaygroundMode = SetAttrribute(ref _Attributes.InPlaygroundMode, value);
			}
		}

		[ExchangeAttrs(true)]
		public string ReceivedTransferID
		{
			get
			{
				CheckAttributes("ReceivedTransferID");
				return _Attributes.ReceivedTransferID;
			}
			set
			{
				_Attributes.ReceivedTransferID = SetAttrribute(ref _Attributes.ReceivedTransferID, value);
			}
		}

		[ExchangeAttrs(true)]
		public string SigningCode
		{
			get
			{
				CheckAttributes("SigningCode");
				return _Attributes.SigningCode;
			}
			set
			{
				_Attributes.SigningCode = SetAttrribute(ref _Attributes.SigningCode, value);
			}
		}

		[ExchangeAttrs(true)]
		public string SigningCodeDigest
		{
			get
			{
				CheckAttributes("SigningCodeDigest");
				return _Attributes.SigningCodeDigest;
			}
			set
			{
				_Attributes.SigningCodeDigest = SetAttrribute(ref _Attributes.SigningCodeDigest, value);
			}
		}
		public string FIK
		{
			get
			{
				return ReceivedTransferID;
			}
			set
			{
				ReceivedTransferID = value;
			}
		}
		public string PKP
		{
			get
			{
				return SigningCode;
			}
			set
			{
				SigningCode = value;
			}
		}
		public string BKP
		{
			get
			{
				return SigningCodeDigest;
			}
			set
			{
				SigningCodeDigest = value;
			}
		}
		[ExchangeAttrs(true)]
		public EetTransferRecord EETTransferRecord
		{
			get
			{
                _EETTransferRecord = (EetTransferRecord)GetPropertyValue("EETTransferRecord", _EETTransferRecord, IDTransferRecord);

				return _EETTransferRecord;
			}
			set
			{
				_EETTransferRecord = (EetTransferRecord)SetProperty(_EETTransferRecord, value, ref _Attributes.IDTransferRecord, (value != null) ? value.IDTransferRecord : int.MinValue);
			}
		}

		public string TransferDocId
		{
			get
			{
				CheckAttributes("TransferDocId");
				return _Attributes.TransferDocID;
			}
			set
			{
				_Attributes.TransferDocID = SetAttrribute(ref _Attributes.TransferDocID, value);
			}
		}
		public double AmountNoVAT
		{
			get
			{
				CheckAttributes("AmountNoVAT");
				return _Attributes.AmountNoVAT;
			}
			set
			{
				_Attributes.AmountNoVAT = SetAttrribute(ref _Attributes.AmountNoVAT, value);
			}
		}
		
		public double AmountVAT1
		{
			get
			{
				CheckAttributes("AmountVAT1");
				return _Attributes.AmountVAT1;
			}
			set
			{
				_Attributes.AmountVAT1 = SetAttrribute(ref _Attributes.AmountVAT1, value);
			}
		}
		
		public double VAT1
		{
			get
			{
				CheckAttributes("VAT1");
				return _Attributes.VAT1;
			}
			set
			{
				_Attributes.VAT1 = SetAttrribute(ref _Attributes.VAT1, value);
			}
		}
		
		public double AmountVAT2
		{
			get
			{
				CheckAttributes("AmountVAT2");
				return _Attributes.AmountVAT2;
			}
			set
			{
				_Attributes.AmountVAT2 = SetAttrribute(ref _Attributes.AmountVAT2, value);
			}
		}
		
		public double VAT2
		{
			get
			{
				CheckAttributes("VAT2");
				return _Attributes.VAT2;
			}
			set
			{
				_Attributes.VAT2 = SetAttrribute(ref _Attributes.VAT2, value);
			}
		}
		
		public double AmountVAT3
		{
			get
			{
				CheckAttributes("AmountVAT3");
				return _Attributes.AmountVAT3;
			}
			set
			{
				_Attributes.AmountVAT3 = SetAttrribute(ref _Attributes.AmountVAT3, value);
			}
		}
		
		public double VAT3
		{
			get
			{
				CheckAttributes("VAT3");
				return _Attributes.VAT3;
			}
			set
			{
				_Attributes.VAT3 = SetAttrribute(ref _Attributes.VAT3, value);
			}
		}
		
		public double AmountForNextUse
		{
			get
			{
				CheckAttributes("AmountForNextUse");
				return _Attributes.AmountForNextUse;
			}
			set
			{
				_Attributes.AmountForNextUse = SetAttrribute(ref _Attributes.AmountForNextUse, value);
			}
		}
		
		public double NextUseAmount
		{
			get
			{
				CheckAttributes("NextUseAmount");
				return _Attributes.NextUseAmount;
			}
			set
			{
				_Attributes.NextUseAmount = SetAttrribute(ref _Attributes.NextUseAmount, value);
			}
		}

		public EetTransferRecordState State
		{
			get
			{
				CheckAttributes("Mode");
				return (EetTransferRecordState)_Attributes.State;
			}
			set
			{
				_Attributes.State = SetAttrribute(ref _Attributes.State, (short)value);
			}
		}
		public short Mode
		{
			get
			{
				CheckAttributes("Mode");
				return _Attributes.Mode;
			}
			set
			{
				_Attributes.Mode = SetAttrribute(ref _Attributes.Mode, value);
			}
		}
		
		public bool IsWarning
		{
			get
			{
				CheckAttributes("IsWarning");
				return _Attributes.IsWarning;
			}
			set
			{
				_Attributes.IsWarning = SetAttrribute(ref _Attributes.IsWarning, value);
			}
		}
		
		public bool ServerAsTest
		{
			get
			{
				CheckAttributes("ServerAsTest");
				return _Attributes.ServerAsTest;
			}
			set
			{
				_Attributes.ServerAsTest = SetAttrribute(ref _Attributes.ServerAsTest, value);
			}
		}

		
		public string Warnings
		{
			get
			{
				CheckAttributes("Warnings");
				return _Attributes.Warnings;
			}
			set
			{
				_Attributes.Warnings = SetAttrribute(ref _Attributes.Warnings, value);
			}
		}
		
		public string Errors
		{
			get
			{
				CheckAttributes("Errors");
				return _Attributes.Errors;
			}
			set
			{
				_Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value);
			}
		}
		
		public string Response
		{
			get
			{
				CheckAttributes("Response");
				return _Attributes.Response;
			}
			set
			{
				_Attributes.Response = SetAttrribute(ref _Attributes.Response, value);
			}
		}
		
		public string Message
		{
			get
			{
				CheckAttributes("Message");
				return _Attributes.Message;
			}
			set
			{
				_Attributes.Message = SetAttrribute(ref _Attributes.Message, value);
			}
		}
		#endregion

        private void CopyValuesFromTransferRecord()
        {
            PrefillValues();
            PaidAmount = EETTransferRecord.PaidAmount;
            AmountNoVAT = EETTransferRecord.AmountNoVAT;
            AmountVAT1 = EETTransferRecord.AmountVAT1;
            VAT1 = EETTransferRecord.VAT1;
            AmountVAT2 = EETTransferRecord.AmountVAT2;
            VAT2 = EETTransferRecord.VAT2;
            AmountVAT3 = EETTransferRecord.AmountVAT3;
            VAT3 = EETTransferRecord.VAT3;
            AmountForNextUse = EETTransferRecord.AmountForNextUse;
            NextUseAmount = EETTransferRecord.NextUseAmount;
            IsPostponed = EETTransferRecord.IsPostponed;
            IsTest = EETTransferRecord.IsTest;
            InPlaygroundMode = EETTransferRecord.InPlaygroundMode;
            Mode = EETTransferRecord.Mode;
            TransferDate = EETTransferRecord.TransferDate;
			TransferDocId = EETTransferRecord.TransferDocId;
        }
	}
}
