using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using StarCoder.Editor;
using StarCoder.Main;
using StarCoder.Main.States.Play;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StarCoder.Tests
{
	/// <summary>
	/// Runs each test in the run-time folder the build puts beside the tests, and joins the
	/// program's parts as Program and CodeEditor do.
	/// </summary>
	public abstract class AppTest
	{
		protected const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		protected AppTest()
		{
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		}

		protected static object Get(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, ANY);
				if (field != null)
					return field.GetValue(target);
				PropertyInfo property = type.GetProperty(name, ANY);
				if (property != null)
					return property.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		protected static object Call(object target, string name, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, ANY);
				if (method != null)
					return method.Invoke(target, args);
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}

		protected static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		protected static TextEditorControl Tab(CodeEditor editor, int index)
		{
			return (TextEditorControl)Find<TabControl>(editor, "tabControlEditors").TabPages[index].Controls[0];
		}

		/// <summary>
		/// A Game on a panel's handle, as CodeEditor creates it, running the given part.
		/// </summary>
		protected static Game NewGame(IProgrammablePart part, out SelectablePanel panel)
		{
			panel = new SelectablePanel();
			panel.Size = new System.Drawing.Size(500, 600);
			return new Game(panel.Handle, part);
		}

		protected static PlayState State(Game game)
		{
			return (PlayState)Get(game, "CurrentGameState");
		}

		/// <summary>
		/// Applies a pending state switch as Game.Run does between frames, then steps the state.
		/// </summary>
		protected static PlayState Step(Game game, int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				object next = Get(game, "nextGameState");
				if (next != null)
				{
					game.GetType().GetProperty("CurrentGameState", ANY).SetValue(game, next);
					game.GetType().GetField("nextGameState", ANY).SetValue(game, null);
				}
				game.Window.DispatchEvents();
				State(game).Update(Constants.FRAME_TIME);
			}
			return State(game);
		}

		/// <summary>
		/// The program's own source with one marked part's text replaced, as a player types it.
		/// </summary>
		protected static string SourceWith(string partStart, string newPart)
		{
			string source = File.ReadAllText(Constants.PATH_TO_PROGRAMMABLE_FILE);
			int start = source.IndexOf("\n", source.IndexOf(partStart)) + 1;
			int end = source.IndexOf("//END", start);
			end = source.LastIndexOf("\n", end) + 1;
			return source.Substring(0, start) + newPart + "\n" + source.Substring(end);
		}

		protected static IProgrammablePart Compiled(string source)
		{
			ProgrammablePartFactory factory = new ProgrammablePartFactory();
			Assert.True(factory.Compile(source));
			return factory.CurrentProgrammablePart;
		}

		/// <summary>
		/// Shows the editor as Program does and runs each step from the running game loop, then
		/// closes the form; a failed step fails the test.
		/// </summary>
		protected static void RunShown(CodeEditor editor, params Action[] steps)
		{
			Exception failure = null;
			int next = 0;
			Timer timer = new Timer();
			timer.Interval = 300;
			timer.Tick += (sender, e) =>
			{
				try
				{
					if (next < steps.Length && failure == null)
					{
						steps[next++]();
						return;
					}
				}
				catch (Exception exception)
				{
					failure = exception;
				}
				timer.Stop();
				editor.Close();
			};
			timer.Start();
			Application.Run(editor);
			timer.Dispose();
			if (failure != null)
				throw new Exception("Step " + next + " failed", failure);
		}
	}
}
