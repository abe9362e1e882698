using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A page action a module handles: its name, description and parameters.
    /// </summary>
    public class InShopModuleActionInfo
    {
        public string ActionName;
        public string ActionDescription;
        public List<InShopModuleActionInfoParam> ActionParameters = new List<InShopModuleActionInfoParam>();
    }
}
