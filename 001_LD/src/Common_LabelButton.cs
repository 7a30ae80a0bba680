/*
 * Sets the title text of a button label.
 */
using UnityEngine;

public class Common_LabelButton : MonoBehaviour 
{
	public UILabel titleLabel;

	public void Set(string title)
	{
		titleLabel.text = title;

	}//Set
}
