// Stand-in for ICSharpCode.TextEditor's editor control: only the members StarCoder's CodeEditor
// calls, built on Mono's WinForms RichTextBox.
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	/// <summary>
	/// Settings that several editors can share by handing on one object.
	/// </summary>
	public interface ITextEditorProperties
	{
		bool ConvertTabsToSpaces { get; set; }
	}

	class DefaultTextEditorProperties : ITextEditorProperties
	{
		public bool ConvertTabsToSpaces { get; set; }
	}

	public class TextEditorControl : UserControl
	{
		public TextEditorControl()
		{
			ActiveTextAreaControl = new TextAreaControl();
			ActiveTextAreaControl.Dock = DockStyle.Fill;
			Controls.Add(ActiveTextAreaControl);
			Document = new DefaultDocument(ActiveTextAreaControl.TextArea);
			TextEditorProperties = new DefaultTextEditorProperties();
		}

		public TextAreaControl ActiveTextAreaControl { get; private set; }

		public DefaultDocument Document { get; private set; }

		public ITextEditorProperties TextEditorProperties { get; set; }

		public bool ConvertTabsToSpaces
		{
			get { return TextEditorProperties.ConvertTabsToSpaces; }
			set { TextEditorProperties.ConvertTabsToSpaces = value; }
		}

		public bool IsReadOnly
		{
			get { return ActiveTextAreaControl.TextArea.ReadOnly; }
			set { ActiveTextAreaControl.TextArea.ReadOnly = value; }
		}

		public override string Text
		{
			get { return ActiveTextAreaControl.TextArea.Text; }
			set { ActiveTextAreaControl.TextArea.Text = value; }
		}

		/// <summary>
		/// Mono's text boxes cannot measure a font from a PrivateFontCollection (libgdiplus answers
		/// FontFamilyNotFound), so the text area takes the installed font of the same family name.
		/// </summary>
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				ActiveTextAreaControl.TextArea.Font = new Font(value.FontFamily.Name, value.Size, value.Style);
				base.Font = value;
			}
		}

		public void Undo()
		{
			ActiveTextAreaControl.TextArea.Undo();
		}

		public void Redo()
		{
			ActiveTextAreaControl.TextArea.Redo();
		}
	}

	/// <summary>
	/// Holds the text area with its scroll bars; the text area takes the width the vertical bar
	/// leaves, also when it is docked left.
	/// </summary>
	public class TextAreaControl : Panel
	{
		public TextAreaControl()
		{
			TextArea = new TextArea();
			TextArea.Dock = DockStyle.Fill;
			VScrollBar = new VScrollBar();
			VScrollBar.Dock = DockStyle.Right;
			HScrollBar = new HScrollBar();
			HScrollBar.Dock = DockStyle.Bottom;
			Controls.Add(TextArea);
			Controls.Add(VScrollBar);
			Controls.Add(HScrollBar);

			// The vertical bar follows the caret's line, and moving the bar moves the caret there.
			TextArea.SelectionChanged += (sender, e) =>
			{
				VScrollBar.Maximum = TextArea.Lines.Length;
				VScrollBar.Value = TextArea.GetLineFromCharIndex(TextArea.SelectionStart);
			};
			VScrollBar.Scroll += (sender, e) =>
			{
				TextArea.SelectionStart = TextArea.GetFirstCharIndexFromLine(e.NewValue);
				TextArea.ScrollToCaret();
			};
		}

		public TextArea TextArea { get; private set; }

		public VScrollBar VScrollBar { get; private set; }

		public HScrollBar HScrollBar { get; private set; }

		protected override void OnLayout(LayoutEventArgs e)
		{
			TextArea.Width = ClientSize.Width - VScrollBar.Width;
			base.OnLayout(e);
		}
	}

	/// <summary>
	/// Typed tabs stay tab characters, as CodeEditor asks with ConvertTabsToSpaces off.
	/// </summary>
	public class TextArea : RichTextBox
	{
		public TextArea()
		{
			AcceptsTab = true;
			WordWrap = false;
			ScrollBars = RichTextBoxScrollBars.None;
		}
	}
}
