/*
 * Holds a numeric property value as a business object, plus two attribute records keyed by an int
 * ID. PropertyNumericValue keeps its fields in a hidden PropertyNumericValueAttributes instance
 * and hands it to the base class through the Attributes override. Its getters call
 * CheckAttributes, and its setters store what SetAttrribute returns.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyNumericValueAttributes : Quaretix.InShop.MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{return this.ID;}

		public override void SetPrimaryKey(int Value)
		{this.ID=Value;}

		/// <summary>
		/// An explicit long-to-int cast narrows the key.
		/// </summary>
		public override void SetPrimaryKey(long Value)
		{this.ID=(int)Value;}

		// primarni klic je ID
		public int ID=int.MinValue;
		public Double NumericValue=0;
		public int ProductCount=int.MinValue;
	}

}

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyNumericValue : BaseBusinessObject
	{
		private new PropertyNumericValueAttributes _Attributes = new PropertyNumericValueAttributes();

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		[ExchangeAttrs(true)]
		public Int32 ID
		{
			get { return _Attributes.ID; }
		}

		public double NumericValue
		{
			get
			{ CheckAttributes("NumericValue"); return _Attributes.NumericValue; }

			set
			{ _Attributes.NumericValue=SetAttrribute(ref _Attributes.NumericValue,value); }
		}

		public Int32 ProductCount
		{
			get
			{ CheckAttributes("ProductCount"); return _Attributes.ProductCount; }

			set
			{ _Attributes.ProductCount=SetAttrribute(ref _Attributes.ProductCount,value); }
		}

		public string StringValue
		{
			// double.ToString uses the current culture, so 2.5 may read "2,5" under a
			// comma-decimal culture.
			get
			{return this.NumericValue.ToString();}
		}

		// Konstruktory
		public PropertyNumericValue(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{}

        public PropertyNumericValue(BusinessCore inBusinessCore, ObjectData Data, String Property) : base(inBusinessCore, Data, Property)
        { }

        /// <summary>
        /// New object whose value goes through the setter, so the change passes through
        /// SetAttrribute.
        /// </summary>
        public PropertyNumericValue(BusinessCore inBusinessCore, Double value) : base(inBusinessCore)
		{
			this.NumericValue=value;
		}


        /// <summary>
        /// A static field, so every instance of this class shares one cached label. An empty result
        /// is not cached.
        /// </summary>
        private static string _primaryKeyLabelLower;

        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

    }
}

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PropertyStringValueAttributes : Quaretix.InShop.MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{return this.ID;}

		public override void SetPrimaryKey(int Value)
		{this.ID=Value;}

		public override void SetPrimaryKey(long Value)
		{this.ID=(int)Value;}

		// primarni klic je ID
		public int ID=int.MinValue;
		public string StringValue = String.Empty;
		public string TextID = String.Empty;
		/// <summary>
		/// The new modifier hides an inherited ProductCount member.
		/// </summary>
		public new int ProductCount=int.MinValue;
	}
}
