namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// What a connector module's wizard is opened for (ModuleControl.ShowWizard): the data convertor
    /// (the pairing of the data of the old connection; Unknown and Convert are the same), an import
    /// from the accounting program or an export to it.
    /// </summary>
    public enum WizardMode
    {
        Unknown = 0,
        Import = 1,
        Export = 2,
        Convert = Unknown
    }
}
