/*
 * Default per-frame logic for a play state: SetUp loads the level from a layout string, places the
 * player at its spawn point and starts recording key presses. Each Update gathers movement, jumps
 * and gravity from the section between the markers, turns them into velocity and a move, updates
 * the player, and clears that frame's key presses. The helpers flip y, so positive y means up
 * while screen coordinates grow downward.
 */
using System;
using System.Collections.Generic;
using SFML.Window;
using StarCoder.Main.Helper;
using StarCoder.Main.Sound;
using StarCoder.Main.States.Play.Entities;

namespace StarCoder.Main.States.Play
{
	public class ProgrammablePart : IProgrammablePart
	{
		protected bool IsPlayerStanding
		{
			get { return player.Standing; }
		}

		protected bool IsPlayerJumping
		{
			get { return !IsPlayerStanding; }
		}

		public bool PlayerTouchesSpikes
		{
			get { return playState.CollidesWithSpikes(player.Rect); }
		}

		public bool PlayerTouchesStar
		{
			get { return playState.CollidesWithStar(player.Rect); }
		}

		private PlayState playState;
		private Player player;
		private Vector2f actualGravity;
		private double gravity;
		/// <summary>
		/// Filled by the KeyPressed event and cleared at the end of every Update, so a press counts
		/// for one frame only, unlike IsKeyDown, which polls the held state.
		/// </summary>
		private HashSet<Keyboard.Key> keysPressedThisFrame;

		public void SetUp(PlayState playState)
		{
			this.playState = playState;
			player = playState.Player;

			//START: SetUp
			const string LEVEL1 =
				"xxxxxxxxxxx        xx        xx        xx        xx P     *xx        xx        xx        xxx      xxxxxSSSSxxxxxxxxxxxxx";

			const double FAST_GRAVITY = -7.0;

			var level = LEVEL1;
			gravity = FAST_GRAVITY;
			//END

			playState.Level.Initialize(level);
			player.Set(playState.Level.PlayerSpawnPosition);


			keysPressedThisFrame = new HashSet<Keyboard.Key>();
			playState.Window.KeyPressed += KeyPressed;
		}

		public void TearDown()
		{
			playState.Window.KeyPressed -= KeyPressed;
		}

		public void Update(float elapsedTime)
		{
			actualGravity.X = 0.0f;
			actualGravity.Y = 0.0f;

			//START: Update
			if (IsKeyDown(Keyboard.Key.Left))
				MovePlayer(-2.0, 0.0);
			if (IsKeyDown(Keyboard.Key.Right))
				MovePlayer(2.0, 0.0);
			if (WasKeyPressedJustNow(Keyboard.Key.Space) && IsPlayerStanding)
				JumpWithSpeed(7.0);
			// With gravity -7, ApplyGravityY adds 7 to actualGravity.Y, which becomes 0.21 added
			// to vertical velocity each frame below.
			ApplyGravityY(gravity);

			if (PlayerTouchesStar)
				WinGame();

			// Checked after the star: once a win is set, KillAndRespawnPlayer returns without
			// restarting.
			if (PlayerTouchesSpikes)
				KillAndRespawnPlayer();
			//END


			player.Velocity += new Vector2f(actualGravity.X * 0.03f, actualGravity.Y * 0.03f);

			player.GravityDirection = actualGravity.GetNormalized();
			player.Move(player.Velocity.X + player.Movement.X, player.Velocity.Y + player.Movement.Y);
			// Movement holds only this frame's key moves; it is reset so they do not accumulate,
			// while Velocity persists.
			player.Movement = new Vector2f();

			player.Update(elapsedTime);

			keysPressedThisFrame.Clear();
		}

		private bool IsKeyDown(Keyboard.Key key)
		{
			return Keyboard.IsKeyPressed(key);
		}

		private bool WasKeyPressedJustNow(Keyboard.Key key)
		{
			return keysPressedThisFrame.Contains(key);
		}

		private void MovePlayer(double x, double y)
		{
			// y is negated, so MovePlayer(0, 2) moves 2 units up on screen; a nonzero component
			// also clears the matching velocity, so key moves replace momentum on that axis.
			player.Movement += new Vector2f((float) x, (float) (-y));
			if (x != 0.0)
				player.ResetVelocityX();
			if (y != 0.0)
				player.ResetVelocityY();
		}

		private void MoveStar(double x, double y)
		{
			MoveStars(x, y);
		}

		private void MoveStars(double x, double y)
		{
			foreach (var star in playState.Stars)
				star.Move((float) x, (float) -y);
		}

		private void MoveSpikes(double x, double y)
		{
			foreach (var spike in playState.Spikes)
				spike.Move((float) x, (float) -y);
		}

		private void JumpWithSpeed(double jumpSpeed)
		{
			player.Jump((float) -jumpSpeed);
		}

		private void ApplyGravityX(double x)
		{
			actualGravity.X += (float)x;
		}

		private void ApplyGravityY(double y)
		{
			actualGravity.Y += (float)-y;
		}

		private void KillAndRespawnPlayer()
		{
			if (playState.PlayerWon)
				return;

			Sound.SoundManager.Instance.PlaySound(SoundEvent.PlayerDied);
			
			playState.Restart();
		}

		private void WinGame()
		{
			playState.RemoveStar();

			playState.PlayerWon = true;

			Sound.SoundManager.Instance.PlaySound(SoundEvent.StarCollected);
		}
		private void KeyPressed(object sender, KeyEventArgs e)
		{
			keysPressedThisFrame.Add(e.Code);
		}
	}
}
