namespace TextInterpretor
{
    /// <summary>
    /// Formats the game's table sentences with the game's own commands (LDSentenceProcessor).
    /// </summary>
    public static class LDStringParser
    {
        private static LDSentenceProcessor kProcessor = null;

        public static string Format(string strText, params object[] arrArgs)
        {
            if (kProcessor == null)
            {
                kProcessor = new LDSentenceProcessor();
                kProcessor.OnInitialize();
            }

            return kProcessor.Process(strText, arrArgs);
        }
    }
}

/// <summary>
/// text.Format(args) reads a table sentence the way LDStringParser.Format does.
/// </summary>
public static class LDStringParserExtension
{
    public static string Format(this string strText, params object[] arrArgs)
    {
        return TextInterpretor.LDStringParser.Format(strText, arrArgs);
    }
}
