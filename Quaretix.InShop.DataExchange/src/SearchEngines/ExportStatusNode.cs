/*
 * Status nodes form a tree whose root is the run. Each setter, SetData and SetFinished calls
 * Changed, which climbs through _parent until the root saves the whole tree. Subclasses supply the
 * element name and, through CreateChild, the type of their children, which both StartChild and
 * Read use. Write and Read mirror each other, so a saved file loads back into the same tree with
 * its dates, results and data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// One node of a feed export's status (the whole run, one feed, one domain, one phase): when it
    /// started and finished, its result and message, whether it exported differentially, and
    /// named numbers. Every change is saved at once to the status file of the run, so an
    /// interrupted run leaves its progress behind for the next one to resume.
    /// </summary>
    public abstract class ExportStatusNode
    {
        /// <summary>
        /// Null only for the root; Changed and ChangedAsync forward to it.
        /// </summary>
        private readonly ExportStatusNode _parent;
        private readonly Dictionary<string, int> _data = new Dictionary<string, int>();
        /// <summary>
        /// Kept in start order and written in that order.
        /// </summary>
        protected readonly List<ExportStatusNode> _children = new List<ExportStatusNode>();
        private EnumFinishState _result = EnumFinishState.UNDEFINED;
        private bool _difExport;
        private bool _skippedBigChange;
        private string _message;

        protected ExportStatusNode(ExportStatusNode parent, string name)
        {
            _parent = parent;
            Name = name;
            DateStarted = DateTime.Now;
        }

        public string Name { get; private set; }

        public DateTime DateStarted { get; private set; }

        public DateTime DateFinished { get; private set; }

        public bool IsFinished { get; private set; }

        /// <summary>
        /// This setter and the three below store the value and then call Changed, so every
        /// assignment rewrites the status file, even when the value is unchanged.
        /// </summary>
        public EnumFinishState Result
        {
            get { return _result; }
            set { _result = value; Changed(); }
        }

        public bool DifExport
        {
            get { return _difExport; }
            set { _difExport = value; Changed(); }
        }

        public bool SkippedBigChange
        {
            get { return _skippedBigChange; }
            set { _skippedBigChange = value; Changed(); }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; Changed(); }
        }

        protected abstract string ElementName { get; }

        protected abstract ExportStatusNode CreateChild(string name);

        /// <summary>
        /// A key that is already present is overwritten, and the file is saved.
        /// </summary>
        public void SetData(string key, int value)
        {
            _data[key] = value;
            Changed();
        }

        /// <summary>
        /// For example, GetIntData("count", 0) returns 0 while that key has never been set or
        /// loaded.
        /// </summary>
        public int GetIntData(string key, int defaultValue)
        {
            int value;
            return _data.TryGetValue(key, out value) ? value : defaultValue;
        }

        public void SetFinished()
        {
            SetFinished(EnumFinishState.SUCCESS);
        }

        public void SetFinished(EnumFinishState result)
        {
            // MarkFinished sets three fields without saving, so a single Changed writes them
            // together.
            MarkFinished(result);
            Changed();
        }

        public Task SetFinishedAsync()
        {
            return SetFinishedAsync(EnumFinishState.SUCCESS);
        }

        public Task SetFinishedAsync(EnumFinishState result)
        {
            MarkFinished(result);
            return ChangedAsync();
        }

        private void MarkFinished(EnumFinishState result)
        {
            _result = result;
            IsFinished = true;
            DateFinished = DateTime.Now;
        }

        /// <summary>
        /// A child of the same name is dropped with all its data and children, so restarting a feed
        /// or domain starts it afresh at the end of the list. Nothing is saved here; callers save
        /// after it.
        /// </summary>
        protected ExportStatusNode StartChild(string name)
        {
            ExportStatusNode child = CreateChild(name);
            _children.RemoveAll(c => c.Name == name);
            _children.Add(child);
            return child;
        }

        protected ExportStatusNode FindChild(string name)
        {
            // Returns the first child with that name, or null when there is none.
            return _children.Find(c => c.Name == name);
        }

        protected virtual void Changed()
        {
            // Only a root that overrides this saves; a parentless node that does not override it
            // saves nothing.
            if (_parent != null) _parent.Changed();
        }

        protected virtual Task ChangedAsync()
        {
            return _parent != null ? _parent.ChangedAsync() : Task.CompletedTask;
        }

        protected void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ElementName);
            writer.WriteAttributeString("name", Name ?? string.Empty);
            // The round-trip format keeps the date kind, which Read restores with RoundtripKind.
            writer.WriteAttributeString("started", DateStarted.ToString("o", CultureInfo.InvariantCulture));
            // finished and message are written only when set, and Read uses their presence to
            // restore IsFinished and a null message.
            if (IsFinished)
                writer.WriteAttributeString("finished", DateFinished.ToString("o", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("result", _result.ToString());
            writer.WriteAttributeString("difExport", XmlConvert.ToString(_difExport));
            writer.WriteAttributeString("skippedBigChange", XmlConvert.ToString(_skippedBigChange));
            if (_message != null)
                writer.WriteAttributeString("message", _message);
            // Data elements come before the child elements; Read tells them apart only by the
            // element name Data.
            foreach (KeyValuePair<string, int> data in _data)
            {
                writer.WriteStartElement("Data");
                writer.WriteAttributeString("key", data.Key);
                writer.WriteAttributeString("value", XmlConvert.ToString(data.Value));
                writer.WriteEndElement();
            }
            foreach (ExportStatusNode child in _children)
                child.Write(writer);
            writer.WriteEndElement();
        }

        protected void Read(XmlElement element)
        {
            // started, result, difExport and skippedBigChange must be present and valid, or
            // parsing throws. Read assigns fields directly, so loading never saves.
            DateStarted = DateTime.Parse(element.GetAttribute("started"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            IsFinished = element.HasAttribute("finished");
            if (IsFinished)
                DateFinished = DateTime.Parse(element.GetAttribute("finished"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            _result = (EnumFinishState)Enum.Parse(typeof(EnumFinishState), element.GetAttribute("result"));
            _difExport = XmlConvert.ToBoolean(element.GetAttribute("difExport"));
            _skippedBigChange = XmlConvert.ToBoolean(element.GetAttribute("skippedBigChange"));
            _message = element.HasAttribute("message") ? element.GetAttribute("message") : null;
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null) continue;
                if (child.Name == "Data")
                    _data[child.GetAttribute("key")] = XmlConvert.ToInt32(child.GetAttribute("value"));
                else
                {
                    // Every element not named Data becomes a child of the subclass's type,
                    // whatever its element name. Children are added without StartChild, so names
                    // repeated in the file are all kept.
                    ExportStatusNode status = CreateChild(child.GetAttribute("name"));
                    status.Read(child);
                    _children.Add(status);
                }
            }
        }
    }
}
