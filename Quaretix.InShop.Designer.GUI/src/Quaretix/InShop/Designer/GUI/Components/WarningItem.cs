using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// One message of a WarningPanel: its text, the caption of its action button (none when
    /// empty) with the Key the button reports, the Group it is cleared by, and for a temporary
    /// message the time it disappears.
    /// </summary>
    public class WarningItem
    {
        public WarningItem(WarningPanelStyle style, string text, string buttonText, string key, string group)
            : this(style == WarningPanelStyle.Warning ? WarningLevel.Normal : WarningLevel.Light, text, buttonText, key, group)
        {
            Style = style;
        }

        internal WarningItem(WarningLevel level, string text, string buttonText, string key, string group)
        {
            Level = level;
            Style = level == WarningLevel.Light ? WarningPanelStyle.Info : WarningPanelStyle.Warning;
            Text = text ?? string.Empty;
            ButtonText = buttonText;
            Key = key;
            Group = group;
        }

        public WarningPanelStyle Style { get; private set; }

        internal WarningLevel Level { get; private set; }

        public string Text { get; set; }

        public string ButtonText { get; set; }

        public string Key { get; set; }

        public string Group { get; set; }

        /// <summary>When a temporary message is removed; null for a lasting one.</summary>
        public DateTime? ExpiresAt { get; set; }
    }
}
