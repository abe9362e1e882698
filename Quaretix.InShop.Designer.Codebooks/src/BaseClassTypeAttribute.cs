using System;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A list that shows the same items as its base list shares the base's grid settings
    /// (BaseCodebook.GetDataGridName).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class BaseClassTypeAttribute : Attribute
    {
        public BaseClassTypeAttribute(Type baseClassType)
        {
            BaseClassType = baseClassType;
        }

        public Type BaseClassType { get; private set; }
    }
}
