/*
 * Stores one log entry for a communication request: the request's key, a guid, a short type code,
 * creation and finish times, a message and details. One constructor starts a fresh entry stamped
 * with the current time and a new guid. The internal one finds an entry by request key and guid
 * and, when allowed, falls back to an unsaved new entry. The CommRequest property keeps the cached
 * request object and IDCommRequest in step. The entry has no inner collections, so its save and
 * state overrides only defer to the base class.
 */
using System;
using System.Data.Linq;
using System.Reflection;
using System.Resources;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using DateTime = System.DateTime;
using Guid = System.Guid;
namespace Quaretix.InShop.BusinessLayer.Communication 
{	
	public class CommRequestLog : BaseBusinessObject
	{
		#region #Attributes class
		private class CommRequestLogAttributes : Quaretix.InShop.MicroCore.BaseAttributes
		{
		
			/// <summary>
			/// Both keys start at int.MinValue, the value the internal constructor reads as
			/// "request not stored yet".
			/// </summary>
			public int IDCommRequestLog = int.MinValue;
			public int IDCommRequest = int.MinValue;
			public Guid Guid = Guid.Empty;
			public short Type = 0;
			/// <summary>
			/// Dates start as DBEngine.DATETIME_NULL_VALUE rather than a real time.
			/// </summary>
			public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
			public DateTime FinishedOn = DBEngine.DATETIME_NULL_VALUE;
			public string Message = string.Empty;
			public string Details = string.Empty;
			public override int GetPrimaryKey() { return IDCommRequestLog; }
			public override void SetPrimaryKey(int Value) { IDCommRequestLog = Value; }
		}

		private CommRequestLogAttributes _Attributes;
		
		//creates generic attributes
		protected override void CreateAttributes()
		{
			_Attributes = new CommRequestLogAttributes();
			
		}

		#endregion


		#region #Accessors for Attributes
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes { get { return _Attributes; } }
      
		#endregion
				
		#region #Constructors
		
		public CommRequestLog(BusinessCore core) : base(core) {}
		
		/// <summary>
		/// request must not be null, since its key is read directly; an unsaved request passes
		/// int.MinValue as the key.
		/// </summary>
		public CommRequestLog(BusinessCore core, CommRequest request, short type) : base(core){
			_Attributes.CreatedOn = System.DateTime.Now;
			_Attributes.Guid = System.Guid.NewGuid();
			_Attributes.Type = type;
			_CommRequest = request;
			_Attributes.IDCommRequest = request.IDCommRequest;
		}

		public CommRequestLog(BusinessCore core, int PrimaryKey) : base(core,  PrimaryKey) {}

		public CommRequestLog(BusinessCore core, ObjectData data, string Property) : base(core, data, Property) {}	
	
		public CommRequestLog(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) { }
		
		public CommRequestLog(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base (inBusinessCore,  propertyInfos,  KeyObjects) {}
		
		
		/// <summary>
		/// Throws ENullObject for a null request or an empty guid. Example: with request key 42 the
		/// entry is loaded by key 42 and the guid. If no such entry exists, it becomes a new entry
		/// when CreateNewIfNotExists is true; otherwise the object is left as base(core) built it
		/// and no exception is raised. With key int.MinValue no stored entry can match, so the
		/// entry is either created new or EObjectNotInserted is thrown.
		/// </summary>
		internal CommRequestLog(BusinessCore core, CommRequest request, Guid guid, bool CreateNewIfNotExists) : base(core) {
			if (request == null ||  guid == Guid.Empty) throw new Quaretix.InShop.Misc.Exceptions.ENullObject();
			// record can exists only if we are tightened to existing session
			if (request.IDCommRequest != int.MinValue) {
				// Column names and values pair up by position.
				string[] fields = { "intIDCommRequest", "Guid" };
				object[] values = { request.IDCommRequest, guid };
				try {
					LoadByForeignKeys(fields, values);
				} catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists) {
					if (CreateNewIfNotExists) CreateNew(request, guid);
				}
			} else if (CreateNewIfNotExists) CreateNew(request, guid);
						 else throw new Quaretix.InShop.Misc.Exceptions.EObjectNotInserted();
												
		}
		
		/// <summary>
		/// Unlike the public constructor, this leaves CreatedOn at its null value and sets the save
		/// state to INSERTED directly.
		/// </summary>
		private void CreateNew(CommRequest request, Guid guid){
			_CommRequest = request;
			_Attributes.Guid = guid;
			_Attributes.IDCommRequest = request.IDCommRequest;
			_Attributes.Guid = guid;
			_SaveState = EnumSaveState.INSERTED;
		}
		
		#endregion
		#region #Attribute IDCommRequestLog
		public int IDCommRequestLog
		{
			get { return _Attributes.GetPrimaryKey(); }
		}
		#endregion	
		#region #Attribute IDCommRequest
		public int IDCommRequest
		{
			get { CheckAttributes("IDCommRequest");return _Attributes.IDCommRequest; }
			set { _Attributes.IDCommRequest = SetAttrribute(ref _Attributes.IDCommRequest,  value); }
		}
		#endregion	
		#region #Attribute Guid
		public Guid Guid
		{
			get { CheckAttributes("Guid");return _Attributes.Guid; }
			set { SetAttrribute(ref _Attributes.Guid,  value); }
		}
		#endregion	
		#region #Attribute Type
		public short Type
		{
			get { CheckAttributes("Type");return _Attributes.Type; }
			set { _Attributes.Type = SetAttrribute(ref _Attributes.Type,  value); }
		}
		#endregion	
		#region #Attribute CreatedOn
		public DateTime CreatedOn
		{
			get { CheckAttributes("CreatedOn");return _Attributes.CreatedOn; }
			set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn,  value); }
		}
		#endregion			
		#region #Attribute Message
		public string Message
		{
			get { CheckAttributes("Message");return _Attributes.Message; }
			set { _Attributes.Message = SetAttrribute(ref _Attributes.Message,  value); }
		}
		#endregion	
		#region #Attribute Details
		public string Details
		{
			get { CheckAttributes("Details");return _Attributes.Details; }
			set { _Attributes.Details = SetAttrribute(ref _Attributes.Details,  value); }
		}
		#endregion	
		#region #Attribute Getter and Setter for CommRequest
		private CommRequest _CommRequest;
		 
		public CommRequest CommRequest
 		{ 
			get {return _CommRequest = (CommRequest)GetPropertyValue("CommRequest", _CommRequest, IDCommRequest);}  
			// Clearing the reference with null hands int.MinValue over as the new key.
			set {_CommRequest = (CommRequest)SetProperty(_CommRequest, value, ref _Attributes.IDCommRequest, value!=null? value.IDCommRequest : int.MinValue) ;}
		}
		#endregion
		#region #Storing the object
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			
		}
		#endregion
		
		#region #Assigning of inner objects	 
		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();
			
		}
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState retval = base.GetPropertiesState();
			
			
			return retval;
			
		}
		#endregion
		
	}	
}	
