/*
 * Reads an XML exchange protocol into an object tree. ProtocolSection reads the settings and the
 * top-level ACTION nodes, and each ProtocolAction loads its nested ACTION and SUBACTION nodes
 * recursively. Before loading, an action moves result and data nodes tagged with a SubactionId
 * into the matching SUBACTION. While they load, actions report to their shared section: the first
 * failed action, WITHERRORS actions keyed by name, the last time and their invalid items. After
 * all actions are loaded, the section hands each invalid item to the action named in it.
 * Exceptions are classified by matching their text against rules from an embedded XML file, kept
 * in a static list that is rebuilt when the language changes.
 */
using System;
using System.Xml;
using Quaretix.InShop.Designer.Languages;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.ExchangeProtocol.Properties;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// reprezentuje jeden zaznam o akci ve vymene
    /// </summary>
    public class ProtocolAction : ProtocolItem
    {
        /// <summary>
        /// Owning section, shared by every action and subaction created beneath it. Load reports
        /// failure state, the last time and invalid items into it.
        /// </summary>
        protected ProtocolSection _section;

        /// <summary>
        /// pocet provedenych dilcich uspesnych ci neuspesnych kroku ve vymene
        /// </summary>
        public List<ProtocolItem> items = new List<ProtocolItem>();
        public ProtocolAction(ProtocolSection ownerSection)
        {
            _section = ownerSection;
        }

        //<summary>
        //Nacteni udaju zonu akce ze vstupniho uzlu
        //</summary>
        //<param name="node">vstupni uzel</param>
        public override void load(XmlNode node)
        {
            // soubezne se muze vic podakci v jedne akci exekuvoat a zapousit vlasni data do vysledku akce (v uzlu ACTION)
            // je potreba uzly s vysledky u prislusnych podakci od sebe odtrhnout a pripojit do podakci, jmenovite do uzlu SUBACTION
            Dictionary<string, List<XmlNode>> subactionResults = new Dictionary<string, List<XmlNode>>();
            // Only ACTION nodes are split. ProtocolSubaction.load also runs this method through
            // base.load, but it passes a SUBACTION node, so the dictionary stays empty there.
            if (node.Name == "ACTION")
            {
                // Selects the direct RESULT and SUBACTION-DATA children that carry a SubactionId.
                // RESULT nodes without that attribute stay in place and give the action its own
                // result.
                XmlNodeList nodList = node.SelectNodes("RESULT[count(@SubactionId)>0]|SUBACTION-DATA[count(@SubactionId)>0]");
                List<XmlNode> nodCopy = new List<XmlNode>();
                foreach (XmlNode n in nodList)
                    nodCopy.Add(n);
                foreach (XmlNode nod in nodCopy)
                {
                    // Groups nodes by SubactionId in document order. For example, two RESULT nodes
                    // tagged "3" both end up in the list for "3", first one first.
                    string id = Functions.getNodeValue(nod, "@SubactionId");
                    List<XmlNode> results = null;
                    if (!subactionResults.TryGetValue(id, out results))
                    {
                        results = new List<XmlNode>();
                        subactionResults.Add(id, results);
                    }
                    results.Add(nod);
                    // Removing while iterating is possible because the selected nodes were copied
                    // into a list; the detached nodes are reattached below under the matching SUBACTION.
                    node.RemoveChild(nod);
                }
            }
            // This runs after the tagged nodes are detached, so loadResult sees only the action's
            // own RESULT nodes and not those meant for its subactions.
            base.load(node);
            if (Result == ProtocolItem.ResultEnum.WITHERRORS)
            {
                // The section keys these actions by upper-cased name, so a second action of the
                // same name ending WITHERRORS is not keyed and error items go to the first.
                _section.AddActionWithErrors(this);
            }
            // Every action or subaction ending ABORT, FAILED or WITHERRORS is offered to the
            // section, which keeps only the first. This happens before the children load, so a
            // parent is offered ahead of its descendants.
            if (Result == ProtocolItem.ResultEnum.ABORT || Result == ProtocolItem.ResultEnum.FAILED || Result == ProtocolItem.ResultEnum.WITHERRORS)
            {
                _section.registerErrorneous(this);
            }
            // Clearing prevents a second load on the same instance from appending duplicate
            // children.
            items.Clear();
            // Each action overwrites the section's last time, parents before their children. After
            // loading, it therefore reflects the last action in document order, not necessarily
            // the largest time.
            _section.setLastTime(this.TimeFromStart);
            // Only direct ACTION and SUBACTION children are loaded here; deeper levels load
            // through their own recursive load calls.
            XmlNodeList list = node.SelectNodes("ACTION|SUBACTION");
            foreach (XmlNode nod in list)
            {
                ProtocolItem itm = null;
                if (nod.Name == "ACTION")
                    itm = new ProtocolAction(_section);
                else if (nod.Name == "SUBACTION")
                {
                    itm = new ProtocolSubaction(_section);
                    // merge uzlu s vysledky s uzlem definice podakce:
                    string subactionId = Functions.getNodeValue(nod, "@Id");
                    if (!String.IsNullOrEmpty(subactionId))
                    {
                        List<XmlNode> results = null;
                        if (subactionResults.TryGetValue(subactionId, out results))
                        {
                            foreach (XmlNode resNode in results)
                            {
                                // A SUBACTION-DATA wrapper is unpacked: its children move into the
                                // SUBACTION one at a time, rereading FirstChild because each move
                                // detaches it. A RESULT node is appended whole after the existing
                                // children, so it is last when loadResult picks the final RESULT.
                                if (resNode.Name == "SUBACTION-DATA")
                                {
                                    while (resNode.FirstChild != null)
                                    {
                                        XmlNode child = resNode.FirstChild;
                                        resNode.RemoveChild(child);
                                        nod.AppendChild(child);
                                    }
                                }
                                else
                                {
                                    nod.AppendChild(resNode);
                                }
                            }
                        }
                    }
                }
                itm.LanguageManager = this.LanguageManager;
                if (itm != null)
                {
                    // Children are loaded recursively and kept in document order in items.
                    itm.load(nod);
                    items.Add(itm);
                }
            }

            // moving errorItems from me to ProtocolSection
            if ((this.allErrorItems != null) && (allErrorItems.Count > 0))
            {
                if (this._section._errorItems == null)
                    this._section._errorItems = new List<ErrorItem>();
                this._section._errorItems.AddRange(this.allErrorItems);
            }
        }

        /// <summary>
        /// Depth-first search: the item's own exception wins, otherwise the first exception found
        /// while walking the children in order.
        /// </summary>
        internal override ProtocolException getFirstException()
        {
            if (exception != null)
                return exception;
            else
            {
                if (items != null)
                {
                    foreach (ProtocolItem item in this.items)
                    {
                        ProtocolException ex = item.getFirstException();
                        if (ex != null)
                            return ex;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Searches direct children only and returns the first subaction whose SubactionId equals
        /// the argument, or null.
        /// </summary>
        public ProtocolSubaction FindSubaction(string SubactionId)
        {
            return items.Find(delegate (ProtocolItem item) { return item is ProtocolSubaction && (item as ProtocolSubaction).SubactionId == SubactionId; }) as ProtocolSubaction;
        }

    }

    /// <summary>
    /// Marker rules tagged with the language code they were built for, so ProtocolException can
    /// tell when it must rebuild them.
    /// </summary>
    internal class ErrorIdentList : List<ErrorIdent>
    {
        public ErrorIdentList() { }
        public string LangCode;
    }

    public class ProtocolException
    {
        public string Name;
        public string Message;
        public string Description;
        public DateTime Time;
        public ProtocolException InnerException;
        public object Data;
        public string StackTrace;
        /// <summary>
        /// Stays UNKNOWN, the default, when no rule matched.
        /// </summary>
        public ErrorTypeEnum knownErrorType;
        /// <summary>
        /// The enum name of the match, or the rule's own type string when the result is
        /// OTHERKNOWNERROR. It stays null when nothing matched.
        /// </summary>
        public string knownErrorTypeStr;
        /// <summary>
        /// "label: value" pairs taken from the extraction groups and joined with commas, or just
        /// the value when a group has no label.
        /// </summary>
        public string errorRemark;
        /// <summary>
        /// The same captured values keyed by label; created only when the extraction regex matches.
        /// </summary>
        internal RemarksTable remarksTable;
        private LanguageManager _LanguageManager;
        /// <summary>
        /// Shared by all instances, so the language of whichever instance last rebuilt it applies
        /// to every later classification.
        /// </summary>
        private static ErrorIdentList errorIdents;
        public ProtocolException()
        { }

        public LanguageManager LanguageManager
        {
            get { return _LanguageManager; }
            // Setting a manager rebuilds the shared rules when the selected language code differs
            // from the one they were built for.
            set
            {
                _LanguageManager = value;
                UpdateTexts();
            }
        }
        private void UpdateTexts()
        {
            if (_LanguageManager != null)
            {
                if ((errorIdents == null) || (errorIdents.LangCode != _LanguageManager.SelectedLanguage.LanguageCode))
                    errorIdents = initErrorIdents();
            }
        }
        /// <summary>
        /// Set LanguageManager before calling load. The rules are otherwise built lazily here in
        /// whatever language is available, and a nested InnerException inherits this manager.
        /// </summary>
        public void load(XmlNode node)
        {
            if (errorIdents == null)
                errorIdents = initErrorIdents();

            Name = Functions.getNodeValue(node, "@Name");
            Message = Functions.getNodeValue(node, "Message");
            string time = Functions.getNodeValue(node, "Time");
            // Falls back to Data/Time when there is no Time child. If both are empty, Time keeps
            // its default DateTime.
            if (String.IsNullOrEmpty(time))
                time = Functions.getNodeValue(node, "Data/Time");
            if (!String.IsNullOrEmpty(time))
            {
                Time = Functions.AsDate(time);
            }
            Description = Functions.getNodeValue(node, "ErrorDescription");
            StackTrace = Functions.getNodeValue(node, "StackTrace");
            // Classification runs before the inner exception loads, so it only looks at this
            // node's name, message, description and stack trace.
            ressolveErrorType();
            XmlNode innerExceptionNode = node.SelectSingleNode("InnerException");
            if (innerExceptionNode != null)
            {
                InnerException = new ProtocolException();
                InnerException.LanguageManager = this._LanguageManager;
                InnerException.load(innerExceptionNode);
            }

            if (knownErrorTypeStr == "UPLOADFAILEDX" && InnerException == null)
            {
                XmlNodeList innerExceptionNodes = node.SelectNodes("Data/*/InnerException");
                if (innerExceptionNodes != null && innerExceptionNodes.Count > 0)
                {
                    innerExceptionNode = innerExceptionNodes[innerExceptionNodes.Count - 1];
                    InnerException = new ProtocolException();
                    InnerException.LanguageManager = this._LanguageManager;
                    InnerException.load(innerExceptionNode);
                }
            }

        }

        /// <summary>
        /// LangCode is set only when a language is selected. A list built without one keeps a null
        /// code, which differs from any real code, so the next manager assignment rebuilds it.
        /// </summary>
        private ErrorIdentList initErrorIdents()
        {
            ErrorIdentList result = new ErrorIdentList();
            if (_LanguageManager != null
                   && _LanguageManager.SelectedLanguage != null)
                result.LangCode = _LanguageManager.SelectedLanguage.LanguageCode;

            // First looks for a resource ending in ExchangeExceptions.xml in the selected
            // language's assembly, or in the executing assembly when there is no manager. Failing
            // that, it asks the executing assembly for Exceptions.xml under a fixed namespace.
            Stream stream = ResourceLoader.GetEmbeddedFile(_LanguageManager, "ExchangeExceptions.xml");
            if (stream == null)
                stream = ResourceLoader.GetEmbeddedFile(null, "Quaretix.InShop.Designer.GUI.ExchangeProtocol.ExchangeProtocol", "Exceptions.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            // Each /Exceptions/Exception element becomes one rule, and file order is the match
            // priority because classification stops at the first hit.
            XmlNodeList res = doc.SelectNodes("/Exceptions/Exception");
            foreach (XmlNode node in res)
            {
                ErrorIdent item = new ErrorIdent();
                item.load(node);
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Walks the rules in order and lets the first match decide. A plain marker is a
        /// case-sensitive substring test; a regular marker is a case-insensitive regex.
        /// </summary>
        private void ressolveErrorType()
        {
            foreach (ErrorIdent item in errorIdents)
            {
                // Null parts concatenate as empty strings. For example, Name "X" and Message "Y"
                // with no description or stack trace give "X Y  ".
                string text = Name + " " + Message + " " + Description + " " + StackTrace;
                bool found = false;
                if (!item.markerIsRegular)
                    found = text.Contains(item.marker);
                else
                {
                    Regex re = new Regex(item.marker, RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    // Newlines are deleted here without a replacement, which can join words across
                    // lines. The extraction below replaces them with spaces and drops carriage
                    // returns instead.
                    found = re.IsMatch(text.Replace("\n", ""));
                }
                if (found)
                {
                    knownErrorType = item.resultingType;
                    // A rule whose resultingType is UNKNOWN is still a match, so it is reported as
                    // OTHERKNOWNERROR and its specific name is kept from strType.
                    if (knownErrorType == ErrorTypeEnum.UNKNOWN)
                    {
                        knownErrorType = ErrorTypeEnum.OTHERKNOWNERROR;
                        knownErrorTypeStr = item.strType;
                    }
                    else
                    { knownErrorTypeStr = knownErrorType.ToString(); }
                    string reg = item.regular;
                    // Without an extraction regex the match ends here, leaving errorRemark and
                    // remarksTable unset.
                    if (String.IsNullOrEmpty(reg))
                        return;
                    Regex regSearch = new Regex(reg, RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    Match m = regSearch.Match(text.Replace("\n", " ").Replace("\r", ""));
                    if (m.Success)
                    {
                        this.remarksTable = new RemarksTable();
                        string[] labels = item.labels.Split(';');
                        // Group 0 is the whole match, so captures start at 1 and group i takes
                        // label i-1 from the semicolon list. For example, labels "A;B" with
                        // captures "x" and "y" give "A: x, B: y". Empty captures are skipped, and
                        // captures beyond the label list are added without a label.
                        for (int i = 1; i < m.Groups.Count; i++)
                        {
                            Group subgroup = m.Groups[i];
                            string label = string.Empty;
                            if (!String.IsNullOrEmpty(subgroup.Value))
                            {
                                if (i - 1 < labels.Length)
                                    label = labels[i - 1];
                                this.remarksTable.Add(label, subgroup.Value);
                                if (!String.IsNullOrEmpty(label))
                                {
                                    this.errorRemark += label;
                                    this.errorRemark += ": ";
                                }
                                this.errorRemark += subgroup.Value;
                                if (i < m.Groups.Count - 1)
                                    this.errorRemark += ", ";
                            }
                        }
                    }
                    // Returns after the first matching rule, even when its extraction regex found
                    // nothing.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// reprezentuje jeden zaznam o akci, zapsany na vrcholove urovni
    /// proslu do vrcholove urovne mohou byt zaraditelne take jine akce
    /// </summary>
    public class ProtocolItem
    {
        /// <summary>
        /// nazev akce : typicky 'export', 'import', 'stop', ...
        /// </summary>
        public string Name;

        /// <summary>
        /// cas od zacatku zpracovani
        /// </summary>
        public TimeSpan TimeFromStart;

        /// <summary>
        /// vysledek zpracovani
        /// </summary>
        public ResultEnum Result;

        /// <summary>
        /// pokud je vysledkem zpracovani hodnota typu FAILED anebo ABORT,
        /// potom je zde ulozeno, kde ke zpracovani doslo
        /// </summary>
        public ProtocolException exception;

        /// <summary>
        /// Filled by the section after all actions are loaded, holding the invalid items whose
        /// Action name maps to this action.
        /// </summary>
        public List<ErrorItem> errorItems;
        /// <summary>
        /// Items read from this node's own INVALIDITEMS/ITEM children; it stays null when there are
        /// none.
        /// </summary>
        public List<ErrorItem> allErrorItems;
        /// <summary>
        /// Designer support constructor
        /// </summary>
        public ProtocolItem()
        {
        }

        /// <summary>
        /// Must be assigned before load, because it is handed to each ErrorItem and to the
        /// exception when they are created.
        /// </summary>
        public LanguageManager LanguageManager { get; set; }

        /// <summary>
        /// Nacteni udaju ze vstupniho uzlu
        /// </summary>
        /// <param name="node">vstupni uzel</param>
        public virtual void load(XmlNode node)
        {
            Name = Functions.getNodeValue(node, "@Name");
            // The Time attribute must parse as a TimeSpan; for example "00:01:30" gives 90
            // seconds. Text that does not parse makes TimeSpan.Parse throw and stops the load.
            TimeFromStart = TimeSpan.Parse(Functions.getNodeValue(node, "@Time"));
            XmlNodeList invalidItemNodeList = node.SelectNodes("INVALIDITEMS/ITEM");
            if (invalidItemNodeList.Count > 0)
            {
                if (allErrorItems == null)
                    allErrorItems = new List<ErrorItem>();

                foreach (XmlNode itNode in invalidItemNodeList)
                {
                    ErrorItem item = new ErrorItem(LanguageManager);
                    item.load(itNode);
                    allErrorItems.Add(item);
                }

            }
            // Only a direct Exception child is read, and it is loaded before the result.
            XmlNode exNode = node.SelectSingleNode("Exception");
            if (exNode != null)
            {
                exception = new ProtocolException();
                exception.LanguageManager = this.LanguageManager;
                exception.load(exNode);
            }
            loadResult(node);
        }

        /// <summary>
        /// Nacteni udaju zonu vysledku operace ze vstupniho uzlu
        /// </summary>
        /// <param name="node">vstupni uzel</param>
        public virtual void loadResult(XmlNode node)
        {
            // With several RESULT children, such as an action's own result plus ones merged in for
            // a subaction, the last one decides. With none the result is UNKNOWN.
            XmlNodeList resNodes = node.SelectNodes("RESULT");
            if (resNodes.Count > 0)
            {
                XmlNode lastResNode = resNodes[resNodes.Count - 1];
                string text = lastResNode.InnerText;
                Result = strToResultEnum(text);
            }
            else
            {
                Result = ResultEnum.UNKNOWN;
            }
        }

        /// <summary>
        /// Povoleny typ hodnot v elementu Result
        /// </summary>
        public enum ResultEnum
        {
            SUCCESS
          , FAILED
          , ABORT
          , WITHERRORS
          , SKIPPED //velka átka -akci jsem vubec nezkoumal
          , CANCELLED //uzivatel uzivatel vyexekuci akce prerusil
          , UNKNOWN
        };

        /// <summary>
        /// Konvertuje vstupni text na o jednu z definovanych hodnot v ResultEnum.
        /// Pokud neexistuje, tak vrati hodnotu UNKNOWN.
        /// </summary>
        /// <param name="strResult">vstupni retezec</param>
        /// <returns>odpovidajici hodnota z ResultEnum nebo UNKNOWN</returns>
        private static ResultEnum strToResultEnum(string strResult)
        {
            // Only the input is upper-cased, so "Success" maps to SUCCESS, while " SUCCESS" with a
            // leading space maps to UNKNOWN.
            foreach (ResultEnum res in Enum.GetValues(typeof(ResultEnum)))
            {
                if (res.ToString() == strResult.ToUpper())
                    return res;
            }
            return ResultEnum.UNKNOWN;
        }


        internal virtual ProtocolException getFirstException()
        {
            return exception;
        }

        public bool WasError { get { return getWasError(); } }

        private bool getWasError()
        {
            // FAILED, ABORT or any attached exception counts as an error, but WITHERRORS alone
            // does not. For actions, the check recurses into every descendant.
            bool result = (this.Result == ProtocolItem.ResultEnum.FAILED || this.Result == ProtocolItem.ResultEnum.ABORT || this.exception != null);
            if (!result && (this is ProtocolAction))
            {
                ProtocolAction action = this as ProtocolAction;
                foreach (ProtocolItem item in action.items)
                {
                    if (item.WasError)
                        return true;
                }
            }
            return result;
        }

        public bool WithErrorItems { get { return getWithErrorItems(); } }
        private bool getWithErrorItems()
        {
            // True when this item or any descendant ended WITHERRORS; invalid items themselves are
            // not inspected.
            if (this.Result == ProtocolItem.ResultEnum.WITHERRORS)
                return true;
            else
            {
                if (this is ProtocolAction)
                {
                    ProtocolAction action = this as ProtocolAction;
                    foreach (ProtocolItem item in action.items)
                    {
                        if (item.WithErrorItems)
                            return true;
                    }
                }
                return false;
            }
        }
    }

    public class ProtocolSection
    {
        public DateTime StartTime;
        /// <summary>
        /// Set to StartTime plus the TimeFromStart of the last action loaded.
        /// </summary>
        public DateTime lastTime;
        public string ManagerVersion;
        public string Method;
        public string ExchangeType;
        public string Mode;
        public string WWWAddress;
        public string FTPAddress;

        public LanguageManager LanguageManager { get; set; }

        /// <summary>
        /// Null until load runs, so WasError, Cancelled, Aborted, firstException and WithErrorItems
        /// need load to have been called first.
        /// </summary>
        private List<ProtocolAction> actions;
        /// <summary>
        /// Collects the invalid items of actions and subactions at every level, in load order.
        /// </summary>
        internal List<ErrorItem> _errorItems;

        /// <summary>
        /// Keyed by upper-cased action name; only the first WITHERRORS action of each name is
        /// stored.
        /// </summary>
        private Dictionary<string, ProtocolItem> _actionsWithErrors = new Dictionary<string, ProtocolItem>();

        /// <summary>
        /// The first action in load order that ended ABORT, FAILED or WITHERRORS.
        /// </summary>
        private ProtocolItem _firstFailedAction;
        private ProtocolItem _firstActionWithErrorItems;

        public ProtocolSection()
        {
        }

        public List<ProtocolAction> Actions
        {
            get { return actions; }
        }
        public void load(XmlNode node)
        {
            string start = Functions.getNodeValue(node, "@Run");
            // StartTime keeps its default when Run does not parse. It must be set before the
            // actions load, because setLastTime adds each action's time to it.
            if (DateTime.TryParse(start, out StartTime))
                StartTime = DateTime.Parse(start);
            ManagerVersion = Functions.getNodeValue(node, "@Manager_Version");
            Method = Functions.getNodeValue(node, "SETTINGS/METHOD");
            ExchangeType = Functions.getNodeValue(node, "SETTINGS/TYPE");
            Mode = Functions.getNodeValue(node, "SETTINGS/MODE");
            WWWAddress = Functions.getNodeValue(node, "PROXY/CURRENT-PROXY/WWW-Proxy/@Uri");
            FTPAddress = Functions.getNodeValue(node, "PROXY/CURRENT-PROXY/FTP-Proxy/@Uri");
            actions = new List<ProtocolAction>();
            // Only direct ACTION children are loaded here; nested actions and subactions are
            // loaded by each ProtocolAction.
            XmlNodeList list = node.SelectNodes("ACTION");
            foreach (XmlNode nod in list)
            {
                ProtocolAction pact = null;
                if (nod.Name == "ACTION")
                {
                    pact = new ProtocolAction(this);
                    pact.LanguageManager = this.LanguageManager;
                    pact.load(nod);
                    actions.Add(pact); ;
                }
            }
            // Runs after every action has loaded, so the name map is complete. For example, an
            // item with Action "import" goes to the first WITHERRORS action named "Import". An
            // item whose action did not end WITHERRORS stays only in the section list.
            if (_errorItems != null)
            {
                foreach (ErrorItem item in _errorItems)
                {
                    ProtocolItem parentAction = getActionForError(item);
                    if (parentAction != null)
                    {
                        if (parentAction.errorItems == null)
                            parentAction.errorItems = new List<ErrorItem>();
                        parentAction.errorItems.Add(item);
                    }
                }
            }
        }

        private ProtocolItem getActionForError(ErrorItem item)
        {
            // Both sides are upper-cased, so the name match ignores case.
            if (_actionsWithErrors != null && _actionsWithErrors.ContainsKey(item.Action.ToUpper()))
            {
                return _actionsWithErrors[item.Action.ToUpper()];
            }
            return null;
        }

        public bool WasError { get { return getWasError(); } }

        /// <summary>
        /// Counts invalid items from every level, whether or not they were assigned to an action.
        /// </summary>
        public int ErrorneousItemsCount { get { if (_errorItems != null) return _errorItems.Count; else return 0; } }

        public List<ErrorItem> ErrorneousItems { get { return _errorItems; } }
        private bool getWasError()
        {
            foreach (ProtocolAction action in this.actions)
            {
                if (action.WasError)
                {
                    return true;
                }
            }
            return false;
        }

        public bool WithErrorItems { get { return getWithErrorItems(); } }
        private bool getWithErrorItems()
        {
            // True when any invalid item was collected, otherwise when any action or descendant
            // ended WITHERRORS.
            if (_errorItems != null && _errorItems.Count > 0)
                return true;
            else
            {
                foreach (ProtocolAction action in this.actions)
                {
                    if (action.WithErrorItems)
                        return true;
                }
                return false;
            }
        }

        private List<ErrorItem> getErrorItems()
        {
            foreach (ProtocolAction action in this.actions)
            {
                if (action.allErrorItems != null)
                {
                    return action.allErrorItems;
                }
            }
            return null;
        }


        internal void AddActionWithErrors(ProtocolAction protocolAction)
        {
            if (!_actionsWithErrors.ContainsKey(protocolAction.Name.ToUpper()))
                _actionsWithErrors.Add(protocolAction.Name.ToUpper(), protocolAction);
        }

        /// <summary>
        /// Returns null when no action ended ABORT, FAILED or WITHERRORS.
        /// </summary>
        public string FirstFailedActionName { get { if (_firstFailedAction != null) return _firstFailedAction.Name; else return null; } }

        public string FirstActionWithErrorItemsName { get { if (_firstActionWithErrorItems != null) return _firstActionWithErrorItems.Name; else return null; } }

        public ProtocolException firstException
        {
            get { return getFirstException(); }
        }

        /// <summary>
        /// Returns the first exception found in top-level action order, searching each action
        /// depth-first.
        /// </summary>
        private ProtocolException getFirstException()
        {
            foreach (ProtocolAction action in this.actions)
            {
                ProtocolException ex = action.getFirstException();
                if (ex != null)
                    return ex;
            }
            return null;
        }

        internal void registerErrorneous(ProtocolAction protocolAction)
        {
            if (_firstFailedAction == null)
                _firstFailedAction = protocolAction;
        }

        internal void setLastTime(TimeSpan timeSpan)
        {
            lastTime = this.StartTime + timeSpan;
        }

        /// <summary>
        /// Only top-level actions are checked, so a nested CANCELLED action does not count.
        /// </summary>
        public bool Cancelled { get { return getCancelled(); } }
        private bool getCancelled()
        {
            foreach (ProtocolAction action in this.actions)
            {
                if (action.Result == ProtocolItem.ResultEnum.CANCELLED)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Only top-level results are checked; a nested ABORT still makes WasError true but not
        /// Aborted.
        /// </summary>
        public bool Aborted { get { return getAborted(); } }
        private bool getAborted()
        {
            foreach (ProtocolAction action in this.actions)
            {
                if (action.Result == ProtocolItem.ResultEnum.ABORT)
                    return true;
            }
            return false;
        }

    }

    /// <summary>
    /// reprezentuje jeden zaznam o akci ve vymene
    /// </summary>
    public class ProtocolSubaction : ProtocolAction
    {
        /// <summary>
        /// Counts are read with -1 as the fallback value passed to AsIntegerDef.
        /// </summary>
        public int Count;
        public int CountForInsert;
        public int CountForUpdate;
        public int SuccessInserted;
        public int SuccessUpdated;
        public string SubactionId;
        public ProtocolSubaction(ProtocolSection ownerSection) : base(ownerSection) { }

        //<summary>
        //Nacteni udaju zonu akce ze vstupniho uzlu
        //</summary>
        //<param name="node">vstupni uzel</param>
        public override void load(XmlNode node)
        {
            // base.load receives a SUBACTION node, so it does no splitting. It does read the
            // RESULT nodes and data that the parent merged into this node.
            base.load(node);
            SubactionId = Functions.getNodeValue(node, "@Id");

            // Count comes from an attribute, while the other counts come from child elements,
            // which may have arrived from a merged SUBACTION-DATA.
            Count = Functions.AsIntegerDef(Functions.getNodeValue(node, "@Count"), -1);
            CountForInsert = Functions.AsIntegerDef(Functions.getNodeValue(node, "COUNTFORINSERT"), -1);
            CountForUpdate = Functions.AsIntegerDef(Functions.getNodeValue(node, "COUNTFORUPDATE"), -1);
            SuccessInserted = Functions.AsIntegerDef(Functions.getNodeValue(node, "SuccessInserted"), -1);
            SuccessUpdated = Functions.AsIntegerDef(Functions.getNodeValue(node, "SuccessUpdate"), -1);
        }
    }

    /// <summary>
    /// Locates embedded resource streams in the assembly of the selected language or in the
    /// executing assembly.
    /// </summary>
    internal static class ResourceLoader
    {
        /// <summary>
        /// Ziska stream, kde byl zkompilovan pozadovany jazyk
        /// </summary>
        /// <param name="languageManager">knihovna jazyku</param>
        /// <param name="fileName">jmeno souboru</param>
        /// <returns></returns>
        public static Stream GetEmbeddedFile(LanguageManager languageManager, string fileName)
        {
            // Passes no namespace, so the name search below is used.
            return GetEmbeddedFile(languageManager, null, fileName);
        }
        /// <summary>
        /// Ziska stream, kde byl zkompilovan pozadovany jazyk
        /// </summary>
        /// <param name="languageManager">knihovna jazyku</param>
        /// <param name="fileName">jmeno souboru</param>
        /// <returns></returns>
        public static Stream GetEmbeddedFile(LanguageManager languageManager, string namespaceName, string fileName)
        {
            // Any failure is rethrown as a plain Exception carrying the file name and the original
            // message; the original exception's type and stack are not kept.
            try
            {
                Assembly asm;
                // With no manager the executing assembly is searched; otherwise it is the assembly
                // defining the selected language's Instance type.
                if (languageManager == null)
                    asm = Assembly.GetExecutingAssembly();
                else
                    asm = languageManager.SelectedLanguage.Instance.GetType().Assembly;

                if (!String.IsNullOrEmpty(namespaceName))
                {
                    // Asks for the exact name namespace.fileName; GetManifestResourceStream
                    // returns null when no resource has that name.
                    return asm.GetManifestResourceStream(namespaceName + "." + fileName);
                }
                string[] names = asm.GetManifestResourceNames();
                foreach (var n in names)
                {
                    // Ignores case and accepts an exact name or one ending in "." plus the file
                    // name; for example "A.B.ExchangeExceptions.xml" matches
                    // "ExchangeExceptions.xml". The first match in manifest order wins.
                    if (n.ToLower() == fileName.ToLower() || n.ToLower().EndsWith("." + fileName.ToLower()))
                    {
                        return asm.GetManifestResourceStream(n);
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error loading resource file {0}", fileName) + ": " + e.Message);
            }
        }
    }
}

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol.Properties
{
    /// <summary>
    /// Trida s nactenymi lokalizovanymi resources
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        /// <summary>
        /// Created on first access to ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// While null, ResourceManager lookups use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaretix.InShop.Designer.GUI.ExchangeProtocol.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Information_24x24
        {
            get
            {
                // GetObject returns null for a missing resource, and the cast throws when the
                // object is not a Bitmap.
                object obj = ResourceManager.GetObject("Information_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
