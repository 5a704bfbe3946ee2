/*
 * Holds compile-time settings shared across the game: debug switches, window size and frame
 * timing, asset folder paths under a common base folder, tile size and asset file names.
 */
using System.IO;
using StarCoder.Main.Helper;

namespace StarCoder.Main
{
	public static class Constants
	{
		public const bool DEBUG = false;
		public const bool DEBUG_COMPILATION_OUTPUT = true;
		public const bool DEBUG_RELOAD_SOUND_EVERY_TIME = false;

		#region window
		public const uint TARGET_WIDTH = 500;
		public const uint TARGET_HEIGHT = 600;
		public const uint FRAME_RATE = 60;
		/// <summary>
		/// The 1.0f literal makes this a float division, so at 60 frames it is about 0.0167 seconds
		/// per frame.
		/// </summary>
		public const float FRAME_TIME = 1.0f / FRAME_RATE;
		#endregion

		#region paths
		/// <summary>
		/// FOLDER_BASE is a const, so these initializers can use it even though it is declared
		/// below; "images" resolves to data/images with the platform's separator.
		/// </summary>
		public static readonly string FOLDER_IMAGES = Path.Combine(FOLDER_BASE, "images");
		public static readonly string FOLDER_FONTS = Path.Combine(FOLDER_BASE, "fonts");
		public static readonly string FOLDER_SOUNDS = Path.Combine(FOLDER_BASE, "sounds");
		public static readonly string FOLDER_LEVELS = Path.Combine(FOLDER_BASE, "levels");
		public static readonly string FOLDER_DATA = Path.Combine(FOLDER_BASE, "data");

		public static readonly string PATH_TO_PROGRAMMABLE_FILE = GeneralHelper.PathCombine("Main", "States", "Play", "ProgrammablePart.cs");

		public const string FOLDER_BASE = "data";

		/// <summary>
		/// Pixel size of one tile; the 500 by 600 window divides evenly into whole tiles.
		/// </summary>
		public const int TILE_SIZE = 50;
		/// <summary>
		/// The level (10 by 12 tiles, see PlayState.SetUp) fills the window.
		/// </summary>
		public const int LVL_WIDTH_PIXELS = (int) TARGET_WIDTH;
		public const int LVL_HEIGHT_PIXELS = (int) TARGET_HEIGHT;

		public const string ASSET_PLAYER = "player.png";
		public const string ASSET_SPIKE = "spikes.png";
		public const string ASSET_STAR = "star.png";
		public const string ASSET_BACKGROUND = "background.png";
		public const string ASSET_COORDINATE_SYSTEM = "coordinateSystem.png";
		public const string ASSET_TILE_WALL = "tile.png";
		#endregion

	}
}
