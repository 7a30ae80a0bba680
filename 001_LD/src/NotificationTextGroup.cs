/*
 * Animates one notification. The background slides from x 2000 to the origin over BackMoveTime,
 * then the text fades in until TextDirectionTime and holds until ApearTime, all measured from the
 * start. EndDelegate is then invoked once, and the owner is left to destroy the object.
 */
using UnityEngine;
using System;

public class NotificationTextGroup : MonoBehaviour
{

	public Transform BackGroundTrans;
	public UILabel TextLabel;
    
	float StartTime;
	float BackMoveTime = 0.5f;
	float TextDirectionTime = 1.0f;
    float ApearTime = 3.0f;

    public Action EndDelegate;
    private bool bEnd;
    
	// Use this for initialization
	void Start ()
    {	
		
	}

	public void SetTextGroup(string Text, float fBackMoveTime, float fTextDirectionTime, float fApearTime)
    {
        bEnd = false;
		TextLabel.text = Text;
		StartTime = Time.time;
		BackMoveTime = fBackMoveTime;
		TextDirectionTime = fTextDirectionTime;
		ApearTime = fApearTime;
		TextLabel.alpha = 0f;
		BackGroundTrans.localPosition = Variable.GetVector3(2000f, 0f, 0f);
						
	}



	// Update is called once per frame
	void Update ()
    {
        if (bEnd)
            return;	

		if(Time.time - StartTime < BackMoveTime)
		{
			BackGroundTrans.localPosition = Vector3.Lerp(Variable.GetVector3(2000f, 0f, 0f), Vector3.zero, (Time.time - StartTime) / BackMoveTime);
		}
		else
		{
			BackGroundTrans.localPosition = Vector3.zero;
			if(Time.time - StartTime < TextDirectionTime)
			{
				// With BackMoveTime 0.5 and TextDirectionTime 1.0, at 0.75 seconds the alpha is
				// 0.25 / 0.5 = 0.5.
				TextLabel.alpha = (Time.time - StartTime - BackMoveTime) / (TextDirectionTime - BackMoveTime);	
			}
			else 
			{
				TextLabel.alpha = 1f;				
				if(Time.time - StartTime > ApearTime)
				{
                    bEnd = true;
					if (EndDelegate != null)
					{
						EndDelegate();
					}
				}
			}
		}

	}
}
