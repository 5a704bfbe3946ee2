using SFML.Audio;
using SFML.Window;

namespace StarCoder.Main.Sound
{
	/// <summary>
	/// PlayerDied is pinned to 0; the others follow in order, so reordering changes their values.
	/// LostFocus has no file registered in SoundManager, so playing it loads nothing and stays
	/// silent.
	/// </summary>
	public enum SoundEvent
	{
		PlayerDied = 0,
		StarCollected,
		Jump,
		BumpedHead,
		LostFocus,
		GameStarted
	}
}
