/*
 * Per-state hook PlayState sets up, updates each frame, and tears down.
 */
namespace StarCoder.Main.States.Play
{
	public interface IProgrammablePart
	{
		void SetUp(PlayState playState);
		void TearDown();

		void Update(float elapsedTime);
	}
}
