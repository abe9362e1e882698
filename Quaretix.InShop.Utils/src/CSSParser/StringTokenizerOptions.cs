namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// Whether the tokenizer knows remarks, and their start and end marks.
    /// </summary>
    public class StringTokenizerOptions
    {
        public bool RemarksEnabled { get; set; }

        public string RemarkStart { get; set; } = "/*";

        public string RemarkEnd { get; set; } = "*/";
    }
}
