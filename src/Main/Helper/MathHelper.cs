/*
 * Holds the factors that convert radians to degrees and back; multiply an angle by the matching
 * constant.
 */
namespace StarCoder.Main.Helper {
	public class MathHelper {

		#region fields and constructors

		public const float RAD_TO_DEG = 57.295776f;
		public const float DEG_TO_RAD = 0.0174532925199f;

		#endregion
	}
}
