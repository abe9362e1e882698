using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A constraint that the code asks for by name is not in the business configuration.
    /// </summary>
    public class EConstraintMissing : Exception
    {
        public EConstraintMissing(string message)
            : base(message)
        {
        }
    }
}
