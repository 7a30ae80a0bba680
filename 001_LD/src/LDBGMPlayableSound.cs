/// <summary>
/// Background music of a screen: the sound whose key is the SoundKeyType's name (the Korean
/// version or the default one) plays, and any other of its sounds stops.
/// </summary>
public class LDBGMPlayableSound : PlayableSound
{
	public enum SoundKeyType
	{
		SndKey_Default,
		SndKey_Kor,
	}

	public virtual bool OnPlaySound(SoundKeyType enSoundKeyType)
	{
		StopAllSounds();

		return PlaySound(EnumUtility.GetEnumNameByType<SoundKeyType>(enSoundKeyType));
	}
}
