/*
 * Defines a packing interval: a Minimum to Maximum range with lump, per-package and per-unit
 * prices, each with and without VAT, tied to a delivery method by ID. PackingIntervalAttributes
 * holds the raw values. PackingInterval exposes them through properties that call CheckAttributes
 * before reading and pass the property name to SetAttrribute when writing. The delivery method
 * object is resolved from its ID on demand, and a reflection-based constructor can fill any set of
 * properties at creation.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{	
	/// <summary>
	/// Plain field record. int.MinValue and double.MinValue serve as the unset value for the key,
	/// the delivery method ID and every bound and price, and AlwaysUseLumpPrice starts as false.
	/// </summary>
	public class PackingIntervalAttributes:BaseAttributes
	{
		/// <summary>
		/// These two overrides make IDPackingInterval the primary key.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDPackingInterval;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPackingInterval = Value;
		}

		public int IDPackingInterval = int.MinValue;
		public Double Minimum = double.MinValue;
		public Double Maximum = double.MinValue;
		public bool AlwaysUseLumpPrice = false;
		public Double LumpPrice = double.MinValue;
		public double LumpPriceWithVAT = double.MinValue;
		public double SinglePackagePrice = double.MinValue;
		public double SinglePackagePriceWithVAT = double.MinValue;
		public double SingleUnitPrice = double.MinValue;
		public double SingleUnitPriceWithVAT = double.MinValue;
		public int IDDeliveryMethod = int.MinValue;
	}

	public class PackingInterval:BaseBusinessObject
	{
		#region Attributes
		PackingIntervalAttributes _Attributes = new PackingIntervalAttributes();
		#endregion
		
		public int IDPackingInterval
        {
            get { return _Attributes.IDPackingInterval; }
        }
		
		[ExchangeAttrs(true)]
		public Double Minimum 
		{ 
			get { CheckAttributes("Minimum"); return _Attributes.Minimum; } 
			set { _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value, "Minimum"); }
		}
		
		[ExchangeAttrs(true)]
		public Double Maximum 
		{ 
			get { CheckAttributes("Maximum"); return _Attributes.Maximum; } 
			set { _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value, "Maximum"); }
		}
		
		[ExchangeAttrs(true)]
		public bool AlwaysUseLumpPrice 
		{ 
			get { CheckAttributes("AlwaysUseLumpPrice"); return _Attributes.AlwaysUseLumpPrice; } 
			set { _Attributes.AlwaysUseLumpPrice = SetAttrribute(ref _Attributes.AlwaysUseLumpPrice, value, "AlwaysUseLumpPrice"); }
		}
		
		[ExchangeAttrs(true)]
		public Double LumpPrice 
		{ 
			get { CheckAttributes("LumpPrice"); return _Attributes.LumpPrice; } 
			set { _Attributes.LumpPrice = SetAttrribute(ref _Attributes.LumpPrice, value, "LumpPrice"); }
		}
		
		[ExchangeAttrs(true)]
		public double LumpPriceWithVAT 
		{ 
			get { CheckAttributes("LumpPriceWithVAT"); return _Attributes.LumpPriceWithVAT; } 
			set { _Attributes.LumpPriceWithVAT = SetAttrribute(ref _Attributes.LumpPriceWithVAT, value, "LumpPriceWithVAT"); }
		}
		
		[ExchangeAttrs(true)]
		public double SinglePackagePrice 
		{ 
			get { CheckAttributes("SinglePackagePrice"); return _Attributes.SinglePackagePrice; } 
			set { _Attributes.SinglePackagePrice = SetAttrribute(ref _Attributes.SinglePackagePrice, value, "SinglePackagePrice"); }
		}
		
		[ExchangeAttrs(true)]
		public double SinglePackagePriceWithVAT 
		{ 
			get { CheckAttributes("SinglePackagePriceWithVAT"); return _Attributes.SinglePackagePriceWithVAT; } 
			set { _Attributes.SinglePackagePriceWithVAT = SetAttrribute(ref _Attributes.SinglePackagePriceWithVAT, value, "SinglePackagePriceWithVAT"); }
		}
		
		[ExchangeAttrs(true)]
		public double SingleUnitPrice 
		{ 
			get { CheckAttributes("SingleUnitPrice"); return _Attributes.SingleUnitPrice; } 
			set { _Attributes.SingleUnitPrice = SetAttrribute(ref _Attributes.SingleUnitPrice, value, "SingleUnitPrice"); }
		}
		
		[ExchangeAttrs(true)]
		public double SingleUnitPriceWithVAT 
		{ 
			get { CheckAttributes("SingleUnitPriceWithVAT"); return _Attributes.SingleUnitPriceWithVAT; } 
			set { _Attributes.SingleUnitPriceWithVAT = SetAttrribute(ref _Attributes.SingleUnitPriceWithVAT, value, "SingleUnitPriceWithVAT"); }
		}
		
		public int IDDeliveryMethod 
		{ 
			get { CheckAttributes("IDDeliveryMethod"); return _Attributes.IDDeliveryMethod; } 
			set { _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value, "IDDeliveryMethod"); }
		}

		#region Properties
		DeliveryMethod _DeliveryMethod=null;
		public DeliveryMethod DeliveryMethod
		{
			// The delivery method object is resolved from IDDeliveryMethod and cached. The setter
			// writes the assigned object's IDDeliveryMethod back, or int.MinValue for null.
			get { return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
			set { _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue, "DeliveryMethod"); } 
		}
		#endregion
		
		public PackingInterval(BusinessCore inBusinessCore, int PrimaryKey):base(inBusinessCore, PrimaryKey)
		{
		}
		
		/// <summary>
		///  constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore instance</param>
		/// <param name="Data">MicroCore.ObjectData instance</param>
		/// <param name="Property">string contain property name</param>
		public PackingInterval(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property){}

		/// <summary>
		/// Also used by the reflection-based constructor below before it assigns any values.
		/// </summary>
		internal PackingInterval(BusinessCore inBusinessCore) : base(inBusinessCore){}

        /// <summary>
        /// Assigns KeyObjects[i] to propertyInfos[i] on this object for every i, in array order.
        /// KeyObjects must therefore be at least as long as propertyInfos, and each value must fit
        /// its property's type.
        /// </summary>
        public PackingInterval(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects):this(inBusinessCore)
        {
            for (int i = 0; i < propertyInfos.Length; i++)
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
        }

		/// <summary>
		/// Return reference to Attributes
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get{
				return _Attributes;
			}
		}

		/// <summary>
		/// Data access goes through the micro core's Bases.BaseModule.
		/// </summary>
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		/// <summary>
		/// Adds nothing to the base save.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
		}
	}
}
