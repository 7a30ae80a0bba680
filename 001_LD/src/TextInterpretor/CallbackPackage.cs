using UnityEngine;

namespace TextInterpretor
{
    /// <summary>
    /// A handler receives the command's package and returns a string as its result.
    /// </summary>
    public delegate string CommandCallback(CallbackPackage kCallbackPackage);

    /// <summary>
    /// What a command is run on: the text written just before it and the command as written
    /// (command character and its digits, e.g. "s1").
    /// </summary>
    public class CallbackPackage
    {
        public string strCallbackText = string.Empty;
        public string strSubOpionalKey = string.Empty;
    }
}
