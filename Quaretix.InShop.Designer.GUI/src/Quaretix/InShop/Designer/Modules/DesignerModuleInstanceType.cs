namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// How the host keeps a module's instance; the modules use several names for the same kinds.
    /// </summary>
    public enum DesignerModuleInstanceType
    {
        SingleInstanceModule,
        Singleton = SingleInstanceModule,
        StaticInstance = SingleInstanceModule,
        Unique = SingleInstanceModule,
        MasterInstance,
        SAMEASDESIGNER,
        ActivableObject,
        WorkArea
    }
}
