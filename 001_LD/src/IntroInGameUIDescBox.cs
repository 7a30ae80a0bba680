/*
 * Animates the intro guide's text box. Two lines slide in from opposite sides to their editor
 * positions, hold briefly and slide out the other way, while the background and label fade in
 * after a delay. Awake records each line's starting local position, which SetDescBox uses both as
 * the slide target and as the y of the off-screen points.
 */
using UnityEngine;

public class IntroInGameUIDescBox : MonoBehaviour 
{
	public UILabel DescLabel;
	public GameObject TopLine;
	public GameObject BottomLine;
	public UISprite DescBoxBG;

	private Vector3 TopLineStartPos;
	private Vector3 BottomStartPos;

	/// <summary>
	/// Horizontal off-screen offset: the top line enters from +1300 and leaves to -1300, and the
	/// bottom line does the reverse.
	/// </summary>
	private float PosX = 1300;

	// Use this for initialization
	void Awake () 
	{		
		TopLineStartPos = TopLine.transform.localPosition;
		BottomStartPos = BottomLine.transform.localPosition;
	}

	void Start () 
	{
	}

	/****************** 인트로 가이드 버튼을 눌렀을 시 사용되는 함수. 가이드 메세지 라인설명과 텍스트 함수 ****************************************/
	public void SetDescBox(string descString){
		DescLabel.text = descString;

		// Old position tweens are destroyed so each call restarts both slides from the off-screen
		// side.
		TweenPosition twPosTopLine = TopLine.GetComponent<TweenPosition>();
		if (null != twPosTopLine)
		{
			DestroyImmediate(twPosTopLine);
		}

		TweenPosition twPosBottomLine = BottomLine.GetComponent<TweenPosition>();
		if (null != twPosBottomLine)
		{
			DestroyImmediate(twPosBottomLine);
		}

		//.윗쪽선		
		twPosTopLine = TweenPosition.Begin(TopLine, 0.5f, TopLineStartPos);
		twPosTopLine.from = new Vector3 (PosX, TopLineStartPos.y, 0);
		// Timeline: slide in over 0 to 0.5 s, then the exit tween waits 0.5 s and runs for 0.5 s,
		// so each line is gone at about 1.5 s.
		twPosTopLine.onFinished.Add(new EventDelegate(()=>{
			twPosTopLine = TweenPosition.Begin(TopLine, 0.5f, new Vector3 (-PosX, TopLineStartPos.y, 0));
			twPosTopLine.delay = 0.5f;			
		}));
		// The line is moved off-screen right away, so the first frame does not show it at its last
		// position.
		TopLine.transform.localPosition = new Vector3 (PosX, TopLineStartPos.y, 0);


		//.아래쪽선
		twPosBottomLine = TweenPosition.Begin(BottomLine, 0.5f, BottomStartPos);
		twPosBottomLine.from = new Vector3 (-PosX, BottomStartPos.y, 0);		
		twPosBottomLine.onFinished.Add(new EventDelegate(()=>{
			twPosBottomLine = TweenPosition.Begin(BottomLine, 0.5f, new Vector3 (PosX, BottomStartPos.y, 0));
			twPosBottomLine.delay = 0.5f;			
		}));		
		BottomLine.transform.localPosition = new Vector3 (-PosX, BottomStartPos.y, 0);

		// Background and label both fade from 0 to 1 between 0.5 s and 1 s, starting after the
		// lines arrive.
		TweenAlpha tweenAlpha = TweenAlpha.Begin(DescBoxBG.gameObject, 0.5f, 1f);
		tweenAlpha.from = 0f;
		tweenAlpha.delay = 0.5f;
		DescBoxBG.alpha = 0f;

		TweenAlpha twAlphaDescLabel = TweenAlpha.Begin(DescLabel.gameObject, 0.5f, 1f);
		twAlphaDescLabel.from = 0f;
		twAlphaDescLabel.delay = 0.5f;
		DescLabel.alpha = 0f;
	}
}
