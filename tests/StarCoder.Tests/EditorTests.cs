using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using StarCoder.Editor;
using StarCoder.Main.States.Play;
using Xunit;

namespace StarCoder.Tests
{
	public class EditorTests : AppTest
	{
		static readonly Color ERROR_COLOR = Color.OrangeRed;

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
				Assert.Equal(new[] { "SetUp", "Update" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
				Assert.Equal(1, tabs.SelectedIndex);
				Assert.StartsWith("const string LEVEL1 =", Tab(editor, 0).Text);
				Assert.StartsWith("if (IsKeyDown(Keyboard.Key.Left))", Tab(editor, 1).Text);
				ProgrammablePartFactory factory = (ProgrammablePartFactory)Get(editor, "programmablePartFactory");
				Assert.NotSame(typeof(ProgrammablePart).Assembly, factory.CurrentProgrammablePart.GetType().Assembly);
			}
		}

		[Fact]
		public void MarksAnErrorOnItsLineInItsOwnTabOnly()
		{
			using (CodeEditor editor = new CodeEditor())
			{
				TextEditorControl update = Tab(editor, 1);
				string[] lines = update.Text.Split('\n');
				lines[3] = lines[3].Replace("MovePlayer", "MovePlayerFast");
				update.Text = string.Join("\n", lines);

				Assert.Equal(ERROR_COLOR, ColorOfLine(update, 3));
				Assert.NotEqual(ERROR_COLOR, ColorOfLine(update, 2));
				TextEditorControl setUp = Tab(editor, 0);
				Assert.All(Enumerable.Range(0, setUp.Text.Split('\n').Length), line => Assert.NotEqual(ERROR_COLOR, ColorOfLine(setUp, line)));
			}
		}
	}
}
