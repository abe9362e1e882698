using System.Collections.Generic;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Description of a node of a DropDownTreeView: its text, the values offered in its drop-down
    /// with the one set (SetValue), its conditions and its child nodes (Items). An invisible node
    /// is not shown; its visible children are shown in its place.
    /// </summary>
    public class DropDownTreeViewPatternNode
    {
        private readonly List<object> availableValues = new List<object>();
        private readonly List<DropDownTreeViewPatternNode> items = new List<DropDownTreeViewPatternNode>();

        public DropDownTreeViewPatternNode()
        {
            Visible = true;
        }

        public object Tag { get; set; }

        public string DisplayText { get; set; }

        public List<object> AvailableValues
        {
            get { return availableValues; }
        }

        public object SetValue { get; set; }

        public bool DropdownDisabled { get; set; }

        /// <summary>A main node (a collection) is shown in bold.</summary>
        public bool IsMain { get; set; }

        /// <summary>The node stands for something not found in the data; shown in italics.</summary>
        public bool IsMissing { get; set; }

        public bool Visible { get; set; }

        public IConditions Conditions { get; set; }

        public List<DropDownTreeViewPatternNode> Items
        {
            get { return items; }
        }
    }
}
