using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps at most one tab in UIGroup focused. FocusIndex is -1 whenever nothing is focused.
/// </summary>
public class UITabGroup : MonoBehaviour
{
	public List<UITabbase> UIGroup;

	public UITabbase FocusedItem = null;
	public int FocusIndex = -1;
	
	public bool bInitFocus = true;
	
	// Use this for initialization
	void Start ()
	{
		//Start문에서 초기화시에 SetActive를 하려다보면 자기 자신 Start가 불리기전에 UITabBase의 FocusOn의 Start가 먼저 불릴경우
		// 에러가 발생함. 이건 프레임을 늦게 처리하고 싶을때 쓰는 방법이다.
	    if (bInitFocus == true)
		{
			// A focus preset in the inspector is left as is. Otherwise InitFocus must be called
			// later, because NGUI calls made during Start or Awake fail.
			if(FocusedItem == null)
				InitFocus();
			else
			bInitFocus = false;
		}
	}
	
	public void InitFocus ()
	{
		if(UIGroup.Count > 0)
		{
			if(FocusedItem == null)
			{
			FocusedItem = UIGroup[0];
			FocusIndex = 0;
			}
			UpdateFocus();		//FocusOn즉 OFF할때 이것 내부에서 NGUI API 사용하는데 Start나 Awake 시점에 호출하면 에러가 남. Null참조라고...
		}
	}
	
	public void UpdateFocus()
	{
		if(FocusedItem != null)
		{
			foreach (UITabbase o in UIGroup)
			{
				if(o == FocusedItem)
				{
					o.FocusOn();
				}
				else
				{
					o.FocusOff();
				}	
			}		
		}
	}

	/// <summary>
	/// Returns false only when the tab is already focused. A tab that is not in UIGroup still
	/// returns true, and the current focus is simply reapplied.
	/// </summary>
	public bool SetFocus(UITabbase NewFocus)
	{
		if(NewFocus == FocusedItem)
			return false;
		
		for(int i = 0; i < UIGroup.Count; i++)
		{
			if(UIGroup[i] == NewFocus)
			{
				FocusedItem = NewFocus;
				FocusIndex = i;
				break;			
			}
		}
		
		UpdateFocus();
		return true;
	}
	
	public void LoseFocus()
	{
		FocusIndex = -1;
		FocusedItem = null;
		
		foreach(UITabbase o in UIGroup)
		{
			o.FocusOff();
		}
	}
}
