namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A parameter of a module's action: name, description, default value (its type is the
    /// parameter's) and whether it must be given.
    /// </summary>
    public class InShopModuleActionInfoParam
    {
        public string ParamName;
        public string ParamDescription;
        public object DefaultValue;
        public bool Required;
    }
}
