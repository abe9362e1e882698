/*
 * Holds the record of a communication service: a code, a display name, a class name and an
 * assembly name, on top of the setting support in ISObjectBaseWithSetting. The constructors that
 * create a new service, or look one up by code or by external ID, pass the constant 300 to the
 * base. The constructors taking a primary key or ObjectData do not. Every property reads and
 * writes the one attributes object that CreateAttributes makes, through MyAttributes.
 */
using System;
using System.Data.Linq;
using System.Reflection;
using System.Resources;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
namespace Quaretix.InShop.BusinessLayer.Communication 
{	
	public class CommService : ISObjectBaseWithSetting
	{
		#region #Attributes class
		private class CommServiceAttributes : Quaretix.InShop.MicroCore.ISObjectBaseWithSettingAttributes
		{
		
			public int IDCommService = int.MinValue;
			public string Code = string.Empty;
			public string Name = string.Empty;
			public string ClassName = string.Empty;
			public string Assembly = string.Empty;
			public override int GetPrimaryKey() { return IDCommService; }
			public override void SetPrimaryKey(int Value) { IDCommService = Value; }
		}

		private CommServiceAttributes _Attributes;
		
		//creates generic attributes
		protected override void CreateAttributes()
		{
			_Attributes = new CommServiceAttributes();
			
		}

		/// <summary>
		/// Typed view of _Attributes, so the service-specific fields can be reached without casting
		/// the base Attributes.
		/// </summary>
		private CommServiceAttributes MyAttributes
		{
				get
				{
					return _Attributes;
				}
		}
		#endregion


		#region #Accessors for Attributes
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes { get { return _Attributes; } }
      
		#endregion
		#region #Storing the object
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			
		}
		#endregion
				
		#region #Constructors
		
		public CommService(BusinessCore core) : base(300, core) {}
		public CommService(BusinessCore core, int PrimaryKey) : base(core,  PrimaryKey) {}
		public CommService(BusinessCore core, string code) : base(300, core, code) {}
		public CommService(BusinessCore core, ObjectData data, string Property) : base(core, data, Property) {}	
		/// <summary>
		/// Forwards the external ID, NestID and InvokeErrorOnMissing to the base unchanged,
		/// together with the same constant 300.
		/// </summary>
		public CommService(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base (300,  inBusinessCore,  inExternalID,  NestID, InvokeErrorOnMissing) {}
		#endregion
		#region #Attribute IDCommService
		public int IDCommService
		{
			// The cast only selects the base method; the override still returns IDCommService,
			// which stays int.MinValue until a key is set.
			get { return ((Quaretix.InShop.MicroCore.BaseAttributes) MyAttributes).GetPrimaryKey(); }
		}
		#endregion	
		#region #Attribute Code
		public string Code
		{
			get { CheckAttributes("Code");return MyAttributes.Code; }
			set { MyAttributes.Code = SetAttrribute(ref MyAttributes.Code,  value); }
		}
		#endregion	
		#region #Attribute Name
		public string Name
		{
			get { CheckAttributes("Name");return MyAttributes.Name; }
			set { MyAttributes.Name = SetAttrribute(ref MyAttributes.Name,  value); }
		}
		#endregion	
		#region #Attribute ClassName
		public string ClassName
		{
			get { CheckAttributes("ClassName");return MyAttributes.ClassName; }
			set { MyAttributes.ClassName = SetAttrribute(ref MyAttributes.ClassName,  value); }
		}
		#endregion	
		#region #Attribute Assembly
		public string Assembly
		{
			get { CheckAttributes("Assembly");return MyAttributes.Assembly; }
			set { MyAttributes.Assembly = SetAttrribute(ref MyAttributes.Assembly,  value); }
		}
		#endregion	
	}	
}	
