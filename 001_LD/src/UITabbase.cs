/*
 * Lets its UITabGroup switch this tab on or off by calling whichever focus callback is set,
 * passing the tab itself.
 */
using UnityEngine;

public class UITabbase : MonoBehaviour
{	
	public delegate void FocusDelegate (UITabbase Tab);
	public UITabGroup TabGroup;
	public FocusDelegate FocusOnDelegate;
	public FocusDelegate FocusOffDelegate;

	public void FocusOn()
	{
		if (FocusOnDelegate != null)
		FocusOnDelegate(this);
	}

	public void FocusOff()
	{
		if (FocusOffDelegate != null)
		FocusOffDelegate(this);
	}
}
