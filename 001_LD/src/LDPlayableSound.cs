using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character sounds: each SoundKeyType names a group of sound keys (the type's name, or the name
/// followed by a suffix such as "_01"), one of which plays at random.
/// </summary>
public class LDPlayableSound : PlayableSound
{
	public enum SoundKeyType
	{
		SndKey_Damage,
	}

	public virtual bool OnPlayRandomSound(SoundKeyType enSoundKeyType)
	{
		string strGroupKey = EnumUtility.GetEnumNameByType<SoundKeyType>(enSoundKeyType);

		List<string> ltKeys = new List<string>();
		foreach (SoundSource kSoundSource in ltSoundSources)
		{
			if (kSoundSource != null && kSoundSource.strSoundKey != null && kSoundSource.strSoundKey.StartsWith(strGroupKey))
				ltKeys.Add(kSoundSource.strSoundKey);
		}

		if (ltKeys.Count <= 0)
			return false;

		return PlaySound(ltKeys[Random.Range(0, ltKeys.Count)]);
	}
}
