/*
 * Joins path segments in order with Path.Combine, starting from the first segment as it is; an
 * empty argument list returns an empty string.
 */
using System.IO;

namespace StarCoder.Main.Helper {

	/// <summary>
	/// Misc helper
	/// </summary>
	public static class GeneralHelper {

		public static string PathCombine(params string[] parts) {
			string path = "";
			foreach(string part in parts) {
				path = path.Length == 0 ? part : Path.Combine(path, part);
			}
			return path;
		}
	}
}
