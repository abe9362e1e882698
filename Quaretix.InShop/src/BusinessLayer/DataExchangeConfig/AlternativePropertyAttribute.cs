using System;


namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Carries only the name of the property to use instead of the marked one. The name is set once
    /// in the constructor.
    /// </summary>
    public class AlternativePropertyAttribute : Attribute
    {
        /// <summary>
        /// jméno properait které se má použít místo původní
        /// </summary>
        public string AlternativePropertyName { get; private set; }


        public AlternativePropertyAttribute(string altProperty)
        {
            this.AlternativePropertyName = altProperty;
        }
    }
}
