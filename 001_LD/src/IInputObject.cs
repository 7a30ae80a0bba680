/// <summary>
/// A scene object that takes the pointer events InputManager finds on it with its camera ray.
/// </summary>
public interface IInputObject
{
	void InputEvent(POINTER_INFO ptr);
}
