namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// The Designer's infrastructure for the layout forms. The library has no module of its own:
    /// a module that opens these forms hands it on in its InitInfrastructure.
    /// </summary>
    public class InstanceInfo
    {
        public static DesignerInfrastructure Infrastructure = null;
    }
}
