/// <summary>
/// Declares no members, so it carries no data or behavior of its own.
/// </summary>
public class SkillProperty
{
}
