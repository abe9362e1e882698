namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A value for a property of a codebook that CodebookHelper opens ("SourceLevel", "ModuleID" ...).
    /// </summary>
    public class CodebookParameter
    {
        public CodebookParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
