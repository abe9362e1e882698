using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A template tag a module handles: its name, description, kind, whether and how it can be
    /// precompiled, and its parameters.
    /// </summary>
    public class InShopModuleTagInfo
    {
        public string TagName;
        public string TagDescription;
        public int TagType;
        public int PrecompilableType;
        public List<InShopModuleTagInfoParam> TagParameters = new List<InShopModuleTagInfoParam>();
    }
}
