using UnityEngine;

public class GoogleLogoPanel : BasePanel
{
	public MobileMoviePlayer	moviePlayer;	///< 영상 재생.
	
	
	// 초기화.
	public override void Init( UI_PANEL panel, object data )
	{
		base.Init( panel, data );
		
		// 로고 건너뜀.
		if ( Singleton<GameManager>.instance.bPassGoogleLogo == false )
		{
			// The callback is set before playback starts so a movie that ends at once still
			// reaches MovieEnd.
			moviePlayer.kCallback_Finished = MovieEnd;
			moviePlayer.PlayMovie(); // 영상 재생.
		}		
		else
		{
			// Skipping passes null as the player; MovieEnd ignores its argument, so this is
			// allowed.
			MovieEnd( null );
		}
	}
	
		
	// 영상 재생이 끝났다면,
	void MovieEnd( MoviePlayer kInstigator ) 
	{
		// 로고 화면이 꺼지도록 한다.
		Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.SPLASH_LOGO_PANEL, null );
	}
}
