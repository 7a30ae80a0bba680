/// <summary>
/// Application-level subsystem that GameManager builds and drops with the others.
/// </summary>
public class ApplicationManager
{
}
