/*
 * Shows a stone availability button in an on or an off look. On and Off both call Init first,
 * which hides all icons and restores the dark background and white labels. Each then applies its
 * own icon, colours and top label text.
 */
using UnityEngine;

public class TodayStoneButton : MonoBehaviour
{
    public GameObject onStoneIcon;
    public GameObject onFlashSprite;
    public GameObject onSelectSprite;
    public GameObject offStoneIcon;
    public UILabel topOnOffLabel;
    public UILabel bottomOnOffLabel;
    public UISprite backgroundSprite;
    public Color onBackgoundColor;

    public void Init()
    {
        onStoneIcon.SetActive( false );
        offStoneIcon.SetActive( false );
        onFlashSprite.SetActive( false );
        onSelectSprite.SetActive( false );

        // Neutral dark grey background, 41/255 on each channel.
        backgroundSprite.color = new Color( 41f / 255f, 41f / 255f, 41f / 255f );
        topOnOffLabel.color = Color.white;
        bottomOnOffLabel.color = Color.white;
    }

    public void On()
    {
        Init();

        onStoneIcon.SetActive( true );
        onFlashSprite.SetActive( true );
        onSelectSprite.SetActive( true );
        backgroundSprite.color = onBackgoundColor;
        topOnOffLabel.text = TableManager.ParseUICode( "Tower_Available_1" );
    }

    public void Off()
    {
        Init();
        // Off greys both labels to 93/255 on each channel and keeps the Init background.
        topOnOffLabel.color = new Color( 93f / 255f, 93f / 255f, 93f / 255f );
        bottomOnOffLabel.color = new Color( 93f / 255f, 93f / 255f, 93f / 255f );
        offStoneIcon.SetActive( true );
        topOnOffLabel.text = TableManager.ParseUICode( "Tower_Available_2" );
    }
}
