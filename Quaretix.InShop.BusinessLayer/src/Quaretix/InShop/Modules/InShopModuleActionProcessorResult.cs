using System.Collections;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// The outcome of a module's action: whether it succeeded and the data it returns by name (null
    /// for a name it does not return).
    /// </summary>
    public class InShopModuleActionProcessorResult
    {
        public InShopModuleActionProcessorResult()
        {
            ResultData = new Hashtable();
        }

        public bool Result { get; set; }

        public Hashtable ResultData { get; private set; }
    }
}
