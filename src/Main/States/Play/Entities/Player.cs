/*
 * Represents the player, with standing detection, jumping and collision responses that all work
 * relative to the direction of gravity. Move clips the requested movement against level walls and
 * sets Standing when less than half of the movement along gravity got through. It zeroes velocity
 * on a blocked gravity axis and plays a bump sound when airborne, then applies the move and wraps
 * at the level edges. Setting GravityDirection rotates the sprite to point along gravity and
 * recomputes Width and Height as the rotated bounding box, which reshapes Rect. Update does
 * nothing; Velocity is only set and zeroed here.
 */
using StarCoder.Main.Helper;
using StarCoder.Main.Sound;
using SFML.Graphics;
using SFML.Window;
using System;

namespace StarCoder.Main.States.Play.Entities {
	public class Player : PlayStateEntity {

		public Sprite Sprite;

		public bool Standing { get; private set; }

		public Vector2f Movement { get; set; }

		private Vector2f gravityDirection;
		private Vector2f velocity;
		public Vector2f Velocity { get { return velocity; } set { velocity = value; } }

		public uint Width { get; private set; }
		public uint Height { get; private set; }
		/// <summary>
		/// Centered on position, unlike IngameEntity's origin-based Rect, and sized by the rotated
		/// Width and Height.
		/// </summary>
		public FloatRect Rect { get { return new FloatRect(Position.X - Width / 2f, Position.Y - Height / 2f, Width, Height); } }

		public Player(PlayState playState, Vector2f position) : base(playState, position) {
			Texture texture = Game.LoadTexture(Constants.ASSET_PLAYER);
			Width = texture.Size.X;
			Height = texture.Size.Y;
			// Offset position so that spawn position is at the feet of the player sprite.
			this.position.Y -= Height / 2f;
			Sprite = new Sprite(texture);
			Sprite.Origin = new Vector2f(Width / 2f, Height / 2f);

			Layer = PlayState.Layers.Player;
		}

		public override void Update(float elapsedTime) { }

		public override bool Move(float dx, float dy) {
			Vector2f correctedDelta = playState.Level.MoveRect(Rect, new Vector2f(dx, dy));

			// Test if on ground
			// ON GROUND means the movement was redirected by the level (correctedDelta is closer to zero on the axes with collision)
			Standing = false;
			if(gravityDirection.Y > 0) {
				// For example, with gravity down, dy = 4 and a corrected 1, the check 1 < 2 holds
				// and the player stands. The 0.0001 threshold ignores tiny moves.
				if(dy > 0.0001f && correctedDelta.Y < dy / 2) {
					Standing = true;
				}
			} else if(gravityDirection.Y < 0) {
				if(dy < -0.0001f && correctedDelta.Y > dy / 2) {
					Standing = true;
				}
			}

			if(gravityDirection.X > 0) {
				if(dx > 0.0001f &&  correctedDelta.X < dx / 2) {
					Standing = true;
				}
			} else if(gravityDirection.X < 0) {
				if(dx < -0.0001f && correctedDelta.X > dx / 2) {
					Standing = true;
				}
			}

			// Y collision with ceiling to reset falling speed
			if(gravityDirection.Y != 0 && Math.Abs(dy) / 2 > Math.Abs(correctedDelta.Y)) {
				if(Velocity.Y != 0 && !Standing) SoundManager.Instance.PlaySound(SoundEvent.BumpedHead);
				velocity.Y = 0;
			}

			if(gravityDirection.X != 0 && Math.Abs(dx) / 2 > Math.Abs(correctedDelta.X)) {
				if(Velocity.X != 0 && !Standing) SoundManager.Instance.PlaySound(SoundEvent.BumpedHead);
				velocity.X = 0;
			}

			bool moved = base.Move(correctedDelta.X, correctedDelta.Y);

			// Wrapping
			WrapMovement(correctedDelta, Rect);

			// WrapMovement clamps to this row when a vertical wrap is blocked, so resting there
			// also counts as standing.
			if(position.Y == Constants.LVL_HEIGHT_PIXELS - 1) {
				Standing = true;
			}

			return moved;
		}

		public override void Draw(RenderTarget renderTarget) {
			Sprite.Position = position;
			renderTarget.Draw(Sprite);
		}

		public void Jump(float jumpImpulse) {
			Standing = false;

			// The velocity follows the gravity direction, so the caller picks the sign; gravity
			// (0, 1) with impulse -5 gives (0, -5), which is upward.
			velocity.X = GravityDirection.X * jumpImpulse;
			velocity.Y = GravityDirection.Y * jumpImpulse;

			SoundManager.Instance.PlaySound(SoundEvent.Jump);
		}

		public void ResetVelocityX() {
			velocity.X = 0;
		}

		public void ResetVelocityY() {
			velocity.Y = 0;
		}

		public Vector2f GravityDirection {
			get { return gravityDirection; }
			set {
				// An unchanged direction returns early and keeps the current rotation and size.
				if(gravityDirection.X == value.X && gravityDirection.Y == value.Y) return;
				gravityDirection = value;
				// Subtracting 90 degrees makes downward gravity (0, 1) give angle 0, the unrotated
				// sprite, while (1, 0) gives -90 degrees.
				double angle = Math.Atan2(gravityDirection.Y, gravityDirection.X) - Math.PI / 2.0;
				Sprite.Rotation = (float) angle * MathHelper.RAD_TO_DEG;
				float width = Sprite.Texture.Size.X;
				float height = Sprite.Texture.Size.Y;
				// This is the bounding box of the rotated texture. At ±90 degrees a 20 by 30
				// texture becomes 30 by 20, and rounding absorbs the tiny cosine left at that
				// angle.
				this.Width = (uint) Math.Round(Math.Abs(width * Math.Cos(angle)) + Math.Abs(height * Math.Sin(angle)));
				this.Height = (uint) Math.Round(Math.Abs(width * Math.Sin(angle)) + Math.Abs(height * Math.Cos(angle)));
			}
		}
	}
}
