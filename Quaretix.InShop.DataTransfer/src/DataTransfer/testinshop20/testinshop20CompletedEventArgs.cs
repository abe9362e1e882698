namespace DataTransfer.testinshop20
{
    using System;
    using System.ComponentModel;
    using System.Xml;

    // The completion arguments of Exchange.asmx's asynchronous calls (ExchangeLogin); Result holds
    // the call's answer where a caller reads it.

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void GetExportStateCompletedEventHandler(object sender, GetExportStateCompletedEventArgs e);

    public class ExportDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ExportDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public RequestResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (RequestResult)this.results[0];
            }
        }
    }

    public class ExportSelectedDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ExportSelectedDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public RequestResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (RequestResult)this.results[0];
            }
        }
    }

    public class ImportDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ImportDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public RequestResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (RequestResult)this.results[0];
            }
        }
    }

    public class GetExportStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetExportStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public XmlNode Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (XmlNode)this.results[0];
            }
        }
    }

    public class CheckLevelAutoPictureCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CheckLevelAutoPictureCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class CheckProductAutoGroupingCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CheckProductAutoGroupingCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ClearCacheCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ClearCacheCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ClearCacheExCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ClearCacheExCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class CompleteInfoMailSendingCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CompleteInfoMailSendingCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class DoAutoGroupingCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal DoAutoGroupingCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class FinishExchangeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal FinishExchangeCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class FinishExportFromServerCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal FinishExportFromServerCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ForceGenerateAvailabilityFeedCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ForceGenerateAvailabilityFeedCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ForceGenerateFriendlyUrlCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ForceGenerateFriendlyUrlCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ForceGenerateSqlViewDataFeedCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ForceGenerateSqlViewDataFeedCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ForceGenerateXmlForSearchEnginesCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ForceGenerateXmlForSearchEnginesCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GenerateBackgroundsCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GenerateBackgroundsCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GenerateFriendlyUrlCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GenerateFriendlyUrlCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GenerateInLevelsCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GenerateInLevelsCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GenerateOrderingQByPriceCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GenerateOrderingQByPriceCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GenerateXmlForSearchEnginesCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GenerateXmlForSearchEnginesCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GetAppVersionCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetAppVersionCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GetAsyncActionStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetAsyncActionStateCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GetAutoGroupingStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetAutoGroupingStatusCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GetCatalogueUploadSchemeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetCatalogueUploadSchemeCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class GetExchangeStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetExchangeStatusCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

}
