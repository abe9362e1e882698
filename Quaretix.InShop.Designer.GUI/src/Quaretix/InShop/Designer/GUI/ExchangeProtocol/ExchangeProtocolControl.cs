using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// Shows a protocol file of the data exchange as a tree: its actions with their result and
    /// time, under them their subactions, the exception (its recognised error type, message and
    /// the values extracted from it) and the items the exchange could not process.
    /// </summary>
    public class ExchangeProtocolControl : UserControl
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };
        private string _fileName;

        public ExchangeProtocolControl()
        {
            Controls.Add(_tree);
        }

        /// <summary>
        /// The language of the error patterns the exceptions are recognised by.
        /// </summary>
        public LanguageManager LanguageManager { get; set; }

        /// <summary>
        /// The protocol file shown; setting it reads the file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                ExchangeProtocol protocol = new ExchangeProtocol(value, LanguageManager);
                _tree.BeginUpdate();
                _tree.Nodes.Clear();
                foreach (ProtocolAction action in protocol.Section.Actions)
                    _tree.Nodes.Add(ActionNode(action));
                _tree.ExpandAll();
                _tree.EndUpdate();
            }
        }

        private static TreeNode ActionNode(ProtocolAction action)
        {
            TreeNode node = new TreeNode(action.Name + " - " + action.Result + " (" + action.TimeFromStart + ")");
            foreach (ProtocolItem item in action.items)
                node.Nodes.Add(item is ProtocolAction ? ActionNode((ProtocolAction)item) : new TreeNode(item.Name + " - " + item.Result));
            for (ProtocolException ex = action.exception; ex != null; ex = ex.InnerException)
                node.Nodes.Add(ExceptionNode(ex));
            if (action.errorItems != null)
                foreach (ErrorItem item in action.errorItems)
                {
                    TreeNode itemNode = node.Nodes.Add(item.ExternalID + " " + item.ErrorName + ": " + item.Description);
                    if (item.Exception != null) itemNode.Nodes.Add(ExceptionNode(item.Exception));
                }
            return node;
        }

        private static TreeNode ExceptionNode(ProtocolException ex)
        {
            string type = string.IsNullOrEmpty(ex.knownErrorTypeStr) ? ex.Name : ex.knownErrorTypeStr;
            return new TreeNode(type + ": " + ex.Message + (string.IsNullOrEmpty(ex.errorRemark) ? "" : " (" + ex.errorRemark + ")"));
        }
    }
}
