namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// An item of a combo box: the text shown (Name, the DisplayMember) and the value it stands
    /// for (Value, the ValueMember).
    /// </summary>
    public class ComboItem
    {
        public ComboItem(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
