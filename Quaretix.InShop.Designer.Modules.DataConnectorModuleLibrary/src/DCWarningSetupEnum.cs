namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The warning a connector module shows over its page: the connection's required settings are
    /// missing, or the data of the old connection are not yet converted. The Money S5 module names
    /// them RequiredSetup and RequiredConvert.
    /// </summary>
    public enum DCWarningSetupEnum
    {
        SetupNotReady = 0,
        ConvertRequired = 1,
        RequiredSetup = SetupNotReady,
        RequiredConvert = ConvertRequired
    }
}
