namespace TextInterpretor
{
    using System.Collections.Generic;

    /// <summary>
    /// The commands a sentence may use, keyed by their command character. Subclasses register
    /// theirs in OnInitialize.
    /// </summary>
    public class CommandCollection
    {
        public class Command
        {
            public char cCommand;
            public string strName;
            public CommandCallback kCallback;
            /// <summary>
            /// The command is written with digits after it ("s0", "s1"...) and works on the text
            /// before it, which its result replaces. Without it the result is inserted.
            /// </summary>
            public bool bSubOptionalKey;
        }

        private Dictionary<char, Command> dicCommands = new Dictionary<char, Command>();

        public virtual void OnInitialize()
        {
            dicCommands.Clear();
        }

        public void RegisterCommand(char cCommand, string strName, CommandCallback kCallback, bool bSubOptionalKey)
        {
            Command kCommand = new Command();
            kCommand.cCommand = cCommand;
            kCommand.strName = strName;
            kCommand.kCallback = kCallback;
            kCommand.bSubOptionalKey = bSubOptionalKey;

            dicCommands[cCommand] = kCommand;
        }

        public Command GetCommand(char cCommand)
        {
            Command kCommand = null;
            dicCommands.TryGetValue(cCommand, out kCommand);
            return kCommand;
        }
    }
}
