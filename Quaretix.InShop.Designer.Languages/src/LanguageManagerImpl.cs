/*
 * Declares an attribute that marks a class or property with a text ID, with optional table and
 * control names. It also declares an interface for controls that expose a state key, a dictionary
 * of texts, a text table and a key-changed event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;

namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// With AllowMultiple set to false, each class or property can carry at most one such
    /// attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public class LocalisationAttribute : Attribute
    {
        public LocalisationAttribute() { }
        public LocalisationAttribute(string textID) { this.TextID = textID; }
        /// <summary>
        /// ControlName has no constructor parameter, so it can only be set as a named argument.
        /// </summary>
        public LocalisationAttribute(string tableName, string textID) { this._tableName = tableName; this.TextID = textID; }

        private string _textID;
        public string TextID
        {
            get { return this._textID; }
            set { this._textID = value; }
        }

        private string _tableName;
        public string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        private string _controlName;
        public string ControlName
        {
            get { return this._controlName; }
            set { this._controlName = value; }
        }
    }

    public interface IStateLocalizableControl
    {
        event EventHandler StateKeyChanged;
        string StateStringKey { get; }
        Dictionary<string, string> StateTexts { get; }
        string TextTable { get; set; }
    }
}
