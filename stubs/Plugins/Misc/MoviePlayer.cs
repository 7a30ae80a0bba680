// Stands in for the mobile movie player plugin (outside code). There is no video here: a movie that is playing
// ends on the next frame and reports through kCallback_Finished.
using UnityEngine;

public class MoviePlayer : MonoBehaviour
{
	public delegate void OnFinished(MoviePlayer kInstigator);

	public OnFinished kCallback_Finished;
	protected bool bPlaying = false;

	protected virtual void OnEnable()
	{
		PlayMovie();
	}

	public void PlayMovie()
	{
		bPlaying = true;
	}

	protected virtual void Update()
	{
		if (!bPlaying) return;
		bPlaying = false;
		if (kCallback_Finished != null) kCallback_Finished(this);
	}
}

public class MobileMoviePlayer : MoviePlayer { }
