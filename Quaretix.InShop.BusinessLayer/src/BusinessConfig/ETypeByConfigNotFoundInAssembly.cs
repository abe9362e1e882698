using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// The item type that the business configuration names for an object or collection is not in
    /// the assembly.
    /// </summary>
    public class ETypeByConfigNotFoundInAssembly : Exception
    {
        public ETypeByConfigNotFoundInAssembly(string message)
            : base(message)
        {
        }
    }
}
