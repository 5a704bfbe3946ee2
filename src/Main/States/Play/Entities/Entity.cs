/*
 * Adds level awareness to play-state entities. WrapMovement moves an entity that crossed a level
 * edge to the opposite side, using the level's MoveRect to check that the destination is free of
 * walls. IngameEntity is a sprite entity whose Move clips the requested delta against walls,
 * applies it through the base Entity.Move, then wraps. Spike and Star differ only in texture and
 * sprite origin, and the origin decides where Rect lies relative to position.
 */
using StarCoder.Main.Entities;
using StarCoder.Main.Helper;
using SFML.Graphics;
using SFML.Window;

namespace StarCoder.Main.States.Play.Entities {
	public abstract class PlayStateEntity : Entity {
		protected PlayState playState;

		protected PlayStateEntity(PlayState playState, Vector2f position) : base(playState.Game, position) {
			this.playState = playState;
		}

		/// <summary>
		/// Performs wrapping for a movement given as a delta.
		/// </summary>
		protected void WrapMovement(Vector2f delta, FloatRect rect) {

			// In the following section the function MoveRect is called. It should not have any side effects! 
			// Therefore it does not matter if it is called more or less often if the wrapping code is changed.

			if(delta.X < 0 && position.X < 0) {
				// The rect is shifted one level width to the right, onto the far side, and moved
				// by the horizontal delta there. If it can move and stays inside, position gains
				// the level width plus that move. For example, position -2 with delta -3 and
				// nothing blocking becomes width minus 5. Otherwise position is clamped to 0.
				FloatRect temp = rect;
				temp.Left += Constants.LVL_WIDTH_PIXELS;
				Vector2f correctedDelta = playState.Level.MoveRect(temp, new Vector2f(delta.X, 0));
				if(position.X + correctedDelta.X < Constants.LVL_WIDTH_PIXELS && correctedDelta.X != 0) {
					position.X += Constants.LVL_WIDTH_PIXELS + correctedDelta.X;
				} else {
					position.X = 0;
				}
			} else if(delta.X > 0 && position.X >= Constants.LVL_WIDTH_PIXELS) {
				// This mirrors the left edge. A blocked destination, or one that would land below
				// 0, clamps position to the last pixel inside the level, width minus 1.
				FloatRect temp = rect;
				temp.Left -= Constants.LVL_WIDTH_PIXELS;
				Vector2f correctedDelta = playState.Level.MoveRect(temp, new Vector2f(delta.X, 0));
				if(position.X + correctedDelta.X >= 0 && correctedDelta.X != 0) {
					position.X += -Constants.LVL_WIDTH_PIXELS + correctedDelta.X;
				} else {
					position.X = Constants.LVL_WIDTH_PIXELS - 1;
				}
			}
			// The vertical axis follows the same rules, using the level height.
			if(delta.Y < 0 && position.Y < 0) {
				FloatRect temp = rect;
				temp.Top += Constants.LVL_HEIGHT_PIXELS;
				Vector2f correctedDelta = playState.Level.MoveRect(temp, new Vector2f(0, delta.Y));
				if(position.Y + correctedDelta.Y < Constants.LVL_HEIGHT_PIXELS && correctedDelta.Y != 0) {
					position.Y += Constants.LVL_HEIGHT_PIXELS + correctedDelta.Y;
				} else {
					position.Y = 0;
				}
			} else if(delta.Y > 0 && position.Y >= Constants.LVL_HEIGHT_PIXELS) {
				FloatRect temp = rect;
				temp.Top -= Constants.LVL_HEIGHT_PIXELS;
				Vector2f correctedDelta = playState.Level.MoveRect(temp, new Vector2f(0, delta.Y));
				if(position.Y + correctedDelta.Y >= 0 && correctedDelta.Y != 0) {
					position.Y += -Constants.LVL_HEIGHT_PIXELS + correctedDelta.Y;
				} else {
					position.Y = Constants.LVL_HEIGHT_PIXELS - 1;
				}
			}
		}
	}

	public class IngameEntity : PlayStateEntity {
		public uint Width { get; private set; }
		public uint Height { get; private set; }

		/// <summary>
		/// The top-left corner is position minus the sprite origin, and the size is the texture
		/// size, so the origin a subclass sets decides how the rect sits around position.
		/// </summary>
		public FloatRect Rect { get { return new FloatRect(Position.X - sprite.Origin.X, Position.Y - sprite.Origin.Y, Width, Height); } }

		public Sprite sprite;

		public IngameEntity(PlayState playState, Vector2f position, string asset) : base(playState, position) {
			Texture texture = Game.LoadTexture(asset);
			Width = texture.Size.X;
			Height = texture.Size.Y;
			sprite = new Sprite(texture);

			Layer = PlayState.Layers.Entities;
		}

		public override void Update(float elapsedTime) { }

		public override bool Move(float dx, float dy) {
			// Walls are checked against the rect at the current position before anything moves.
			Vector2f correctedDelta = playState.Level.MoveRect(Rect, new Vector2f(dx, dy));
			bool moved = base.Move(correctedDelta.X, correctedDelta.Y);

			// Rect is read again here, after base.Move, and only the wall-corrected delta decides
			// which edges are checked.
			WrapMovement(correctedDelta, Rect);

			return moved;
		}

		public override void Draw(RenderTarget renderTarget) {
			sprite.Position = position;
			renderTarget.Draw(sprite);
		}

	}

	public class Spike : IngameEntity {
		public Spike(PlayState playState, Vector2f position) : base(playState, position, Constants.ASSET_SPIKE) {
			// With a bottom-center origin, position marks the spike's base, which matches Level
			// placing spikes at the bottom center of their tile.
			sprite.Origin = new Vector2f(Width / 2f, Height);
		}
	}

	public class Star : IngameEntity {
		public Star(PlayState playState, Vector2f position) : base(playState, position, Constants.ASSET_STAR) {
			// With a center origin, position marks the star's middle, which matches Level placing
			// stars at the center of their tile.
			sprite.Origin = new Vector2f(Width / 2f, Height / 2f);
		}
	}
}
