/*
 * Plays a named clip on the legacy animation component and passes end notifications to
 * endAnimationCallBack.
 */
using UnityEngine;

public class IntroAnimation : MonoBehaviour {

    public delegate void EndAnimationCallBack(string AnimationName);

    public EndAnimationCallBack endAnimationCallBack;

    void Start ()
    {
	
	}

    void Update ()
    {
	
	}

    public void PlayAnimation( string AnimationName )
    {
        animation.Play( AnimationName );
    }

    public void EndAnimation( string AnimationName )
    {
        // Throws NullReferenceException if no callback has been assigned.
        endAnimationCallBack(AnimationName);
    }
}
