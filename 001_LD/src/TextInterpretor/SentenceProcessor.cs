/*
 * A subclass picks its command set by calling CreateCommandMap from its OnInitialize, which has to
 * run before Process for any "%" command to work; until then every "%" is copied as text. Process
 * reads the sentence once, left to right, into one StringBuilder. Each command callback gets a
 * CallbackPackage built from output already written, so a sub-key command can only rewrite text
 * that comes before it.
 */
namespace TextInterpretor
{
    using System.Text;

    /// <summary>
    /// Turns a table sentence into display text. "{n}" (or "{n:format}") is argument n, "{{" and
    /// "}}" are braces; a placeholder without its argument stays as written. "%" followed by a
    /// registered command character runs that command: one registered with a sub key takes the
    /// digits after it ("%s1") and rewrites the word written just before it ("{0}%s1"), any other
    /// inserts its result ("%P"). A "%" before anything else is kept.
    /// </summary>
    public class SentenceProcessor
    {
        /// <summary>
        /// Stays null until CreateCommandMap runs, and Process then skips all command handling.
        /// </summary>
        private CommandCollection kCommandCollection = null;

        public virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Replaces any earlier collection; T's own OnInitialize is where its commands get
        /// registered.
        /// </summary>
        protected void CreateCommandMap<T>() where T : CommandCollection, new()
        {
            kCommandCollection = new T();
            kCommandCollection.OnInitialize();
        }

        /// <summary>
        /// A null or empty sentence comes back unchanged. arrArgs may be null, and then every
        /// placeholder is kept as written.
        /// </summary>
        public string Process(string strSentence, object[] arrArgs)
        {
            if (string.IsNullOrEmpty(strSentence))
                return strSentence;

            StringBuilder kResult = new StringBuilder(strSentence.Length);
            int i = 0;
            while (i < strSentence.Length)
            {
                char c = strSentence[i];
                if (c == '{' || c == '}')
                {
                    if (i + 1 < strSentence.Length && strSentence[i + 1] == c)
                    {
                        kResult.Append(c);
                        i += 2;
                        continue;
                    }

                    // Only an opening brace looks for a closing one, so a single "}" falls through
                    // and is appended as itself.
                    int iClose = c == '{' ? strSentence.IndexOf('}', i + 1) : -1;
                    if (iClose > i)
                    {
                        string strItem = strSentence.Substring(i + 1, iClose - i - 1);
                        int iEnd = 0;
                        // The leading digits are the argument index: "{12:N0}" gives iEnd 2, index
                        // 12 and the rest ":N0".
                        while (iEnd < strItem.Length && char.IsDigit(strItem[iEnd]))
                            iEnd++;

                        int iIndex;
                        // If any check fails, only the '{' is appended and the rest of the
                        // placeholder is copied one character at a time. "{x}", an index past
                        // arrArgs, or a digit run too long for an int all end up as literal text.
                        if (iEnd > 0 && int.TryParse(strItem.Substring(0, iEnd), out iIndex) && arrArgs != null && iIndex < arrArgs.Length
                            && (iEnd == strItem.Length || strItem[iEnd] == ':' || strItem[iEnd] == ','))
                        {
                            // Rebuilds a one-argument format item so string.Format applies the
                            // alignment and format, e.g. "{1,5}" becomes "{0,5}" applied to
                            // arrArgs[1].
                            kResult.Append(string.Format("{0" + strItem.Substring(iEnd) + "}", arrArgs[iIndex]));
                            i = iClose + 1;
                            continue;
                        }
                    }

                    kResult.Append(c);
                    i++;
                    continue;
                }

                // A '%' at the very end, or one not followed by a registered character, is copied.
                if (c == '%' && kCommandCollection != null && i + 1 < strSentence.Length)
                {
                    CommandCollection.Command kCommand = kCommandCollection.GetCommand(strSentence[i + 1]);
                    if (kCommand != null)
                    {
                        int iKeyEnd = i + 2;
                        CallbackPackage kPackage = new CallbackPackage();
                        if (kCommand.bSubOptionalKey)
                        {
                            while (iKeyEnd < strSentence.Length && char.IsDigit(strSentence[iKeyEnd]))
                                iKeyEnd++;

                            // The word is everything written since the last whitespace: with "you
                            // have 3" already written, "%s1" takes "3" and cuts the output back to
                            // "you have ".
                            int iWordStart = kResult.Length;
                            while (iWordStart > 0 && !char.IsWhiteSpace(kResult[iWordStart - 1]))
                                iWordStart--;

                            kPackage.strCallbackText = kResult.ToString(iWordStart, kResult.Length - iWordStart);
                            kResult.Length = iWordStart;
                        }
                        // The key includes the command character: "s1" for "%s1", and just "P" for
                        // "%P", since iKeyEnd stays at i + 2 there.
                        kPackage.strSubOpionalKey = strSentence.Substring(i + 1, iKeyEnd - i - 1);

                        kResult.Append(kCommand.kCallback(kPackage));
                        i = iKeyEnd;
                        continue;
                    }
                }

                kResult.Append(c);
                i++;
            }

            return kResult.ToString();
        }
    }
}
