/*
 * Persists a communication holder: a short type code plus a collection of communication requests
 * that is created only when first read. Saving writes the holder's own attributes first. Then, if
 * the collection exists, it saves the collection, with matching synchronous and asynchronous
 * paths. GetPropertiesState reports UPDATED whenever the request collection reports any change, so
 * a holder whose only changes are new or edited requests still counts as changed.
 */
using System;
using System.Data.Linq;
using System.Resources;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
namespace Quaretix.InShop.BusinessLayer.Communication 
{	
	public class CommHolder : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		#region #Attributes class
		private class CommHolderAttributes : Quaretix.InShop.MicroCore.BaseAttributes
		{
		
			/// <summary>
			/// int.MinValue marks a holder with no key yet; CommRequestLog reads the same value on
			/// a request as "not stored".
			/// </summary>
			public int IDCommHolder = int.MinValue;
			public short HolderType = 0;
			public override int GetPrimaryKey() { return IDCommHolder; }
			public override void SetPrimaryKey(int Value) { IDCommHolder = Value; }
		}

		private CommHolderAttributes _Attributes;
		
		//creates generic attributes
		protected override void CreateAttributes()
		{
			_Attributes = new CommHolderAttributes();
			
		}

		#endregion


		#region #Accessors for Attributes
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes { get { return _Attributes; } }
      
		#endregion
				
		#region #Constructors
		
		public CommHolder(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore,  PrimaryKey)
		{
		}

		public CommHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}	

		public CommHolder(BusinessCore inBusinessCore, EnumCommHolderType holderType) : base(inBusinessCore)
		{
			// Runs after base(inBusinessCore), so it depends on _Attributes already existing at
			// this point; the enum is kept as a short.
			_Attributes.HolderType = (short)holderType;
		}
				
		#endregion
		#region #Attribute IDCommHolder
		public int IDCommHolder
		{
			get { return _Attributes.GetPrimaryKey(); }
		}
		#endregion	
		#region #Attribute HolderType
		public EnumCommHolderType HolderType
		{
			get { CheckAttributes();return (EnumCommHolderType)_Attributes.HolderType; }
			set { _Attributes.HolderType = SetAttrribute(ref _Attributes.HolderType,  (short)value); }
		}
		#endregion
		#region #Accessor to inner collection CommRequests
		private CommRequestCollection _CommRequests;
		
		[ExchangeAttrs(true, "CommHolder")]
		public CommRequestCollection CommRequests
		{
			// The first read builds a CommRequestCollectionForCommHolder named "CommRequests" and
			// owned by this holder. Saving and state checks read _CommRequests directly, so a
			// collection that was never read stays null and is skipped.
			get {if (_CommRequests == null)  _CommRequests = new CommRequestCollectionForCommHolder(_BusinessCore, "CommRequests", this); return _CommRequests; }
			set { _CommRequests = value; }
		}
		#endregion
		#region #Storing the object
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			
			
			if (_CommRequests != null) _CommRequests.SaveCollection(CheckVersion);
		}
		
		protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion) {
			// persist parent object
			await base.SaveAttrsAsync (CheckVersion); 
			//persists inner collections
			if (_CommRequests != null) await _CommRequests.SaveCollectionAsync(CheckVersion);
		}
		#endregion
		
		#region #Assigning of inner objects	 
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState retval = base.GetPropertiesState();
			
			
			// Example: a base state of UNCHANGED with a collection reporting INSERTED gives
			// UPDATED; a collection reporting UNCHANGED leaves the base state as it was.
			retval = (WriteCollectionToSaveInfos(_CommRequests, "CommRequests") == EnumSaveState.UNCHANGED ? retval : EnumSaveState.UPDATED);
					
			return retval;
			
		}
		#endregion
		
		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();
			RegisterInnerCollection(_CommRequests);
		}
	}	
}	
