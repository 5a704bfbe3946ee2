/*
 * Drives a real Game through its loop, or step by step through the base class helpers, and checks
 * timing, gravity, movement, jumping, spikes and winning. Keyboard input reaches the game in two
 * ways: held keys go through the external xdotool process, and presses go through reflection calls
 * to the panel's own key and mouse handlers. Tests that hold keys release them in finally blocks,
 * so a failing step cannot leave a key down for the tests after it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using SFML.Window;
using StarCoder.Editor;
using StarCoder.Main;
using StarCoder.Main.States.Play;
using StarCoder.Main.States.Play.Entities;
using Xunit;

namespace StarCoder.Tests
{
	public class GameTests : AppTest
	{
		/// <summary>
		/// Waiting for exit ensures the key state has changed before the next step is taken.
		/// </summary>
		static void Xdotool(string arguments)
		{
			Process.Start("xdotool", arguments).WaitForExit();
		}

		/// <summary>
		/// Invokes the panel's handler directly through reflection, so no real key event or window
		/// focus is involved.
		/// </summary>
		static void PressOnPanel(SelectablePanel panel, Keys key)
		{
			Call(panel, "OnKeyDown", new System.Windows.Forms.KeyEventArgs(key));
		}

		/// <summary>
		/// Records every elapsed time that Update receives. Draw sleeps 40 ms so that each frame
		/// lasts longer than a sixtieth of a second.
		/// </summary>
		class SlowState : Main.States.GameState
		{
			public readonly System.Collections.Generic.List<float> Steps = new System.Collections.Generic.List<float>();
			public SlowState(Game game) : base(game) { }
			public override void SetUp() { }
			public override void TearDown() { }
			public override void Update(float elapsedTime) { Steps.Add(elapsedTime); }
			public override void Draw() { System.Threading.Thread.Sleep(40); }
		}

		[Fact]
		public void TheLoopStepsTheStateBySixtiethsOfASecondWhateverTheFrameTime()
		{
			SelectablePanel panel;
			Game game = NewGame(new ProgrammablePart(), out panel);
			SlowState state = new SlowState(game);
			game.SwitchToGameState(state);
			game.Focus = true;
			Timer timer = new Timer();
			timer.Interval = 500;
			timer.Tick += (sender, e) => game.Window.Close();
			timer.Start();
			game.Run();
			timer.Dispose();
			// Every recorded step must be exactly 1/60 f; if a 40 ms frame were passed through as
			// 0.04, the All check would fail.
			Assert.True(state.Steps.Count > 10);
			Assert.All(state.Steps, step => Assert.Equal(1f / 60f, step));
		}

		[Fact]
		public void ThePlayerFallsOntoTheFloorAndStandsThere()
		{
			SelectablePanel panel;
			Game game = NewGame(new ProgrammablePart(), out panel);
			Vector2f spawn = State(game).Player.Position;

			// After 120 steps the player must be more than one tile below its spawn and standing.
			// Thirty more steps must not change Y at all, which proves the resting contact is
			// stable.
			PlayState state = Step(game, 120);
			Vector2f landed = state.Player.Position;
			Assert.True(landed.Y > spawn.Y + Constants.TILE_SIZE);
			Assert.True(state.Player.Standing);

			Step(game, 30);
			Assert.Equal(landed.Y, state.Player.Position.Y);
			Assert.True(state.Player.Standing);
		}

		[Fact]
		public void ArrowKeysMoveThePlayerUntilAWallAndSpaceJumpsWhileStanding()
		{
			SelectablePanel panel;
			Game game = NewGame(new ProgrammablePart(), out panel);
			PlayState state = Step(game, 120);
			float standingY = state.Player.Position.Y;

			float startX = state.Player.Position.X;
			// xdotool holds the key down at the system level; the finally block releases it even
			// if stepping throws.
			Xdotool("keydown Left");
			float wallX;
			try
			{
				Step(game, 60);
				// X is sampled after 60 steps, and 10 more steps with the key still held must not
				// change it, showing the player was stopped and not just slowed.
				wallX = state.Player.Position.X;
				Step(game, 10);
			}
			finally { Xdotool("keyup Left"); }
			Assert.True(wallX < startX);
			Assert.Equal(wallX, state.Player.Position.X);

			Xdotool("keydown Right");
			try { Step(game, 5); }
			finally { Xdotool("keyup Right"); }
			Assert.True(state.Player.Position.X > wallX);

			// Within 10 steps of Space the player must be more than 20 px above its standing
			// height and airborne. After 120 more steps it must be back within 1 px of that height
			// and standing again.
			PressOnPanel(panel, Keys.Space);
			Step(game, 10);
			Assert.True(state.Player.Position.Y < standingY - 20);
			Assert.False(state.Player.Standing);

			Step(game, 120);
			Assert.InRange(state.Player.Position.Y, standingY - 1, standingY + 1);
			Assert.True(state.Player.Standing);
		}

		[Fact]
		public void TouchingSpikesRestartsTheLevel()
		{
			SelectablePanel panel;
			Game game = NewGame(new ProgrammablePart(), out panel);
			PlayState state = State(game);
			Spike spike = state.Spikes[0];
			// One step after touching the spike, a next state is queued; the step after that must
			// swap in a new PlayState instance.
			state.Player.Set(spike.Position.X, spike.Position.Y - state.Player.Height / 2f);

			Step(game, 1);
			Assert.NotNull(Get(game, "nextGameState"));
			Assert.NotSame(state, Step(game, 1));
		}

		[Fact]
		public void TouchingTheStarWinsAndFreezesUntilAKeyOrAClickRestarts()
		{
			SelectablePanel panel;
			Game game = NewGame(new ProgrammablePart(), out panel);
			PlayState state = State(game);
			state.Player.Set(state.Stars[0].Position);
			// Right is already pressed on the winning step; a second Right press plus 10 steps
			// must then leave both the state and the position unchanged.
			PressOnPanel(panel, Keys.Right);

			Step(game, 1);
			Assert.True(state.PlayerWon);
			Assert.Empty(state.Stars);
			Vector2f frozen = state.Player.Position;
			PressOnPanel(panel, Keys.Right);
			Step(game, 10);
			Assert.Same(state, State(game));
			Assert.Equal(frozen, state.Player.Position);

			// Right is released before A is pressed, and A must produce a fresh, un-won PlayState
			// within two steps; a left click does the same after the second win.
			Call(panel, "OnKeyUp", new System.Windows.Forms.KeyEventArgs(Keys.Right));
			PressOnPanel(panel, Keys.A);
			PlayState restarted = Step(game, 2);
			Assert.NotSame(state, restarted);
			Assert.False(restarted.PlayerWon);

			restarted.Player.Set(restarted.Stars[0].Position);
			Step(game, 1);
			Call(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Assert.NotSame(restarted, Step(game, 2));
		}
	}
}
