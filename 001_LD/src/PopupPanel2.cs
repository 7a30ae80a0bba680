/*
 * Builds a modal popup from an object[] payload. Element 1 is a bool that shows or hides the
 * cancel button, and element 0 is a PopupData holding an optional account-info title, an optional
 * plain title, an optional message and the buttons. Each part is created under its root and
 * registered with the UIPartsManager, and RePosition then lays out everything that was registered.
 * Buttons without a callback close the popup through ClosePopup, which empties buttonRoot and
 * hides POPUP_PANEL. Init turns the blur panel on for this object, and Hide turns it off again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static LD.Account;

public class PopupPanel2 : BasePanel
{
	public UILabel messageLabel;
	public GameObject titleRoot;
	public GameObject MessageRoot;
	public GameObject buttonRoot;
	public GameObject cancelButton;

	public GameObject commonTitlePrf;
	public GameObject commonTitleAccountInfoPrf;
	public GameObject commonButtonPrf;
	public GameObject commonCurrencyButtonPrf;

	/// <summary>
	/// Buttons are kept in the order they were created, and OnEscape relies on this order.
	/// </summary>
	public List<GameObject> ButtonList = new List<GameObject>();

	public override void Init( UI_PANEL panel, object data)
	{
		base.Init( panel, data);

		// initData[1] is unboxed to bool before element 0 is checked. The payload must therefore
		// have at least two entries, and entry 1 must be a bool even when entry 0 is null.
		object[] initData = data as object[];
        SetCancelButton((bool)initData[1]);

		// When the PopupData entry is null, nothing is built and the base CloseClick is called.
		// The blur panel is still requested at the end of Init in this case.
		if( initData[0] != null)
		{
			PopupData popupData = initData[0] as PopupData;

			UIPartsManager uiPartsManager = this.gameObject.GetComponent<UIPartsManager>();

			// The account-info title and the plain title are checked separately, so both can
			// appear. titleRoot is registered once for each title that is added.
			if (popupData.titleAcountInfo != null)
			{
				AddTitle(popupData.titleAcountInfo, popupData.titleAcountInfoNick);
				uiPartsManager.AddParts(titleRoot);
			}

            if ( popupData.title != null)
            {
                AddTitle(popupData.title, string.Empty);
                uiPartsManager.AddParts(titleRoot);
            }

            if ( popupData.message != null)
            {
                AddMessage(popupData.message);
                // The message group is resized after its text is set, so the parts manager
                // registers it at its new size.
                MessageRoot.GetComponent<GroupSizeHelper>().SetGruopSize();
                uiPartsManager.AddParts(MessageRoot);
            }

			// Each dictionary key becomes a button label, and buttons are created in the
			// dictionary's enumeration order. A key that is also in currencyButtonDic gets the
			// currency prefab, with the type and price taken from that entry.
			foreach (string key in popupData.buttonDic.Keys)
			{
				if ( popupData.currencyButtonDic.ContainsKey(key) == true )
				{
					AddButton(key, popupData.buttonDic[key], popupData.currencyButtonDic[key].currencyTpye, popupData.currencyButtonDic[key].price);
				}
				else
				{
					AddButton(key, popupData.buttonDic[key]);
				}
			}
			// buttonRoot is registered even when buttonDic is empty.
			uiPartsManager.AddParts(buttonRoot);

			// SetDeployObject runs after every button child exists and before RePosition lays out
			// the registered parts.
			buttonRoot.GetComponent<DeployObject>().SetDeployObject();

			uiPartsManager.RePosition();
		}
		else
		{
			CloseClick();
		}

		Singleton<GameManager>.instance.UIManager.ShowBlurPanel(true, gameObject);
	}

	public override void Hide()
	{
		base.Hide();

		Singleton<GameManager>.instance.UIManager.ShowBlurPanel(false, gameObject);
	}

	/// <summary>
	/// The account-info overload shows the nick together with the delegatee's idx.
	/// </summary>
	public void AddTitle(Delegatee titleAccountInfo, string nick = "")
	{
		GameObject title = NGUITools.AddChild(titleRoot, commonTitleAccountInfoPrf);
		title.GetComponent<Common_TitleAcountInfo>().SetTitle(nick, titleAccountInfo.idx);
	}

    /// <summary>
    /// The icon is only set when it is non-empty. Init passes string.Empty here, so the popup's
    /// plain title never gets an icon.
    /// </summary>
    public void AddTitle(string title, string icon = "")
    {
        GameObject titleObject = NGUITools.AddChild(titleRoot, commonTitlePrf);
        titleObject.GetComponent<Common_Title>().SetTitle(title);

        if ( icon != string.Empty)
        {
            titleObject.GetComponent<Common_Title>().SetTitleIcon(icon);
        }
    }

	public void AddMessage( string msg)
	{
		messageLabel.text = msg;
	}

	/// <summary>
	/// When a callback is given, clicking invokes it and ignores the clicked GameObject, so closing
	/// the popup is left to that callback. When there is no callback, the click closes the popup.
	/// </summary>
	public void AddButton( string msg, Action callback)
	{
		GameObject button = NGUITools.AddChild(buttonRoot, commonButtonPrf);
		button.GetComponent<Common_LabelButton>().Set( msg);

		if ( callback != null)
		{
			UIEventListener.Get( button).onClick = delegate(GameObject go)
			{
				callback();
			};
		}
		else
		{
			UIEventListener.Get( button).onClick = ClosePopup;
		}

		ButtonList.Add( button);
	}

	/// <summary>
	/// Works like the plain button overload, but uses the currency prefab and passes the currency
	/// type and price to it.
	/// </summary>
	public void AddButton(string msg, Action callback, int currencyTpye, int price)
	{
		GameObject button = NGUITools.AddChild(buttonRoot, commonCurrencyButtonPrf);
		button.GetComponent<Common_CurrencyButton>().Set(msg, currencyTpye, price);

		if (callback != null)
		{
			UIEventListener.Get(button).onClick = delegate(GameObject go)
			{
				callback();
			};
		}
		else
		{
			UIEventListener.Get(button).onClick = ClosePopup;
		}

		ButtonList.Add(button);
	}

    public void SetCancelButton(bool frag)
    {
        cancelButton.SetActive(frag);
    }

	/// <summary>
	/// This private parameterless overload is separate from the overridden Init(UI_PANEL, object).
	/// It only destroys the children of buttonRoot.
	/// </summary>
	void Init()
	{
		NGUITools.RemoveAllChild(buttonRoot);
	}

	/// <summary>
	/// The GameObject parameter lets this method be assigned directly as a UIEventListener onClick
	/// handler.
	/// </summary>
	public void ClosePopup( GameObject go)
	{
		Init();
		Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.POPUP_PANEL);
	}

    /// <summary>
    /// Escape clicks the last added button, so the last button in buttonDic acts as the back
    /// action. An empty ButtonList makes Escape do nothing.
    /// </summary>
    public override void OnEscape()
    {
		if (ButtonList.Count == 0)
			return;
		ButtonList[ButtonList.Count - 1].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
