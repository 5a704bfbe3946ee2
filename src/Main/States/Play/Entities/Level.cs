/*
 * Stores the level as a grid of tile codes, builds it from a character string, draws the walls,
 * and resolves movement against them. Initialize reads the string row by row, marks walls, records
 * the player spawn, and asks PlayState to add spikes and stars. MoveRect moves a rectangle one
 * pixel at a time, X before Y, stopping each axis at the first wall contact. ToTileRect and
 * DoForTileRect turn world rectangles into clamped tile ranges for that test. Tile codes also
 * index the sprite array, so TILE_WALL, 0, selects the wall sprite.
 */
using SFML.Graphics;
using SFML.Window;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StarCoder.Main.States.Play.Entities {
	public class Level : PlayStateEntity {

		public const int TILE_FREE = -1;
		public const int TILE_WALL = 0;

		public int TileCountX { get; private set; }
		public int TileCountY { get; private set; }

		public SFML.Window.Vector2f PlayerSpawnPosition { get; private set; }

		/// <summary>
		/// Indexed as tiles[x][y], column first.
		/// </summary>
		int[][] tiles;
		Sprite[] sprites;

		public Level(PlayState playState, int tileCountX, int tileCountY) : base(playState, new Vector2f()) {
			this.TileCountX = tileCountX;
			this.TileCountY = tileCountY;
			// ClearLevel sizes the grid from TileCountX and TileCountY, so both must be set first.
			ClearLevel();
			sprites = new Sprite[]{
				new Sprite(Game.LoadTexture(Constants.ASSET_TILE_WALL)),
			};
			Layer = PlayState.Layers.Level;
		}

		private void ClearLevel() {
			// The array is TileCountX by TileCountY.
			tiles = new int[TileCountX][];
			for(int x = 0; x < TileCountX; x++) {
				tiles[x] = new int[TileCountY];
				for(int y = 0; y < TileCountY; y++) {
					tiles[x][y] = TILE_FREE;
				}
			}
		}

		public void Initialize(string str) {
			// This default is kept if the string has no 'p'; if it has several, the last one wins.
			PlayerSpawnPosition = new Vector2f(250, 300); // center of level
			// Lower-casing makes 'X', 'S' and 'P' equivalent to their lower-case forms.
			str = str.ToLower();
			ClearLevel();
			for(int i = 0; i < str.Length; i++) {
				char tileChar = str[i];
				int x = i % TileCountX;
				int y = i / TileCountX;
				// Index i maps to x = i % TileCountX and y = i / TileCountX; with 10 columns, i =
				// 23 gives (3, 2). Characters past the last row are ignored, and a short string
				// leaves the remaining tiles free.
				if(y >= TileCountY) break;
				int tile = TILE_FREE;
				switch(tileChar) {
					case 'x':
						tile = TILE_WALL;
						break;
					case 's':
						// Spikes and stars become separate entities and leave their tile free, so
						// they never block movement. A spike is anchored at the bottom center, one
						// pixel above the next row.
						playState.AddSpikes(new Vector2f((x + 0.5f) * Constants.TILE_SIZE, (y + 1) * Constants.TILE_SIZE - 1));
						break;
					case '*':
						playState.AddStar(new Vector2f((x + 0.5f) * Constants.TILE_SIZE, (y + 0.5f) * Constants.TILE_SIZE  - 1));
						break;
					case 'p':
						PlayerSpawnPosition = new Vector2f((x + 0.5f) * Constants.TILE_SIZE, (y + 1) * Constants.TILE_SIZE - 1);
						break;
				}
				// Any other character, including a line break, becomes a free tile and still uses
				// up a grid cell.
				tiles[x][y] = tile;
			}
		}

		public override void Update(float elapsedTime) {
		}

		/// <summary>
		/// Returns the corrected delta.
		/// </summary>
		public Vector2f MoveRect(FloatRect rect, Vector2f delta) {
			Vector2f from = new Vector2f(rect.Left, rect.Top); // save initial position

			Vector2i deltaSign = new Vector2i(Math.Sign(delta.X), Math.Sign(delta.Y));

			// Steps one pixel at a time with a final partial step. A delta of 2.5 moves by 1, then
			// 1, then 0.5.
			while(Math.Abs(delta.X) != 0) {
				float fromX = rect.Left;
				float moveX = deltaSign.X;
				
				if(Math.Abs(moveX) > Math.Abs(delta.X)) {
					moveX = delta.X;
					delta.X = 0;
				} else {
					delta.X -= moveX;
				}

				rect.Left += moveX;
				// A step that hits a wall is undone and this axis stops. Because X is resolved
				// before Y, a diagonal move slides along a wall instead of stopping completely.
				if(CollisionWithSolid(rect)) {
					rect.Left = fromX;
					break;
				}
			}

			while(Math.Abs(delta.Y) != 0) {
				float fromY = rect.Top;
				float moveY = deltaSign.Y;

				if(Math.Abs(moveY) > Math.Abs(delta.Y)) {
					moveY = delta.Y;
					delta.Y = 0;
				} else {
					delta.Y -= moveY;
				}

				rect.Top += moveY;
				if(CollisionWithSolid(rect)) {
					rect.Top = fromY;
					break;
				}
			}

			// Returns only the distance actually travelled; callers apply it themselves.
			return new Vector2f(rect.Left - from.X, rect.Top - from.Y);
		}

		/// <summary>
		/// Returns the distinct non-free tile codes under the rectangle, not their positions.
		/// </summary>
		public HashSet<int> GetCollisions(FloatRect rect) {
			IntRect tileRect = ToTileRect(rect);

			HashSet<int> collisions = new HashSet<int>();

			DoForTileRect(tileRect, delegate(int x, int y, int tile) {
				if(tile != TILE_FREE) {
					collisions.Add(tile);
				}
				return true;
			});

			return collisions;
		}

		private delegate bool TileRectAction(int x, int y, int tile);

		private bool CollisionWithSolid(FloatRect rect) {
			bool collision = false;

			IntRect tileRect = ToTileRect(rect);

			DoForTileRect(tileRect, delegate(int x, int y, int tile) {
				if(tile == TILE_WALL) {
					collision = true;
					return false;
				}
				return true;
			});

			return collision;
		}

		private void DoForTileRect(IntRect tileRect, TileRectAction action) {
			// Bounds are inclusive because Width and Height hold right - left and bottom - top; a
			// rect inside one tile has width 0 and still checks that tile.
			for(int x = tileRect.Left; x <= tileRect.Left + tileRect.Width; x++) {
				for(int y = tileRect.Top; y <= tileRect.Top + tileRect.Height; y++) {
					if(!action(x, y, tiles[x][y])) return;
				}
			}
		}

		/// <summary>
		/// Converts a float rect from world coordinates to tile coordinates.
		/// The result is not just float x Constants.TILE_SIZE, since the resulting rectangle is restricted to the level size.
		/// </summary>
		public IntRect ToTileRect(FloatRect worldRect) {
			// Truncation with Max clamps the start to tile 0. The end uses Floor of the far edge,
			// so a rect exactly one tile wide starting at 0 reaches index 1 and covers two
			// columns; Min clamps to the last tile.
			int left = Math.Max((int)(worldRect.Left / Constants.TILE_SIZE), 0);
			int top = Math.Max((int)(worldRect.Top / Constants.TILE_SIZE), 0);
			int right = Math.Min((int)Math.Floor((worldRect.Left + worldRect.Width) / Constants.TILE_SIZE), TileCountX - 1);
			int bottom = Math.Min((int) Math.Floor((worldRect.Top + worldRect.Height) / Constants.TILE_SIZE), TileCountY - 1);
			return new IntRect(left, top, right - left, bottom - top);
		}

		public override void Draw(RenderTarget renderTarget) {
			for(int x = 0; x < TileCountX; x++) {
				for(int y = 0; y < TileCountY; y++) {
					int tile = tiles[x][y];
					if(tile != TILE_FREE) {
						// The tile code is the sprite index.
						Sprite sprite = sprites[tile];
						sprite.Position = new Vector2f(x * Constants.TILE_SIZE, y * Constants.TILE_SIZE);
						renderTarget.Draw(sprite);
					}
				}
			}
		}
	}
}
