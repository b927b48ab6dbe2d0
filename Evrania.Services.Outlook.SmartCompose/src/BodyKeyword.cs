namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// A keyword Smart Compose searches the archive for: the word searched (Value), the kind of item it asks for
    /// (Type: text, or an attachment kind the body names), and the text of the body it was read from (ExactText,
    /// which a found item may replace).
    /// </summary>
    public struct BodyKeyword
    {
        public BodyKeyword(string value, BodyKeywordType type, string exactText)
        {
            Value = value;
            Type = type;
            ExactText = exactText;
        }

        public string Value { get; }

        public BodyKeywordType Type { get; }

        public string ExactText { get; }
    }
}
