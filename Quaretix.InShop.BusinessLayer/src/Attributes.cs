using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Default limitation is ALWAYS when the attribute is applied without setting Limitation.
    /// </summary>
    public class WriteLimitationAttribute : Attribute
    {
        public EnumPropertyWriteLimitation Limitation = EnumPropertyWriteLimitation.ALWAYS;

        public WriteLimitationAttribute() : base()
        {
        }
    }
    public class DefaultPropertyValueAttribute : Attribute
    {
        public string PropertyName;
        /// <summary>
        /// Value is typed object, so it is compared or converted by the consumer of the attribute.
        /// </summary>
        public object Value;
        public DefaultPropertyValueAttribute() : base()
        {
        }

        public DefaultPropertyValueAttribute(string PropertyName, object Value) : base()
        {
            this.PropertyName = PropertyName;
            this.Value = Value;
        }
    }

    /// <summary>
    /// Tyto atributy slouzi pro urceni nazvu uzlu, ve kterem se nachazeji data odpovidajici dane property
    /// </summary>
    public class ItemNodeAttribute : Attribute
    {
        /// <summary>
        /// Nazev uzlu, kam se data pro danou vlastnost uklada
        /// </summary>
        public string ItemNode;
        /// <param name="itemNode">Nazev uzlu, kam se data pro danou vlastnost uklada</param>
        public ItemNodeAttribute(string itemNode)
        {
            ItemNode = itemNode;
        }
    }
}
