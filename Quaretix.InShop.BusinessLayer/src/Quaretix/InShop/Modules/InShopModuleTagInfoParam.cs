namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A parameter of a module's tag: name, description, default value (its type is the
    /// parameter's) and whether it must be given.
    /// </summary>
    public class InShopModuleTagInfoParam
    {
        public string ParamName;
        public string ParamDescription;
        public object DefaultValue;
        public bool Required;
    }
}
