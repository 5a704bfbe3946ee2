/*
 * Drives a real CodeEditor through controls found by name and private fields read by reflection,
 * checking how tab text is compiled, marked with errors and handed to the running game. Tests that
 * need the game loop, focus or buttons go through RunShown, where each step runs on a later timer
 * tick inside Application.Run. So each step sees what the form and game did after the previous
 * one. The other tests build the editor without showing it and check results straight after
 * setting a tab's Text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using StarCoder.Editor;
using StarCoder.Main;
using StarCoder.Main.Helper;
using StarCoder.Main.Sound;
using StarCoder.Main.States.Play;
using Xunit;

namespace StarCoder.Tests
{
	public class EditorTests : AppTest
	{
		/// <summary>
		/// The colour error markers are expected to give. The stub's MarkerStrategy colours the
		/// text itself, so the selection colour of a marked character reads as this.
		/// </summary>
		static readonly Color ERROR_COLOR = Color.OrangeRed;

		/// <summary>
		/// Lines are zero-based; selecting a line's first character and reading SelectionColor
		/// gives that line's marker colour, and leaves that character selected.
		/// </summary>
		static Color ColorOfLine(TextEditorControl editor, int line)
		{
			TextArea textArea = editor.ActiveTextAreaControl.TextArea;
			textArea.Select(textArea.GetFirstCharIndexFromLine(line), 1);
			return textArea.SelectionColor;
		}

		[Fact]
		public void StartsWithOneTabPerMarkedPartTheSecondSelectedAndTheCodeCompiled()
		{
			using (CodeEditor editor = new CodeEditor())
			{
				TabControl tabs = Find<TabControl>(editor, "tabControlEditors");
				// One tab per //START: part of the programmable file, in file order.
				Assert.Equal(new[] { "SetUp", "Update" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
				Assert.Equal(1, tabs.SelectedIndex);
				Assert.StartsWith("const string LEVEL1 =", Tab(editor, 0).Text);
				Assert.StartsWith("if (IsKeyDown(Keyboard.Key.Left))", Tab(editor, 1).Text);
				ProgrammablePartFactory factory = (ProgrammablePartFactory)Get(editor, "programmablePartFactory");
				// The part is not the built-in ProgrammablePart but one from a freshly compiled
				// assembly, so the editor compiles the code when it is built.
				Assert.NotSame(typeof(ProgrammablePart).Assembly, factory.CurrentProgrammablePart.GetType().Assembly);

				string path = System.IO.Path.GetTempFileName();
				// Two more parts are appended: one with no lines, expected as an empty tab, and
				// one with an empty line and a two-space line, expected as a single newline.
				System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(Constants.PATH_TO_PROGRAMMABLE_FILE) + "//START: Empty\n//END\n//START: Blank\n\n  \n//END\n");
				Call(editor, "LoadDocument", path);
				Assert.Equal(4, tabs.TabCount);
				Assert.Equal(new[] { "", "\n" }, new[] { Tab(editor, 2).Text, Tab(editor, 3).Text });
			}
		}

		[Fact]
		public void MarksASyntaxErrorOnItsLineInItsOwnTabOnly()
		{
			using (CodeEditor editor = new CodeEditor())
			{
				TextEditorControl update = Tab(editor, 1);
				string[] lines = update.Text.Split('\n');
				// Adds a closing parenthesis to the fourth line of the Update tab; setting Text
				// alone is enough for the marker to appear.
				lines[3] = lines[3].Replace(");", "));");
				update.Text = string.Join("\n", lines);

				Assert.Equal(ERROR_COLOR, ColorOfLine(update, 3));
				Assert.NotEqual(ERROR_COLOR, ColorOfLine(update, 2));
				TextEditorControl setUp = Tab(editor, 0);
				// The error belongs to the Update tab, so no line of SetUp may carry its colour.
				Assert.All(Enumerable.Range(0, setUp.Text.Split('\n').Length), line => Assert.NotEqual(ERROR_COLOR, ColorOfLine(setUp, line)));
			}
		}

		static Game GameOf(CodeEditor editor)
		{
			return (Game)Get(editor, "game");
		}

		static ProgrammablePartFactory FactoryOf(CodeEditor editor)
		{
			return (ProgrammablePartFactory)Get(editor, "programmablePartFactory");
		}

		[Fact]
		public void TypedCodeMarksItsTabAndCompilesAtOnceOnlyWithTheBoxChecked()
		{
			using (CodeEditor editor = new CodeEditor())
			{
				TextEditorControl update = Tab(editor, 1);
				IProgrammablePart before = FactoryOf(editor).CurrentProgrammablePart;

				// With the box unchecked, an edit only adds a star to the tab title and keeps the
				// old part.
				Find<CheckBox>(editor, "checkBoxAutoCompile").Checked = false;
				update.Text = update.Text.Replace("MovePlayer(2.0", "MovePlayer(4.0");
				Assert.Equal("Update*", update.Parent.Text);
				Assert.Same(before, FactoryOf(editor).CurrentProgrammablePart);

				Find<CheckBox>(editor, "checkBoxAutoCompile").Checked = true;
				// This edit fails to compile while the one at 1181, which differs only in that
				// name, succeeds. With the box checked the star still goes, the old part stays and
				// the fifth line is marked.
				update.Text = update.Text.Replace("IsPlayerStanding)", "not IsJumping or IsPlayerStanding)");
				Assert.Equal("Update", update.Parent.Text);
				Assert.Same(before, FactoryOf(editor).CurrentProgrammablePart);
				Assert.Equal(ERROR_COLOR, ColorOfLine(update, 4));

				update.Text = update.Text.Replace("not IsJumping", "not IsPlayerJumping");
				Assert.NotSame(before, FactoryOf(editor).CurrentProgrammablePart);
				Assert.NotEqual(ERROR_COLOR, ColorOfLine(update, 4));
			}
		}

		[Fact]
		public void ACompileErrorShowsInTheGameAndCorrectCodeRunsWhenThePanelTakesFocus()
		{
			// Not in a using block, since RunShown closes the form itself.
			CodeEditor editor = new CodeEditor();
			TextEditorControl update = Tab(editor, 1);
			string original = update.Text;
			RunShown(editor,
				() => update.Text = original.Replace("ApplyGravityY(gravity);", "ApplyGravityY(gravity)"),
				() => Assert.True(GameOf(editor).HasCompileErrors),
				() =>
				{
					Find<CheckBox>(editor, "checkBoxAutoCompile").Checked = false;
					update.Text = original.Replace("ApplyGravityY(gravity);", "ApplyGravityY(-gravity);");
					// With the box unchecked nothing compiles on typing, so the compiled part,
					// cleared errors and starless title checked in the next step can only come
					// from the panel taking focus.
					Find<SelectablePanel>(editor, "panelGame").Focus();
				},
				() =>
				{
					Game game = GameOf(editor);
					Assert.False(game.HasCompileErrors);
					Assert.True(game.Focus);
					Assert.Same(FactoryOf(editor).CurrentProgrammablePart, Get(State(game), "programmablePart"));
					Assert.Equal("Update", update.Parent.Text);
				});
		}

		[Fact]
		public void RestartCompilesModifiedCodeElseRestartsAndFocusesTheGame()
		{
			CodeEditor editor = new CodeEditor();
			// With the box unchecked, the SetUp edit at 1228 stays uncompiled until Restart is
			// clicked.
			Find<CheckBox>(editor, "checkBoxAutoCompile").Checked = false;
			Button restart = Find<Button>(editor, "buttonRestart");
			IProgrammablePart compiled = FactoryOf(editor).CurrentProgrammablePart;
			PlayState state = null;
			RunShown(editor,
				() => state = State(GameOf(editor)),
				() => restart.PerformClick(),
				() =>
				{
					Assert.True(Find<SelectablePanel>(editor, "panelGame").Focused);
					Assert.Same(compiled, FactoryOf(editor).CurrentProgrammablePart);
					// Unchanged code is not compiled again, yet Restart gives a new play state and
					// focuses the panel.
					Assert.NotSame(state, State(GameOf(editor)));
					Tab(editor, 0).Text = Tab(editor, 0).Text.Replace("-7.0", "-3.0");
					restart.PerformClick();
				},
				() =>
				{
					Assert.NotSame(compiled, FactoryOf(editor).CurrentProgrammablePart);
					Assert.Same(FactoryOf(editor).CurrentProgrammablePart, Get(State(GameOf(editor)), "programmablePart"));
				});
		}

		[Fact]
		public void ResetLoadsTheOriginalPartsAndRestartsWithThem()
		{
			CodeEditor editor = new CodeEditor();
			TextEditorControl update = Tab(editor, 1);
			string original = update.Text;
			IProgrammablePart edited = null;
			RunShown(editor,
				() =>
				{
					update.Text = original.Replace("JumpWithSpeed(7.0)", "JumpWithSpeed(14.0)");
					edited = FactoryOf(editor).CurrentProgrammablePart;
					Find<Button>(editor, "buttonReset").PerformClick();
				},
				() =>
				{
					Assert.Equal(original, update.Text);
					// Reset compiles the original text anew, so the part differs from the edited
					// one although the text is back to the original.
					Assert.NotSame(edited, FactoryOf(editor).CurrentProgrammablePart);
					Assert.Same(FactoryOf(editor).CurrentProgrammablePart, Get(State(GameOf(editor)), "programmablePart"));
				});
		}

		[Fact]
		public void UndoAndRedoActOnTheCurrentTab()
		{
			CodeEditor editor = new CodeEditor();
			TextArea update = Tab(editor, 1).ActiveTextAreaControl.TextArea;
			string original = update.Text;
			// Focusing the Update text area first makes it the current tab the Undo and Redo
			// buttons act on.
			RunShown(editor,
				() => update.Focus(),
				() =>
				{
					update.Select(update.TextLength, 0);
					// Inserted as one selection change at the end, so a single Undo removes it and
					// a single Redo restores it.
					update.SelectedText = "\nApplyGravityY(gravity);";
					Find<Button>(editor, "buttonUndo").PerformClick();
					Assert.Equal(original, update.Text);
					Find<Button>(editor, "buttonRedo").PerformClick();
					Assert.Equal(original + "\nApplyGravityY(gravity);", update.Text);
				});
		}

		[Fact]
		public void LeavingThePanelShowsTheOverlayAndRestartsTheLevel()
		{
			CodeEditor editor = new CodeEditor();
			PlayState state = null;
			RunShown(editor,
				() => Find<SelectablePanel>(editor, "panelGame").Focus(),
				() =>
				{
					Assert.True(GameOf(editor).Focus);
					state = State(GameOf(editor));
					// Moving focus to a button takes it from the panel; the next step expects the
					// game to lose focus and have a new play state.
					Find<Button>(editor, "buttonUndo").Focus();
				},
				() =>
				{
					Assert.False(GameOf(editor).Focus);
					Assert.NotSame(state, State(GameOf(editor)));
				});
		}

		[Fact]
		public void TheSoundBoxSwitchesSoundsAndIsReadAgainAtTheNextStart()
		{
			using (CodeEditor editor = new CodeEditor())
			{
				// Unchecking the box turns off sounds in the SoundManager singleton.
				Find<CheckBox>(editor, "checkBoxSound").Checked = false;
				Assert.False(SoundManager.Instance.SoundActive);
			}
			try
			{
				// A second editor reads the saved soundConfig, so its box starts unchecked. The
				// finally block turns sound back on for later tests, and 1319 checks that this
				// setting was saved too.
				using (CodeEditor editor = new CodeEditor())
				{
					Assert.False(Find<CheckBox>(editor, "checkBoxSound").Checked);
					Assert.False((bool)Get(SerializationHelper.DeserializeObject("soundConfig"), "SoundActive"));
				}
			}
			finally
			{
				SoundManager.Instance.SoundActive = true;
			}
			Assert.True((bool)Get(SerializationHelper.DeserializeObject("soundConfig"), "SoundActive"));
		}

		[Fact]
		public void ClosingTheFormEndsTheGameLoop()
		{
			CodeEditor editor = new CodeEditor();
			Game game = null;
			// The only step captures the game; once RunShown closes the form and Application.Run
			// returns, the game window must be closed.
			RunShown(editor, () => game = GameOf(editor));
			Assert.False(game.Window.IsOpen());
		}
	}
}
