using UnityEngine;

namespace TextInterpretor
{
    /// <summary>
    /// A handler receives the command's package and returns a string as its result.
    /// </summary>
    public delegate string CommandCallback(CallbackPackage kCallbackPackage);
}
