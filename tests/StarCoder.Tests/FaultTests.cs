/*
 * Captures the program's log by pointing a static "log" field on StarCoder.Program, found by
 * reflection, at a temp file for the length of one action, then reads that file back. The first
 * test checks that a fault in compiled SetUp code raises the "Exception in Creation" overlay and
 * is logged. It then checks that after a restart, a fault in the Update code raises the "Exception
 * in Update Loop" overlay. The second test checks that a failed compile writes the compiler's
 * message to the log.
 */
using System.IO;
using StarCoder.Editor;
using StarCoder.Main;
using SFML.Graphics;
using Xunit;

namespace StarCoder.Tests
{
	public class FaultTests : AppTest
	{
		/// <summary>
		/// The finally block clears the static field before closing the writer, so nothing in the
		/// program is left holding a closed writer. The file is read only after Close, because
		/// StreamWriter buffers and flushes on Close.
		/// </summary>
		static string Logged(System.Action action)
		{
			string path = Path.GetTempFileName();
			System.Reflection.FieldInfo log = typeof(Game).Assembly.GetType("StarCoder.Program").GetField("log");
			StreamWriter writer = new StreamWriter(path);
			log.SetValue(null, writer);
			try
			{
				action();
			}
			finally
			{
				log.SetValue(null, null);
				writer.Close();
			}
			return File.ReadAllText(path);
		}

		[Fact]
		public void AnExceptionInTypedSetUpOrUpdateShowsItsOverlayAndIsLoggedUntilARestart()
		{
			Game game = null;
			SelectablePanel panel;
			// The lambda assigns game so the instance outlives the Logged call; the log text only
			// exists once Logged returns.
			string log = Logged(() => game = NewGame(Compiled(SourceWith("//START: SetUp", "string level = null;\ngravity = -7.0;")), out panel));
			Assert.True((bool)Get(game, "hasException"));
			Assert.Equal("Exception in Creation", ((Text)Get(game, "overlayExceptionText")).DisplayedString);
			Assert.Contains("Exception in CurrentGameState.SetUp:", log);
			Assert.Contains("NullReferenceException", log);
			// Clearing playState before the same fault must leave the game with no current state;
			// this game is built outside Logged, so anything it logs is not captured.
			Game failedTearDown = NewGame(Compiled(SourceWith("//START: SetUp", "this.playState = null;\nstring level = null;\ngravity = -7.0;")), out panel);
			Assert.Null(Get(failedTearDown, "CurrentGameState"));

			log = Logged(() =>
			{
				game.Restart(Compiled(SourceWith("//START: Update", "string text = null;\ntext.Trim();")));
				// Restart must clear the exception flag left by the failed SetUp before the faulty
				// Update ever runs.
				Assert.False((bool)Get(game, "hasException"));
				game.Focus = true;
				// Run blocks until the window closes, so this 500 ms timer closes it and ends the
				// loop.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 500;
				timer.Tick += (sender, e) => game.Window.Close();
				timer.Start();
				game.Run();
				timer.Dispose();
			});
			Assert.True((bool)Get(game, "hasException"));
			Assert.Equal("Exception in Update Loop", ((Text)Get(game, "overlayExceptionText")).DisplayedString);
			Assert.Contains("Exception in CurrentGameState.Update or CurrentGameState.Draw:", log);
		}

		[Fact]
		public void AFailedCompileWritesTheCompilerOutputToTheLog()
		{
			// Compile must return false for source calling a method it cannot resolve, and the
			// logged output must name that method.
			string log = Logged(() => Assert.False(new Main.States.Play.ProgrammablePartFactory().Compile(SourceWith("//START: Update", "MovePlayerFast(1.0, 0.0);"))));
			Assert.Contains("Compilation not successful:", log);
			Assert.Contains("MovePlayerFast", log);
		}
	}
}
