namespace DataTransfer.testinshop20
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable, GeneratedCode("System.Xml", "4.8.4084.0"), XmlType(Namespace="http://tempuri.org/")]
    public enum AsyncActionResultStateEnum
    {
        SUCCESS,
        CANCELLED,
        ABORTED,
        ERROR,
        PASSEDWITHERRORS
    }

    [Serializable, GeneratedCode("System.Xml", "4.8.4084.0"), XmlType(Namespace="http://tempuri.org/")]
    public enum AsyncActionStateEnum
    {
        NOT_STARTED,
        RUNNING,
        CANCELLING,
        ABORTING,
        FINISHED
    }

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void CheckLevelAutoPictureCompletedEventHandler(object sender, CheckLevelAutoPictureCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void CheckProductAutoGroupingCompletedEventHandler(object sender, CheckProductAutoGroupingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ClearCacheCompletedEventHandler(object sender, ClearCacheCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ClearCacheExCompletedEventHandler(object sender, ClearCacheExCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void CompleteInfoMailSendingCompletedEventHandler(object sender, CompleteInfoMailSendingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void DoAutoGroupingCompletedEventHandler(object sender, DoAutoGroupingCompletedEventArgs e);

    [Serializable, GeneratedCode("System.Xml", "4.8.4084.0"), XmlType(Namespace="http://tempuri.org/")]
    public enum EnumAGServiceStatus
    {
        NOT_SET,
        MODULE_NOT_REGISTERED,
        INACTIVE,
        ACTIVE
    }

    [Serializable, GeneratedCode("System.Xml", "4.8.4084.0"), XmlType(Namespace="http://tempuri.org/")]
    public enum EnumModuleStatus
    {
        ENABLED,
        DISABLED
    }

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ExportDataCompletedEventHandler(object sender, ExportDataCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ExportSelectedDataCompletedEventHandler(object sender, ExportSelectedDataCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void FinishExchangeCompletedEventHandler(object sender, FinishExchangeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void FinishExportFromServerCompletedEventHandler(object sender, FinishExportFromServerCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ForceGenerateAvailabilityFeedCompletedEventHandler(object sender, ForceGenerateAvailabilityFeedCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ForceGenerateFriendlyUrlCompletedEventHandler(object sender, ForceGenerateFriendlyUrlCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ForceGenerateSqlViewDataFeedCompletedEventHandler(object sender, ForceGenerateSqlViewDataFeedCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void ForceGenerateXmlForSearchEnginesCompletedEventHandler(object sender, ForceGenerateXmlForSearchEnginesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateBackgroundsCompletedEventHandler(object sender, GenerateBackgroundsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateFriendlyUrlCompletedEventHandler(object sender, GenerateFriendlyUrlCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateInLevelsCompletedEventHandler(object sender, GenerateInLevelsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateInLevelsExCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateOrderingQByPriceCompletedEventHandler(object sender, GenerateOrderingQByPriceCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GenerateXmlForSearchEnginesCompletedEventHandler(object sender, GenerateXmlForSearchEnginesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetAppVersionCompletedEventHandler(object sender, GetAppVersionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetAsyncActionStateCompletedEventHandler(object sender, GetAsyncActionStateCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetAutoGroupingStatusCompletedEventHandler(object sender, GetAutoGroupingStatusCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetCatalogueUploadSchemeCompletedEventHandler(object sender, GetCatalogueUploadSchemeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetExchangeStatusCompletedEventHandler(object sender, GetExchangeStatusCompletedEventArgs e);
}
