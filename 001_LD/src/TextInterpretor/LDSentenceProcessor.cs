/*
 * Sets up the sentence processor with LDCommandCollection's command map, so texts it processes get
 * the 's' and 'P' commands.
 */
namespace TextInterpretor
{
    public class LDSentenceProcessor : SentenceProcessor
    {
        public override void OnInitialize()
        {
            CreateCommandMap<LDCommandCollection>();
        }
    }
}
