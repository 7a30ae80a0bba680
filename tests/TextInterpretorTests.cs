using TextInterpretor;
using Xunit;

// Text interpreter: table sentences through LDStringParser with the game's own commands
// (LDSentenceProcessor / LDCommandCollection).
public class TextInterpretorTests
{
	[Fact]
	public void FormatFillsArgumentsAndRunsTheParticleAndPercentCommands()
	{
		const string strSentence = "{0}%s1 {1}%s2 {2}%P 올렸습니다";

		// "철수" and "사과" end without a final consonant, "민준" and "보호막" with one.
		Assert.Equal("철수가 사과를 30% 올렸습니다", LDStringParser.Format(strSentence, "철수", "사과", 30));
		Assert.Equal("민준이 보호막을 5% 올렸습니다", LDStringParser.Format(strSentence, "민준", "보호막", 5));
		// A placeholder without its argument stays for a later Format.
		Assert.Equal("친구는 {1}", LDStringParser.Format("{0}%s0 {1}", "친구"));
	}
}
