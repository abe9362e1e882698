/*
 * Declares two attributes. ExchangeAttribute marks properties with a name and an exchange mode,
 * defaulting to an empty name and ALLENABLED. ConfigAttribute marks classes with a name. Each
 * constructor sets only the fields it takes, and the others keep their defaults.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	#region ExchangeAttribute
	[AttributeUsage(AttributeTargets.Property)]
	public class ExchangeAttribute:Attribute
	{
		public string Name = String.Empty;
		public EnumExchangeType ExchangeEnabled = EnumExchangeType.ALLENABLED;

        public ExchangeAttribute(string name, EnumExchangeType exchangeEnabled)
		{
			Name = name;
			ExchangeEnabled = exchangeEnabled;
		}

        public ExchangeAttribute(EnumExchangeType exchangeEnabled)
		{
			ExchangeEnabled = exchangeEnabled;
		}

		public ExchangeAttribute(string name)
		{
			Name = name;
		}

		public ExchangeAttribute()
		{
		}
	}
	#endregion

	#region ConfigAttribute
	[AttributeUsage(AttributeTargets.Class)]
	public class ConfigAttribute:Attribute
	{
		public string Name=String.Empty;

		public ConfigAttribute(string name)
		{
			Name=name;
		}

		public ConfigAttribute()
		{
		}
	}
	#endregion
}
