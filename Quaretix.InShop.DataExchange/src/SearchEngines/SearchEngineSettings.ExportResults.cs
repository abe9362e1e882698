using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Web;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.LockTypes;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Trida, ktera slouzi pro konfiguraci exportu a konfigurace pro Heureka.cz a Zbozi.cz
    /// </summary>
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Pairs a result flag with a time and a message.
        /// </summary>
        private class ResultWithDate
        {
            public bool Result;
            public DateTime Date;
            public string Message;

            public ResultWithDate(bool result, DateTime date, string message)
            {
                Result = result;
                Date = date;
                Message = message;
            }
        }

        /// <summary>
        /// Simple result with its reason used for inner usage.
        /// </summary>
        private class ResultWithReason
        {
            public bool Result;
            public string Reason;
        }

        /// <summary>
        /// Export result with extended details of export. 
        /// This result is collection of more <see cref="FeedExportResult"/> object and
        /// parent object also contains some global settings for export section.
        /// </summary>
        /// <seealso cref="System.Collections.Generic.List{SearchEngineSettings.FeedExportResult}" />
        public class FeedsExportResult : List<FeedExportResult>
        {
            /// <summary>
            /// Gets or sets the result.
            /// </summary>
            /// <value>
            /// The result.
            /// </value>
            public EnumFinishState Result = EnumFinishState.UNDEFINED;

            /// <summary>
            /// Gets or sets the message. Usually this message exits for <see cref="EnumFinishState.ABORT"/> result as
            /// most possibe cause adding into logger
            /// </summary>
            /// <value>
            /// The message.
            /// </value>
            public string Message = string.Empty;

            /// <summary>
            /// Flag if this export was full end so ignoring diff export (even when enabled and part of details excluded)
            /// </summary>
            public bool IsFull = false;

            /// <summary>
            /// The reason, why this export was finished as the full event when diffexport is enabled
            /// </summary>
            public string FullExportReason = string.Empty;

            /// <summary>
            /// Gets or sets the domains that this export was orinetnaly planed to export.
            /// </summary>
            /// <value>
            /// The domains.
            /// </value>
            public List<string> Domains = new List<string>();

            /// <summary>
            /// Gets or sets reasone for currently running feed export. Very important part of
            /// validated information
            /// </summary>
            /// <value>
            /// The legacy reason.
            /// </value>
            public string ExportReason = string.Empty;

            /// <summary>
            /// Convert object to xml string.
            /// </summary>
            /// <returns></returns>
            public string ToXml()
            {
                // The message and reasons are XML escaped, so a text holding '<' or '&' still
                // gives output that FromXml can load.
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("<FeedsExportResult>");
                sb.AppendLine("  <Result>" + Result.ToString() + "</Result>");
                sb.AppendLine("  <Message>" + System.Security.SecurityElement.Escape(Message) + "</Message>");
                sb.AppendLine("  <ExportReason>" + System.Security.SecurityElement.Escape(ExportReason) + "</ExportReason>");
                sb.AppendLine("  <Domains>" + string.Join(";", Domains) + "</Domains>");
                sb.AppendLine("  <IsFull>" + IsFull.ToString() + "</IsFull>");
                sb.AppendLine("  <FullExportReason>" + System.Security.SecurityElement.Escape(FullExportReason) + "</FullExportReason>");

                foreach (FeedExportResult feedResult in this)
                {
                    feedResult.ToXml(sb);
                }

                sb.AppendLine("</FeedsExportResult>");

                return sb.ToString();
            }

            /// <summary>
            /// Converts xml node produced by <see cref="ToXml"/> into the new object
            /// </summary>
            /// <param name="node">The node.</param>
            public void FromXml(XmlNode node)
            {
                // Enum.Parse throws when the Result element is missing or holds an unknown name,
                // so the whole read fails rather than defaulting to UNDEFINED.
                Result = (EnumFinishState)Enum.Parse(typeof(EnumFinishState), node.GetNodeValue("Result"));
                Message = node.GetNodeValue("Message");
                ExportReason = node.GetNodeValue("ExportReason");
                IsFull = node.GetNodeValue("IsFull").ConvertToBool(false);
                FullExportReason = node.GetNodeValue("FullExportReason");

                string domains = node.GetNodeValue("Domains");
                if (!string.IsNullOrEmpty(domains))
                {
                    // Domains are stored joined with ';' by ToXml. A domain name that contains ';'
                    // would therefore be read back as two domains.
                    string[] splittedDomains = domains.Split(new[] { ';' });
                    this.Domains = new List<string>(splittedDomains);
                }
                else this.Domains = new List<string>();

                XmlNodeList feedReports = node.SelectNodes("FeedResult");
                // FromXml appends feeds to the current list without clearing it. Reading into a
                // list that is already filled doubles its entries.
                foreach (XmlNode feedNode in feedReports)
                {
                    FeedExportResult feedResult = new FeedExportResult();
                    feedResult.FromXml(feedNode);
                    Add(feedResult);
                }
            }

            /// <summary>
            /// Converts export result into list of brief messages
            /// </summary>
            /// <param name="itemName">Name of the item to be filtered messages by item</param>
            /// <returns></returns>
            public List<string> ToBriefMessage(string itemName)
            {
                List<string> result = new List<string>();
                string textMessage = String.Empty;

                if (string.IsNullOrEmpty(itemName))
                {
                    textMessage = Result.ToString();
                    if (!string.IsNullOrEmpty(Message))
                        textMessage += ": " + Message;
                    if (Domains != null && Domains.Count > 0)
                        textMessage += " for domains: " + string.Join(", ", Domains);
                    result.Add(textMessage);

                    textMessage = string.Empty;
                    // Builds the HTML-free summary lines for the whole export. A SKIPPED export
                    // gives only the first line. The counts, the longest feeds, the reason and the
                    // diff mode are added only for other results.
                    var succeededCount = this.FindAll((itemResult) => itemResult.Result == EnumFinishState.SUCCESS).Count;
                    if (Result != EnumFinishState.SKIPPED)
                    {
                        textMessage += $"Successfully finished {succeededCount} feeds.";

                        List<FeedExportResult> longestFeeds = getLongestFeedResults();

                        if (longestFeeds != null && longestFeeds.Count > 0)
                        {
                            textMessage += " Longest: ";
                            var wholeItems = string.Empty;
                            foreach (FeedExportResult item in longestFeeds)
                            {
                                if (!string.IsNullOrEmpty(wholeItems)) wholeItems += ", ";
                                wholeItems += $"{item.ItemName} ({item.FullDuration.FormatDuration()})";
                            }
                            textMessage += wholeItems;
                        }
                        result.Add(textMessage);

                        textMessage = "Export reason: " + ExportReason;
                        result.Add(textMessage);

                        if (IsFull)
                            textMessage = $"Full export needed, reason: {FullExportReason}";
                        else
                            textMessage = "Differential export enabled";
                        result.Add(textMessage);
                    }
                }

                // With an item name, only the lines of the first feed whose ItemName matches are
                // returned. If no feed matches, the list is empty.
                if (!string.IsNullOrEmpty(itemName))
                {
                    var itemResults = Find((itemResult) => itemResult.ItemName == itemName);
                    if (itemResults != null)
                    {
                        var itemMessages = itemResults.ToBriefMessage();
                        result.AddRange(itemMessages);
                    }
                }

                return result;
            }

            /// <summary>
            /// Picks at most three feeds with the longest FullDuration for the summary line. When
            /// the list is empty, the result is an empty list, never null.
            /// </summary>
            private List<FeedExportResult> getLongestFeedResults()
            {
                if (Count > 0)
                    return this.OrderByDescending(item => item.FullDuration).Take(3).ToList();
                else
                    return new List<FeedExportResult>();
            }

            /// <summary>
            /// Returns each domain that was really exported in at least one feed, listed once in
            /// the order first seen. Domains skipped for big changes or marked SKIPPED are left
            /// out.
            /// </summary>
            internal List<string> getUnskippedDomains()
            {
                List<string> result = new List<string>();

                foreach (var feed in this)
                {
                    foreach (var domain in feed.DomainReports)
                    {
                        if (!domain.IsSkippedBigChange && domain.Result != EnumFinishState.SKIPPED)
                        {
                            if (!result.Contains(domain.DomainName))
                                result.Add(domain.DomainName);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Class that represents export result of one file in case that it has multiple sources from 
        /// multiple stores
        /// </summary>
        public class FeedExportResult
        {
            /// <summary>
            /// The result
            /// </summary>
            public EnumFinishState Result = EnumFinishState.UNDEFINED;

            /// <summary>
            /// The message
            /// </summary>
            public string Message = string.Empty;

            /// <summary>
            /// The item name
            /// </summary>
            public string ItemName;

            /// <summary>
            /// The file name
            /// </summary>
            public string FileName;

            /// <summary>
            /// Type of the object
            /// </summary>
            public string ObjectType;

            /// <summary>
            /// Total duration of whole export of this file
            /// </summary>
            public TimeSpan FullDuration { get; internal set; }

            /// <summary>
            /// List of export results for each store for current source named by it's <see cref="ItemName"/> field
            /// </summary>
            public List<DomainFeedExportResult> DomainReports = new List<DomainFeedExportResult>();

            internal void ToXml(StringBuilder sb)
            {
                var shift = "  ";
                // ItemName and FileName are written as attributes and read back by FromXml through
                // "@ItemName" and "@FileName". Renaming one side breaks the round trip.
                sb.AppendLine(shift + "<FeedResult ItemName=\"" + this.ItemName + "\" FileName=\"" + this.FileName + "\">");
                var innerShift = shift + shift;

                sb.AppendLine(innerShift + "<Result>" + Result.ToString() + "</Result>");
                sb.AppendLine(innerShift + "<Message>" + System.Security.SecurityElement.Escape(Message) + "</Message>");

                sb.AppendLine(innerShift + "<FullDuration>" + FullDuration.ToString() + "</FullDuration>");

                foreach (DomainFeedExportResult domainResult in DomainReports)
                {
                    domainResult.ToXml(sb, innerShift);
                }

                sb.AppendLine(shift + "</FeedResult>");
            }

            internal void FromXml(XmlNode node)
            {
                this.ItemName = node.GetNodeValue("@ItemName");
                this.FileName = node.GetNodeValue("@FileName");

                Result = (EnumFinishState)Enum.Parse(typeof(EnumFinishState), node.GetNodeValue("Result"));
                Message = node.GetNodeValue("Message");

                // FullDuration is written with TimeSpan.ToString and read back through
                // ConvertTo<TimeSpan>, so both sides must keep the same text format, for example
                // "00:01:23.4560000".
                FullDuration = node.GetNodeValue("FullDuration").ConvertTo<TimeSpan>();

                XmlNodeList domainReports = node.SelectNodes("DomainResult");
                foreach (XmlNode domainNode in domainReports)
                {
                    DomainFeedExportResult domainResult = new DomainFeedExportResult();
                    domainResult.FromXml(domainNode);
                    DomainReports.Add(domainResult);
                }
            }

            internal List<string> ToBriefMessage()
            {
                List<string> result = new List<string>();

                if (Result == EnumFinishState.ABORT)
                {
                    var message = $"<strong>Feed <u>\"{ItemName}\"</u></strong> to output file \"{FileName}\" FAILED";
                    result.Add(message);
                }

                // A failed feed can list both a FAILED line and a SUCCEEDED line when some domains
                // still succeeded. Domains marked SKIPPED add no lines of their own.
                int countSucceeded = DomainReports.FindAll((item) => item.Result == EnumFinishState.SUCCESS).Count;
                if (countSucceeded > 0)
                {
                    var message = $"<strong>Feed <u>\"{ItemName}\"</u></strong> to output file \"{FileName}\" for {countSucceeded} domains SUCCEEDED";
                    message += " (" + FullDuration.FormatDuration() + ")";
                    result.Add(message);
                }

                foreach (DomainFeedExportResult domainResult in DomainReports)
                {
                    if (domainResult.Result == EnumFinishState.SKIPPED) continue;

                    var domainMessages = domainResult.ToBriefMessage();
                    result.AddRange(domainMessages);
                }

                return result;
            }
        }

        /// <summary>
        /// Class that holds export result of one store and one item to export. The instance of this result
        /// object if given feed item is part of export sequence.
        /// </summary>
        public class DomainFeedExportResult
        {
            /// <summary>
            /// The result of export of this feed and sepecific domain
            /// </summary>
            public EnumFinishState Result = EnumFinishState.UNDEFINED;

            /// <summary>
            /// Optional message for this result value.
            /// <see cref="ToBriefMessage"/> output use it mostly when it detected that 
            /// <see cref="EnumFinishState.UNDEFINED"/> exists.
            /// </summary>
            public string Message = string.Empty;

            /// <summary>
            /// The name of the store thanks which the export section exists
            /// </summary>
            public string DomainName;

            /// <summary>
            /// Language code constain ISO language code in it, as it's determined for currend export
            /// domain specific setting
            /// </summary>
            public string Lang;

            /// <summary>
            /// Currency code fir given section and domain. code as 3 letters UPPERCASE. CZK, USD, EUR, etc.
            /// </summary>
            public string Currency;

            /// <summary>
            /// Full count of items that are closed by the memory filter applied according to the configuration
            /// filter, etc.
            /// </summary>
            public int FullCount;

            /// <summary>
            /// This flag is set when the export was skipped because of too big changes
            /// </summary>
            public bool IsSkippedBigChange;

            /// <summary>
            /// This flag is true when previous export was reused
            /// </summary>
            public bool IsReused;

            /// <summary>
            /// Flag that means that diff export was used during this export. Only when diff export does not
            /// have that much removed items fro the last run that XML has changed more items than 
            /// <see cref="XmlUpdateDifLimit"/>
            /// </summary>
            public bool IsDiff;

            /// <summary>
            /// When diff export requsted but could not run for some reason, this is the reason. Most common userfull
            /// reason is when the rowcount is bigger than the before max allowed diff limit
            /// </summary>
            public string NoDiffReason;

            /// <summary>
            /// Count of items that were actually exported by this store and seciffic sections. This value usually
            /// does not equal to <see cref="FullCount"/> because the <see cref="IsDiff"/> is flagged or there were
            /// some filtering after <see cref="FullCount"/> was set (e.q. watermark canot be applied or image is too
            /// small). In case of differential export this is updated (difference) count of items (as XML could
            /// updated rows for all items but those that are in this export are)
            /// </summary>
            public int ExportedCount;

            /// <summary>
            /// The number of removed items during the differential export of given feed
            /// </summary>
            public int RemovedCount = 0;

            /// <summary>
            /// Gets or sets the list of phases that actually run during this export
            /// </summary>
            public List<FeedExportPhaseEnum> Phases = new List<FeedExportPhaseEnum>();

            /// <summary>
            /// Gets or sets the duration of whole exporet 
            /// </summary>
            public TimeSpan ExportDuration;

            /// <summary>
            /// Gets or sets the duration used to update XML by the given update script (when diff export used)
            /// </summary>
            public TimeSpan UpdateDuration;

            public TimeSpan FilterDuration;
            public TimeSpan TransformDuration;
            public TimeSpan DomainReplaceDuration;
            public TimeSpan SplittingDuration;
            public TimeSpan PostProcessingDuration;

            /// <summary>
            /// Gets or sets the full duration of feed processing of in given section and domain
            /// </summary>
            /// <value>
            /// The full duration of processing of current task
            /// </value>
            public TimeSpan FullDuration;

            internal void ToXml(StringBuilder sb, string indent)
            {
                sb.AppendLine(indent + "<DomainResult Domain=\"" + this.DomainName + "\" Lang=\"" + this.Lang + "\" Currency=\"" + this.Currency + "\">");
                indent = indent + "  ";

                sb.AppendLine(indent + "<Result>" + Result.ToString() + "</Result>");
                sb.AppendLine(indent + "<Message>" + System.Security.SecurityElement.Escape(Message) + "</Message>");
                sb.AppendLine(indent + "<IsDiff>" + IsDiff.ToString() + "</IsDiff>");
                sb.AppendLine(indent + "<NoDiffReason>" + System.Security.SecurityElement.Escape(NoDiffReason) + "</NoDiffReason>");
                sb.AppendLine(indent + "<IsSkippedBigChange>" + IsSkippedBigChange.ToString() + "</IsSkippedBigChange>");
                sb.AppendLine(indent + "<IsReused>" + IsReused.ToString() + "</IsReused>");
                // Phases are joined with ',' and FromXml splits them on the same character. An
                // empty list writes an empty element.
                sb.AppendLine(indent + "<Phases>" + string.Join<FeedExportPhaseEnum>(",", Phases) + "</Phases>");
                sb.AppendLine(indent + "<FullCount>" + FullCount.ToString() + "</FullCount>");
                sb.AppendLine(indent + "<ExportedCount>" + ExportedCount.ToString() + "</ExportedCount>");
                sb.AppendLine(indent + "<RemovedCount>" + RemovedCount.ToString() + "</RemovedCount>");
                sb.AppendLine(indent + "<FullDuration>" + FullDuration.ToString() + "</FullDuration>");
                sb.AppendLine(indent + "<ExportDuration>" + ExportDuration.ToString() + "</ExportDuration>");
                sb.AppendLine(indent + "<UpdateDuration>" + UpdateDuration.ToString() + "</UpdateDuration>");
                sb.AppendLine(indent + "<FilterDuration>" + FilterDuration.ToString() + "</FilterDuration>");
                sb.AppendLine(indent + "<TransformDuration>" + TransformDuration.ToString() + "</TransformDuration>");
                sb.AppendLine(indent + "<DomainReplaceDuration>" + DomainReplaceDuration.ToString() + "</DomainReplaceDuration>");
                sb.AppendLine(indent + "<SplittingDuration>" + SplittingDuration.ToString() + "</SplittingDuration>");
                sb.AppendLine(indent + "<PostProcessingDuration>" + PostProcessingDuration.ToString() + "</PostProcessingDuration>");

                sb.AppendLine(indent + "</DomainResult>");
            }


            /// <summary>
            /// Converts xml node produced by <see cref="ToXml"/> into the new object
            /// </summary>
            /// <param name="node">The node.</param>
            internal void FromXml(XmlNode node)
            {
                this.DomainName = node.GetNodeValue("@Domain");
                this.Lang = node.GetNodeValue("@Lang");
                this.Currency = node.GetNodeValue("@Currency");

                Result = (EnumFinishState)Enum.Parse(typeof(EnumFinishState), node.GetNodeValue("Result"));
                Message = node.GetNodeValue("Message");
                // The flags are written with bool.ToString ("True"/"False"). When a value is
                // missing or cannot be read, BoolFromString falls back to false.
                IsDiff = node.GetNodeValue("IsDiff").BoolFromString(false);
                NoDiffReason = node.GetNodeValue("NoDiffReason");
                IsSkippedBigChange = node.GetNodeValue("IsSkippedBigChange").BoolFromString(false);
                IsReused = node.GetNodeValue("IsReused").BoolFromString(false);

                string phases = node.GetNodeValue("Phases");
                // Splitting an empty Phases text yields one empty string, and that string is still
                // passed to ConvertTo.
                string[] splittedPhases = phases.Split(new[] { ',' });
                Phases = new List<FeedExportPhaseEnum>();
                foreach (var phaseName in splittedPhases)
                {
                    FeedExportPhaseEnum item = phaseName.ConvertTo<FeedExportPhaseEnum>();
                    Phases.Add(item);
                }

                // A missing or unreadable count reads back as 0, so old files without RemovedCount
                // still load.
                FullCount = node.GetNodeValue("FullCount").ConvertToInt(0);
                ExportedCount = node.GetNodeValue("ExportedCount").ConvertToInt(0);
                RemovedCount = node.GetNodeValue("RemovedCount").ConvertToInt(0);

                FullDuration = node.GetNodeValue("FullDuration").ConvertTo<TimeSpan>();
                ExportDuration = node.GetNodeValue("ExportDuration").ConvertTo<TimeSpan>();
                UpdateDuration = node.GetNodeValue("UpdateDuration").ConvertTo<TimeSpan>();
                FilterDuration = node.GetNodeValue("FilterDuration").ConvertTo<TimeSpan>();
                TransformDuration = node.GetNodeValue("TransformDuration").ConvertTo<TimeSpan>();
                DomainReplaceDuration = node.GetNodeValue("DomainReplaceDuration").ConvertTo<TimeSpan>();
                SplittingDuration = node.GetNodeValue("SplittingDuration").ConvertTo<TimeSpan>();
                PostProcessingDuration = node.GetNodeValue("PostProcessingDuration").ConvertTo<TimeSpan>();
            }

            internal List<string> ToBriefMessage()
            {
                List<string> result = new List<string>();

                string diffType = "FULL EXPORT";
                string diffResone = string.Empty;
                if (IsDiff)
                    diffType = "DIFF EXPORT";
                else if (!string.IsNullOrEmpty(NoDiffReason))
                {
                    diffResone = " (" + NoDiffReason + ")";
                }

                string resultText = Result.ToString();
                // SUCCESS and ABORT are wrapped in spans with the classes "SUCCESS" and "FAILED"
                // for styling. Other states stay plain text.
                if (Result == EnumFinishState.SUCCESS)
                    resultText = "<span class=\"SUCCESS\">" + resultText + "</span>";
                else if (Result == EnumFinishState.ABORT)
                    resultText = "<span class=\"FAILED\">" + resultText + "</span>";
                if (IsSkippedBigChange)
                {
                    resultText += " - skipped big changes";
                }

                string message = string.Empty;
                // A reused export reports no diff mode and no exported count, only the full count,
                // because nothing was generated in this run.
                if (!IsReused)
                    message = $"<strong>domain \"{DomainName}\"</strong>: Lang:{Lang}, Curr:{Currency}  STARTED IN {diffType} mode{diffResone} and finished with result: {resultText}";
                else
                    message = $"<strong>domain \"{DomainName}\"</strong>: Lang:{Lang}, Curr:{Currency}  REUSED EXISTING EXPORT and finished with result: {resultText}";
                if (!string.IsNullOrEmpty(Message))
                    message += " and message: " + Message;
                result.Add(message);

                if (!IsReused)
                {
                    message = "   &nbsp;&nbsp;<strong>Details:</strong> exported objects {0}/{1}";
                    // "removed {2}" is added only for a diff export that removed items.
                    // string.Format always gets all three arguments, and the unused one is
                    // ignored. Example: "exported objects 120/5400 and removed 3 deleted."
                    if (IsDiff && RemovedCount > 0) message += " and removed {2} deleted. ";
                    message = string.Format(message, ExportedCount, FullCount, RemovedCount);
                    result.Add(message);
                }
                else
                {
                    message = "   &nbsp;&nbsp;<strong>Details:</strong> export skipped, full count: {0}";
                    message = string.Format(message, FullCount);
                    result.Add(message);
                }

                string details = "  &nbsp;&nbsp;<strong>Durations:</strong> ";
                details += "full: {6}, ";
                // Each duration is listed only when its phase appears in Phases. The placeholder
                // numbers must match the argument order of the string.Format below: 0 export, 1
                // update, 2 transform, 3 filter, 4 domain replace, 5 splitting, 6 full.
                if (Phases.IndexOf(FeedExportPhaseEnum.XML_EXPORT) != -1) details += "export: {0}, ";
                if (Phases.IndexOf(FeedExportPhaseEnum.XML_UPDATE) != -1) details += "updating: {1}, ";
                if (Phases.IndexOf(FeedExportPhaseEnum.TRANSFORMATION) != -1) details += "transformation: {2}, ";
                if (Phases.IndexOf(FeedExportPhaseEnum.FILTERING) != -1) details += "filtering: {3}, ";
                if (Phases.IndexOf(FeedExportPhaseEnum.DOMAIN_REPLACING) != -1) details += "domain replacing: {4}, ";
                if (Phases.IndexOf(FeedExportPhaseEnum.SPLITTING_OUTPUT) != -1) details += "splitting: {5}";

                // FilterDuration fills {3} and TransformDuration fills {2}. Swapping the arguments
                // would print each duration under the wrong phase label.
                message = string.Format(details,
                    formatDuration(ExportDuration),
                    formatDuration(UpdateDuration),
                    formatDuration(TransformDuration),
                    formatDuration(FilterDuration),
                    formatDuration(DomainReplaceDuration),
                    formatDuration(SplittingDuration),
                    formatDuration(FullDuration));
                result.Add(message);

                return result;
            }

            private string formatDuration(TimeSpan duration)
            {
                return duration.FormatDuration();
            }
        }

        /// <summary>
        /// Internal class that contains DateTime last modifed for type of ISObject that is exported
        /// </summary>
        private class LastModifiedISObjectType
        {
            /// <summary>
            /// Holds the last change time per exported object type. MinValue means no change is
            /// known.
            /// </summary>
            public ISObjectTypeEnum ISObjectType; // object type, like ISProduct, ISCategory, etc.

            /// <summary>
            /// Last modification timestamp, when any change was made to the selected object type
            /// </summary>
            public DateTime LastModified = DateTime.MinValue;
        }

        /// <summary>
        /// _mainLock, ktery brani spusteni exportu do vice tredu
        /// </summary>
        private static RunLock _mainLock = new RunLock();

        /// <summary>
        /// _availabilityLock, ktery brani cteni vystupu v prubehu exportu do vice tredu
        /// </summary>
        private static RunLock _availabilityLock = new RunLock();

        /// <summary>
        /// Private object that holds base export details
        /// </summary>
        private class BaseExportContext
        {
            public string LangCode { get; set; }
            public string CurrencyCode { get; set; }
            public string Domain { get; set; }
            public string TargetCountryCode { get; set; }
            public string VATCountryCode { get; set; }
            public bool NoWatermarking { get; set; }

            /// <summary>
            /// Collects the default export context from the core. The domain comes from the SEO
            /// domain, and only when that is empty from the current request host. Failures there
            /// are ignored, so Domain stays null when there is neither.
            /// </summary>
            public static BaseExportContext Create(BusinessCore core)
            {
                var result = new BaseExportContext();
                // the active language
                result.LangCode = core.ActiveLanguage.Code;

                // the domain
                if (!string.IsNullOrEmpty(core.DomainForSEO))
                    result.Domain = core.DomainForSEO;
                else
                {
                    try
                    {
                        if (HttpContext.Current != null && HttpContext.Current.Request != null)
                            result.Domain = HttpContext.Current.Request.Url.Host;
                    }
#pragma warning disable CS0168 // Promenna je deklarovana, ale nikdy nepouzita
                    catch (Exception ex)
#pragma warning restore CS0168 // Promenna je deklarovana, ale nikdy nepouzita
                    {
                        // ok, nepotrebujeme vedet jake
                    }
                }

                // the currency
                result.CurrencyCode = core.PriceModule.DefaultCurrency.Code;
                // The currency of the active profile's default language overrides the price
                // module's default currency. This happens only when that language and its currency
                // exist.
                if (core.ActiveProfile != null && core.ActiveProfile is IProfile)
                {
                    IProfile profile = core.ActiveProfile as IProfile;

                    Language profileLanguage = profile.DefaultLanguage;
                    if (profileLanguage != null && profileLanguage.Currency != null)
                        result.CurrencyCode = profileLanguage.Currency.Code;
                }

                // country code field Co.VAT
                result.VATCountryCode = core.PriceModule.DefaultCountry.TextCode;
                result.TargetCountryCode = core.PriceModule.TargetCountry.TextCode;

                // no watermarking
                result.NoWatermarking = core.NoWatermarking;

                return result;
            }
        }

        /// <summary>
        /// Settings item with extra methods
        /// </summary>
        /// <seealso cref="SearchEngineSettings.BaseExportContext" />
        private class ExportedFile : BaseExportContext
        {
            public SettingItem SettingItem { get; private set; }
            public string XmlFileName { get; set; }
            public string SettingName { get; set; }
            public string ExportTemplate { get; set; }
            public string ObjectType { get; set; }
            public string LevelTextID { get; set; }
            public string SqlViewName { get; set; }
            public int ItemsCount { get; internal set; }
            public bool DifExport { get; internal set; }
            public string NoDiffReason { get; internal set; }
            public int DifItemsCount { get; internal set; }
            public bool SkippedBigChange { get; internal set; }
            public TimeSpan ExportDuration { get; internal set; }
            public TimeSpan UpdateDuration { get; internal set; }
            public int RemovedCount { get; internal set; }

            public ExportedFile(SettingItem setting, BaseExportContext context)
            {
                this.SettingItem = setting;
                // XmlFileName is the bare setting name, for example "heureka.xml". Names that
                // depend on the context come from GetFileNameWithContext.
                XmlFileName = setting.Name + ".xml";
                this.SettingName = setting.Name;
                this.SqlViewName = NotNull(setting.SqlViewName);
                this.ObjectType = NotNull(setting.Type);
                this.ExportTemplate = NotNull(setting.ExportTemplate);
                // A multi-domain setting gets the placeholder "$DOMAIN_NAME" instead of a real
                // host. IsEqualContext and GetFileNameWithContext both rely on this exact literal.
                if (setting.MultiDomain)
                    this.Domain = "$DOMAIN_NAME";
                else
                    this.Domain = NotEmpty(setting.Domain, context.Domain);
                // Each code takes the setting's own value when it is set and otherwise the context
                // default. NotEmpty then turns a null default into an empty string, so these
                // properties are never null.
                this.CurrencyCode = NotEmpty(setting.CurrencyCode, context.CurrencyCode);
                this.LangCode = NotEmpty(setting.LangCode, context.LangCode);
                this.LevelTextID = NotNull(setting.LevelTextID);
                this.TargetCountryCode = NotEmpty(setting.TargetCountryCode, context.TargetCountryCode);
                this.VATCountryCode = NotEmpty(setting.VATCountryCode, context.VATCountryCode);
            }

            private string NotNull(string value)
            {
                if (value == null) return string.Empty;
                return value;
            }

            private string NotEmpty(string value, string defValue)
            {
                if (string.IsNullOrEmpty(value)) return NotNull(defValue);
                return value;
            }

            /// <summary>
            /// Decides whether a setting item can share the export already made for this file. The
            /// item's empty values are filled from the current context exactly as the constructor
            /// filled this instance, so a comparison is never between a default and an empty
            /// string.
            /// </summary>
            public bool IsEqualContext(SettingItem item, BaseExportContext currentContext)
            {
                // The cheap template and type check runs first; the long field comparison runs
                // only when it passes.
                bool sameCollection = ExportTemplate == item.ExportTemplate && ObjectType == NotNull(item.Type);
                if (sameCollection)
                    sameCollection = SqlViewName == NotNull(item.SqlViewName)
                        && LangCode == NotEmpty(item.LangCode, currentContext.LangCode)
                        && CurrencyCode == NotEmpty(item.CurrencyCode, currentContext.CurrencyCode)
                        && LevelTextID == NotNull(item.LevelTextID)
                        && VATCountryCode == NotEmpty(item.VATCountryCode, currentContext.VATCountryCode)
                        && TargetCountryCode == NotEmpty(item.TargetCountryCode, currentContext.TargetCountryCode)
                        && this.SettingItem.ShowHidden == item.ShowHidden
                        && this.SettingItem.ShowForbidden == item.ShowForbidden
                        && this.SettingItem.ShowOnlyInStore == item.ShowOnlyInStore
                        && this.SettingItem.ShowPreparing == item.ShowPreparing
                        && this.SettingItem.ShowSaleForbiddenDisabled == item.ShowSaleForbiddenDisabled
                        && this.SettingItem.IncludeMainProducts == item.IncludeMainProducts
                        && this.NoWatermarking == item.NoWatermarking;
                // The domain is compared last. A multi-domain file stored as "$DOMAIN_NAME"
                // matches any other multi-domain item even though the literal domains differ.
                if (sameCollection)
                {
                    sameCollection = Domain == NotEmpty(item.Domain, currentContext.Domain);
                    if (!sameCollection && this.Domain == "$DOMAIN_NAME" && item.MultiDomain)
                        sameCollection = true;
                }

                return sameCollection;
            }

            public string GetFileNameWithContext(BusinessCore core)
            {
                string fileName = "~" + this.SettingName;

                // A domain suffix is added only for a concrete domain and only when the core has a
                // SEO domain. "$DOMAIN_NAME" marks a multi-domain feed, so it never reaches the
                // name, and "*" becomes "ALL" so the name stays a valid file name. Example:
                // setting "heureka" with domain "*" gives "~heureka_D-ALL".
                if (!string.IsNullOrEmpty(this.Domain) && this.Domain != "$DOMAIN_NAME" && !string.IsNullOrEmpty(core.DomainForSEO))
                    fileName += "_D-" + Domain.Replace("*", "ALL");

                // Language and currency suffixes are added only when they differ from the shop
                // defaults, so the default context keeps the short name. Example: LangCode "en" on
                // a shop whose default language is "cs" appends "_LANG-en".
                if (((ISObjectBase)core.GetDefaultLanguage()).UniqueID != this.LangCode && !string.IsNullOrEmpty(this.LangCode))
                    fileName += "_LANG-" + this.LangCode;

                if (((ISObjectBase)core.GetDefaultLanguage().Currency).UniqueID != this.CurrencyCode && !string.IsNullOrEmpty(this.CurrencyCode))
                    fileName += "_$-" + this.CurrencyCode;

                if (!string.IsNullOrEmpty(this.LevelTextID) && this.LevelTextID != "ROOT_LEVEL")
                    fileName += "_L-" + this.LevelTextID;

                // The VAT country is added only when it differs from the core default country. The
                // target country is added only when it differs from the VAT country, so "CZ"/"SK"
                // yields "_C-SK" and "CZ"/"CZ" yields nothing.
                if ((core.DefaultCountry != null)
                    && (core.DefaultCountry.TextCode != this.VATCountryCode)
                    && (!string.IsNullOrEmpty(this.VATCountryCode)))
                    fileName += "_VAT-" + this.VATCountryCode;

                if (!string.IsNullOrEmpty(this.TargetCountryCode) && this.TargetCountryCode != this.VATCountryCode)
                    fileName += "_C-" + this.TargetCountryCode;

                // Full example: "~zbozi_LANG-en_$-EUR_L-SHOES.xml". The leading "~" separates
                // these context names from the plain XmlFileName, which is only the setting name
                // plus ".xml".
                fileName += ".xml";
                return fileName;
            }
        }

        /// <summary>
        /// Overridden cache manager
        /// </summary>
        /// <returns>Managaer instance</returns>
        private Quaretix.InShop.Misc.Cache.CacheManager createCacheManager()
        {
            string appFullName;
            // Inside a web request the cache directory is resolved against the physical
            // application path; outside one the process working directory is used, so a background
            // run that starts elsewhere will look for the cache under a different folder.
            if (HttpContext.Current != null)
                appFullName = HttpContext.Current.Request.PhysicalApplicationPath;
            else
                appFullName = Path.GetFullPath(".");

            // The configuration comes from the application state or, the first time, from
            // bin\config\config.xml under appFullName. Every cache setting below is read from the
            // "Shop.Cache" section of it.
            Quaretix.InShop.Misc.Configuration.ConfigManager cfg = getConfigManager(appFullName);
            if (cfg == null)
            {
                cfg = new Quaretix.InShop.Misc.Configuration.ConfigManager();
                cfg.LoadConfig(Path.Combine(appFullName, "bin\\config\\config.xml"));
            }
            Quaretix.InShop.Misc.Cache.CacheManager cache = new Quaretix.InShop.Misc.Cache.CacheManager(cfg.ReadValue("Shop.Cache", "DiskImplementationName"),
                                                                    cfg.ReadValue("Shop.Cache", "MemoryImplementationName"),
                                                                    Path.Combine(appFullName, cfg.ReadValue("Shop.Cache", "CacheDirectory")));
            // Convert.ToInt32 throws on text that is not a number, so a mistyped capacity or
            // factor in the configuration stops cache creation. A missing value converts to zero.
            cache.MaxCacheMemoryCapacity = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
            cache.MaxCacheDiskCapacity = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "DiskCacheCapacity"));
            // These three flags are always switched off for the export cache, whatever the
            // configuration says.
            cache.RemoveUnsavedCollection = false;
            cache.RandomCollectionCaching = false;
            cache.CollectionSaveUsedQuery = false;
            cache.RemoveFactorMemory = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "MemoryCacheRemoveFactor"));
            cache.RemoveFactorDisk = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "DiskCacheRemoveFactor"));
            cache.UsageWeight = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "CacheUsageWeight"));
            cache.PriorityWeight = Convert.ToInt32(cfg.ReadValue("Shop.Cache", "CachePriorityWeight"));
            /// pouzity cache pro TableTypes do data connectoru
            cache.UseMemoryTableTypes = cfg.ReadValue("Shop.Cache", "UseMemoryTableTypes") == "1";
            cache.UseDiskTableTypes = cfg.ReadValue("Shop.Cache", "UseDiskTableTypes") == "1";
            return cache;
        }

        Misc.Configuration.ConfigManager getConfigManager(string physicalAppPath)
        {

            Misc.Configuration.ConfigManager cfg = null;
            if (System.Web.HttpContext.Current != null)
            {
                // objekt configuration manageru

                try
                {
                    cfg = (Misc.Configuration.ConfigManager)System.Web.HttpContext.Current.Application.Get("objectConfigManager");
                }
                catch
                {
                    cfg = null;
                }

                // Builds the configuration once per application and stores it under
                // "objectConfigManager", so later requests reuse the same instance. Without an
                // HttpContext nothing is loaded and null is returned, so callers outside a web
                // request get no configuration.
                if (cfg == null)
                {
                    cfg = new Misc.Configuration.ConfigManager();
                    cfg.LoadConfig(System.IO.Path.Combine(physicalAppPath, "bin\\config\\config.xml"));

                    System.Web.HttpContext.Current.Application.Add("objectConfigManager", cfg);
                }
            }
            return cfg;
        }

        #region Public class members

        /// <summary>
        /// Gets/sets default settings inheritance flag
        /// </summary>
        public bool Inherit
        {
            get { return _Inherit; }
            set { _Inherit = value; }
        }

        /// <summary>
        /// Gets/sets start up conditions for multi domain in SearchEngines
        /// </summary>
        public Dictionary<string, InShopModuleParametersTable> StartupConditionsForDomains
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets domain for SEO. It means for which domain export files are generated
        /// </summary>
        public string DomainForSeo { get; set; }

        /// <summary>
        /// Gets/sets protocol for SEO. It means for which protocol export files are generated
        /// </summary>
        public string ProtocolForSeo { get; set; }
        #endregion
    }
}
