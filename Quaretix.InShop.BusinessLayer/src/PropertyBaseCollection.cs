/*
 * Empty BasicCollection subtype whose only constructor calls the parameterless base constructor.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyBaseCollection : BasicCollection
    {
        public PropertyBaseCollection()
            : base()
        { 
        
        }
    }
}
