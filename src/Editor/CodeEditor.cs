using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;

using StarCoder.Main;
using StarCoder.Main.States.Play;
using StarCoder.Main.Sound;

namespace StarCoder.Editor
{
	public class CodeEditor : Form
	{
		private const string REPLACE_MARKER = "<REPLACE_MARKER>";
		private const string FONT_FILE_NAME = "consola.ttf";
		/// <summary>
		/// The tab index selected at startup, so the file must contain at least two marked parts.
		/// </summary>
		private const int PART_INDEX_UPDATE = 1;
		private const string MODIFIED_POSTFIX = "*";

		protected static readonly Color ERROR_COLOR = Color.OrangeRed;

		private List<EditablePart> editableParts;
		private Game game;
		private ProgrammablePartFactory programmablePartFactory;
		private ITextEditorProperties editorSettings;
		private System.Drawing.Text.PrivateFontCollection fonts;
		private string fullProgrammablePartSource;
		private TextEditorControl currentEditor;
		private Dictionary<string, string> originalToEditablePartReplacementStrings;
		private bool loading;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.Button buttonUndo;
		private System.Windows.Forms.Button buttonRedo;
		private SelectablePanel panelGame;
		private System.Windows.Forms.Button buttonRestart;
		private System.Windows.Forms.CheckBox checkBoxAutoCompile;
		private System.Windows.Forms.TabControl tabControlEditors;
		private System.Windows.Forms.CheckBox checkBoxSound;

		public CodeEditor()
		{
			this.InitializeComponent();

			this.fonts = new System.Drawing.Text.PrivateFontCollection();
			this.fonts.AddFontFile(Path.Combine(Constants.FOLDER_FONTS, FONT_FILE_NAME));

			this.programmablePartFactory = new ProgrammablePartFactory();
			this.editableParts = new List<EditablePart>();

			// We are not allowed to use "!" (NOT), but "not", since "!" is C# specific and we rather present it as plain, original English.
			this.originalToEditablePartReplacementStrings = new Dictionary<string, string>();
			// Keys are the C# form and values the form shown in the editor. Both conversions
			// iterate this dictionary, so its insertion order decides the rewrite order.
			this.originalToEditablePartReplacementStrings.Add(" && ", " and "); // OR  is now allowed, since it is interpreted with .NET variables, due to assignment.
			this.originalToEditablePartReplacementStrings.Add(" || ", " or ");
			this.originalToEditablePartReplacementStrings.Add("!", "not ");

			this.Reset(false);

			this.SetEditorSettings();
			this.SetStartingEditorTabPage(PART_INDEX_UPDATE);

			// The game loop runs in this handler and never returns, so it starts once the form is
			// shown: Mono maps a form only after Load has returned.
			this.Shown += this.CodeEditor_Shown;
			this.FormClosing += this.CodeEditor_FormClosing;
			this.Closed += this.CodeEditor_Closed;

			this.checkBoxSound.Checked = SoundManager.Instance.SoundActive;
		}

		private void SetStartingEditorTabPage(int i)
		{
			this.tabControlEditors.SelectTab(i);
		}

		#region General

		// Called once the form is shown. We have to load the game later, because
		// otherwise one would have to wait for all the stuff to be loaded on starting the program.
		// One has to see the console and the panel for the game. 
		// The game content is loaded at the most end, as an act to enlarge the chance of the console already
		// appearing.
		private void CodeEditor_Shown(object sender, EventArgs e)
		{
			this.Show();
			this.Focus();

			this.game = new Game(this.panelGame.Handle, this.programmablePartFactory.CurrentProgrammablePart);

			// Beware: Game has not got a "LostFocus" event, because if this would be raised, then all "Restart" events within it would fail,
			// since the game does spontaneously lose focus every time a "Restart" is called.
			// Therefore, the "LostFocus" is called externally (here, and in CodeEditor_Closed.)
			this.panelGame.GotFocus += this.panelGame_GotFocus;
			this.panelGame.LostFocus += this.panelGame_LostFocus;

			// The form is shown and focused first, so it appears before the game loop takes over.
			this.game.Run();
			this.Close();
		}

		private void Reset(bool focusWhenRestarting)
		{
			this.LoadDocument(Constants.PATH_TO_PROGRAMMABLE_FILE);

			this.Compile(focusWhenRestarting);
		}

		private void Compile(bool focusWhenRestarting)
		{
			// we don't want to compile any renewed code while we are loading it.
			if (this.loading == true)
				return;

			// if nothing changed, then we don't need to compile.
			if (this.IsAnyEditorModified == false)
			{
				// Unmodified code restarts with the last compiled part, which after a failed
				// compile is whatever the factory still holds.
				this.Restart(focusWhenRestarting);
				return;
			}


			// Flags are cleared before compiling, so a failed compile also shows tabs as
			// unmodified. IsAnyEditorModified then sends later Compile calls straight to Restart
			// until another edit.
			foreach (EditablePart part in this.editableParts)
			{
				this.SetModifiedFlag(part.editor, false);
			}


			string editedSource = this.fullProgrammablePartSource;
			for (int i = 0; i < this.editableParts.Count; ++i)
			{
				// Each part's text replaces its own numbered marker, so part i must be the i-th
				// marked section found by LoadDocument. A marker like "<REPLACE_MARKER>1" is also
				// a prefix of "<REPLACE_MARKER>10", so with ten or more parts the lower index is
				// replaced first and eats the start of the longer marker.
				editedSource = editedSource.Replace(REPLACE_MARKER + i, this.editableParts[i].editor.Text);
			}

			// We use "not" and "and", but these are not allowed by the Assembly system on runtime.
			// Therefore, we have to convert all editable parts to their true equivalents, pretending "!" to be "not",
			// and "&&" to be "and", and so on. OR is allowed, due to Assgment-Problems.
			editedSource = this.ConvertEditedCodeToOriginalCode(editedSource);

			// "CodeGenerator gallery CodeCompileUnit" can be helpful to generate strings that can be inserted as code parts quick and easy.
			bool compilationSuccessful = this.programmablePartFactory.Compile(editedSource);

			// The game is null during the first Reset in the constructor, because it is created
			// only in CodeEditor_Shown.
			if (this.game != null)
				this.game.HasCompileErrors = !compilationSuccessful;


			this.MarkErrors();

			if (compilationSuccessful == true)
				this.Restart(focusWhenRestarting);
		}

		// Improved error-location-marking.
		// Old version had a problem: In Visual Studio, syntax errors were often marked on the next occurring line, because of the missing semi-colon at the correct row.
		// Furthermore, the location was not complete, but only 1 character wide.
		// The new version does not have these problems.
		private void MarkErrors()
		{
			// flags are for preventing a crash after pressing "enter" at the end of the last line.
			bool isFirstPart = true;
			for (int i = 0; i < this.editableParts.Count; ++i)
			{
				EditablePart part = this.editableParts[i];

				// int.MaxValue for the last part, so trailing errors past its text are clamped
				// onto its final line and never skipped.
				int programmablePartEndIndex = int.MaxValue;
				if (i + 1 < this.editableParts.Count)
					programmablePartEndIndex = this.editableParts[i + 1].programmablePartStartIndex;

				TextEditorControl currentEditor = part.editor;
				int programmablePartStartIndex = part.programmablePartStartIndex;

				// remove all current markings
				currentEditor.Document.MarkerStrategy.RemoveAll(marker => marker.Color == ERROR_COLOR);

				// if no errors, then continue.
				if (this.programmablePartFactory.Errors.Count <= 0)
					continue;

				// Mark errors
				string[] lines = currentEditor.Text.Split('\n');

				// get index of first non-empty line
				int firstNonEmptyLine = 0;
				// Stops at lines.Length, and the fallback below keeps the index at the last line
				// when all lines are empty. Split always returns at least one element, so the
				// fallback is never negative.
				while (firstNonEmptyLine < lines.Length && lines[firstNonEmptyLine].Length <= 0)
					firstNonEmptyLine++;

				if (firstNonEmptyLine >= lines.Length)
					firstNonEmptyLine = lines.Length - 1;

				foreach (CompilerError error in this.programmablePartFactory.Errors)
				{
					// skip warnings
					if (error.IsWarning == true)
						continue;

					// error.Line counts lines of the assembled source, and
					// programmablePartStartIndex counts only lines outside the //START and //END
					// tags. The gap between the two is absorbed by the clamping below, not by an
					// exact mapping.
					int lineToMark = error.Line - programmablePartStartIndex;
					int lineIndex = lineToMark - 1;

					// An error line before this part is only pulled onto its first non-empty line
					// for the first part. Later parts skip it, so the error is shown once, not in
					// every tab.
					if (lineIndex < 0)
					{
						if (isFirstPart == false)
							continue;

						lineIndex = firstNonEmptyLine;
					}
					else if (lineIndex < firstNonEmptyLine)
					{
						lineIndex = firstNonEmptyLine;
					}
					else if (lineIndex >= lines.Length)
					{
						// Lines past this part's text but before the next part's start are
						// attributed to this part's last line. Anything further belongs to a later
						// part and is skipped.
						if (lineIndex + programmablePartStartIndex >= programmablePartEndIndex)
							continue;

						lineIndex = lines.Length - 1;
					}

					// skip back all empty lines. Needs patching, because errors on empty lines were skipped otherwise.
					while (lines[lineIndex].Length == 0 && lineIndex > firstNonEmptyLine)
						lineIndex--;

					// set start point and length
					int startIndex = 0;
					int length = lines[lineIndex].Length;

					for (int i2 = 0; i2 < lineIndex; ++i2)
					{
						// The +1 accounts for the '\n' removed by Split. For lines "ab" and "cde",
						// line 1 starts at offset 3.
						startIndex += lines[i2].Length + 1;
					}

					TextMarker marker = new TextMarker(startIndex, length, TextMarkerType.SolidBlock, ERROR_COLOR);
					marker.ToolTip = error.ErrorText;
					currentEditor.Document.MarkerStrategy.AddMarker(marker);
				}

				// Only cleared after the first part has been handled, including when there are no
				// errors, because the loop continues before this point in that case.
				isFirstPart = false;
			}

			this.tabControlEditors.Refresh();
		}

		private void Restart(bool focus)
		{
			if (this.game == null)
				return;

			this.game.Restart(this.programmablePartFactory.CurrentProgrammablePart);

			if (focus == true)
				this.panelGame.Focus();
		}

		// Under Mono, a form that closes inside the game loop never ends Application.Run, so the
		// close only ends the game loop, and CodeEditor_Shown closes the form after it.
		private void CodeEditor_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.game != null && this.game.Window.IsOpen())
			{
				e.Cancel = true;
				this.game.Window.Close();
			}
		}

		// Closing the underlying game (window) if it is not closed allready.
		private void CodeEditor_Closed(object sender, EventArgs e)
		{
			// Assumes Shown has run. If the form closes before it is shown, game is null.
			this.game.Window.Close();
		}

		#endregion

		#region EditorStuff

		private void SetEditorSettings()
		{
		}


		private TextEditorControl AddNewTextEditor(string title)
		{
			TabPage tabPage = new TabPage(title);

			TextEditorControl editor = new TextEditorControl();
			editor.Font = new System.Drawing.Font(this.fonts.Families[0], 9f);
			editor.Document.HighlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategyForFile("test.cs");
			editor.Dock = DockStyle.Fill;
			editor.IsReadOnly = false;
			// Every text change, including programmatic loads, marks the tab modified and may
			// compile.
			editor.Document.DocumentChanged += (sender, e) => { this.DocumentChanged(editor); };
			editor.ConvertTabsToSpaces = false;
			// The horizontal scrollbar is removed, and the text area is docked left with the
			// vertical bar on the right.
			editor.ActiveTextAreaControl.Controls.Remove(editor.ActiveTextAreaControl.HScrollBar);
			editor.ActiveTextAreaControl.TextArea.Dock = DockStyle.Left;
			editor.ActiveTextAreaControl.VScrollBar.Dock = DockStyle.Right;

			// Focus is moved with BeginInvoke, so it runs after the tab switch has finished.
			// Setting it directly during Enter could be overridden by the switch.
			tabPage.Enter += (sender, e) =>
				{
					TabPage enteredPage = (TabPage)sender;
					enteredPage.BeginInvoke(new Action<TabPage>(
						(TabPage p) =>
						{
							p.Controls[0].Focus();
						}),
						new object[] { enteredPage });
					this.currentEditor = (TextEditorControl)enteredPage.Controls[0];
				};

			tabPage.Controls.Add(editor);
			this.tabControlEditors.Controls.Add(tabPage);

			// The first editor's properties object is shared by all later editors, so settings
			// changed on one apply to all.
			if (this.editorSettings == null)
				this.editorSettings = editor.TextEditorProperties;
            else
				editor.TextEditorProperties = this.editorSettings;

			if (this.currentEditor == null)
				this.currentEditor = editor;

			return editor;
		}


		#endregion

		#region document stuff

		private void DocumentChanged(TextEditorControl editor)
		{
			this.SetModifiedFlag(editor, true);

			if (this.checkBoxAutoCompile.Checked)
				this.Compile(false);
		}

		private bool IsAnyEditorModified
		{
			get
			{
				return this.editableParts.Any(part => IsModified(part.editor));
			}
		}

		private bool IsModified(TextEditorControl editor)
		{
			// The modified state is kept only as a trailing "*" on the tab title, so titles must
			// not end in "*" on their own.
			return editor.Parent.Text.EndsWith(MODIFIED_POSTFIX);
		}

		private void SetModifiedFlag(TextEditorControl editor, bool flag)
		{
			if (IsModified(editor) != flag)
			{
				Control tabPage = editor.Parent;
				if (IsModified(editor))
				{
					// Strips exactly the one postfix character.
					tabPage.Text = tabPage.Text.Substring(0, tabPage.Text.Length - 1);
				}
				else
				{
					tabPage.Text = tabPage.Text + MODIFIED_POSTFIX;
				}
			}
		}

		/// <summary>
		/// LoadDocument changes code within editor panes, skipping
		/// refresh while this happens as an EventHandler
		/// 
		/// LoadDocument is called when StarCoder loads, and when the Reset-Button is clicked.
		/// </summary>
		private void LoadDocument(string filename)
		{
			// turn off refresh for undoable action. I do not know, if this is used at this position.
			this.loading = true;


			// Read string
			string[] lines = File.ReadAllLines(filename);
			this.fullProgrammablePartSource = "";
			string start = "//START:";
			string end = "//END";

			// Scan lines for start and end tags.
			// store in lines in separate List
			List<string> startPoints = new List<string>();
			List<List<string>> parts = new List<List<string>>();
			List<int> partsLineStartIndices = new List<int>();
			bool isInPart = false;

			int currentLineIndex = 0;
			foreach (string line in lines)
			{
				// If we go into a marked editable parts, we set bool, add a dummy-string into the total source, put the marked string name to a list and add a list for the part there.
				// We repeat this, when we leave the marked part, but we set the bool accordingly.
				if (line.Contains(start) == true)
				{
					isInPart = true;

					// The marker takes the tagged line's place in fullProgrammablePartSource, and
					// parts.Count is the index Compile later substitutes.
					this.fullProgrammablePartSource += REPLACE_MARKER + parts.Count + "\n";

					// get string in file
					int startIndex = line.IndexOf(start) + start.Length;
					string startPoint = line.Substring(startIndex).Trim();

					startPoints.Add(startPoint);
					parts.Add(new List<string>());
					// The index counts only lines outside tags plus content lines. Tag lines are
					// never counted, because the increment is in the else branch.
					partsLineStartIndices.Add(currentLineIndex);
				}
				else if (line.Contains(end) == true)
				{
					isInPart = false;
				}
				else
				{
					if (isInPart == true)
					{
						// If we are in a marked editable part, We add the string to the part list, and if not we add it to the total string.

						// add line to current part
						parts[parts.Count - 1].Add(line);
					}
					else
					{
						// add line to total
						this.fullProgrammablePartSource += line + "\n";
					}

					++currentLineIndex;
				}

			}


			for (int i = 0; i < parts.Count; ++i)
			{
				List<string> part = parts[i];


				// Remove common indention, for better viewing and editing
				// if all(lines.startWith("    ")) then 
				// Here it is exactly the same as in ProgrammablePart.cs, which reads the same part, but doesn't care for this conversion.
				bool allHaveSpaces = true;
				// Strips one leading character per pass while every non-empty line starts with a
				// space or a tab. This removes the common indentation, and empty lines are ignored. A part
				// with no non-empty lines has nothing to strip.
				while (part.Exists(line => line.Length > 0))
				{
					foreach (string line in part)
					{
						if (line.Length > 0 && line.StartsWith(" ") == false && line.StartsWith("\t") == false)
						{
							allHaveSpaces = false;
							break;
						}
					}

					if (allHaveSpaces == false)
						break;

					// Here the common indention is removed.
					for (int i2 = 0; i2 < part.Count; ++i2)
					{
						string line = part[i2];
						if (line.Length != 0)
							part[i2] = line.Substring(1, line.Length - 1);
					}
				}


				// re-generate editable part, meaning, concat parts
				string programmablePart = "";
				foreach (string line in part)
				{
					programmablePart += line + "\n";
				}
				// Drops the final '\n'. A part with no lines joins to "" and has none.
				if (programmablePart.Length > 0)
					programmablePart = programmablePart.Substring(0, programmablePart.Length - 1);


				// create EditablePart and Editor.
				EditablePart editablePart = null;
				// On Reset the existing editors are reused by index. Only a part beyond the
				// current count gets a new tab, so the file's part order must stay stable.
				if (i >= this.editableParts.Count)
				{
					editablePart = new EditablePart();
					this.editableParts.Add(editablePart);

					editablePart.editor = this.AddNewTextEditor(startPoints[i]);
				}
				else
				{
					editablePart = this.editableParts[i];


					// Editor has been set up allready.
				}


				// Converting indention for better viewing and to have nice code.
				// Replaces 4 subsequent spaces into tab.
				Regex r = new Regex("([\n\t]) {4}");
				while (r.IsMatch(programmablePart))
				{
					programmablePart = r.Replace(programmablePart, "$1\t");
				}

				programmablePart = this.ConvertOriginalCodeToEditableCode(programmablePart);

				editablePart.editor.Text = programmablePart;


				// Store the line-number in which the code of the editable part starts, for error marking.
				editablePart.programmablePartStartIndex = partsLineStartIndices[i];
			}

			this.loading = false;
		}


		private string ConvertOriginalCodeToEditableCode(string original)
		{
			foreach (KeyValuePair<string, string> pair in this.originalToEditablePartReplacementStrings)
			{
				// Applied in insertion order, so " && " and " || " are rewritten before "!". A
				// "!=" in the source also becomes "not =", and ConvertEditedCodeToOriginalCode
				// turns it back.
				original = original.Replace(pair.Key, pair.Value);
			}

			return original;
		}


		private string ConvertEditedCodeToOriginalCode(string editedCode)
		{
			foreach (KeyValuePair<string, string> pair in this.originalToEditablePartReplacementStrings)
			{
				// Reverses the load-time mapping by turning each replacement back into its key, in
				// dictionary order. Any "not " the player writes becomes "!", and any " and "
				// becomes " && ", including inside string literals and identifiers.
				editedCode = editedCode.Replace(pair.Value, pair.Key);
			}

			return editedCode;
		}

		#endregion

		#region Buttons and stuff

		private void panelGame_GotFocus(object sender, EventArgs e)
		{
			// Focusing the game compiles any pending edits first, so the game runs current code.
			this.Compile(false); // recompile here, due to changed check on "&&"
			this.game.Focus = true;
		}

		private void panelGame_LostFocus(object sender, EventArgs e)
		{
			this.game.Focus = false;
			// Leaving the panel restarts the game, so play always resumes from a fresh state.
			this.Restart(false);
		}

		private void buttonUndo_Click(object sender, EventArgs e)
		{
			this.currentEditor.Undo();
		}

		private void buttonRedo_Click(object sender, EventArgs e)
		{
			this.currentEditor.Redo();
		}

		private void buttonRestart_Click(object sender, EventArgs e)
		{
			// Compile also restarts the game on success, so unmodified code only needs Restart.
			if (this.IsAnyEditorModified == true)
				this.Compile(true);
			else
				this.Restart(true);
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			this.Reset(false);
		}

		private void checkBoxSound_CheckedChanged(object sender, EventArgs e)
		{
			SoundManager.Instance.SoundActive = this.checkBoxSound.Checked;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CodeEditor));
			this.buttonReset = new System.Windows.Forms.Button();
			this.buttonUndo = new System.Windows.Forms.Button();
			this.buttonRedo = new System.Windows.Forms.Button();
			this.buttonRestart = new System.Windows.Forms.Button();
			this.checkBoxAutoCompile = new System.Windows.Forms.CheckBox();
			this.tabControlEditors = new System.Windows.Forms.TabControl();
			this.panelGame = new SelectablePanel();
			this.checkBoxSound = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// buttonReset
			// 
			this.buttonReset.Location = new System.Drawing.Point(1002, 589);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(75, 23);
			this.buttonReset.TabIndex = 2;
			this.buttonReset.Text = "Reset";
			this.buttonReset.UseVisualStyleBackColor = true;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// buttonUndo
			// 
			this.buttonUndo.Location = new System.Drawing.Point(832, 589);
			this.buttonUndo.Name = "buttonUndo";
			this.buttonUndo.Size = new System.Drawing.Size(75, 23);
			this.buttonUndo.TabIndex = 3;
			this.buttonUndo.Text = "Undo";
			this.buttonUndo.UseVisualStyleBackColor = true;
			this.buttonUndo.Click += new System.EventHandler(this.buttonUndo_Click);
			// 
			// buttonRedo
			// 
			this.buttonRedo.Location = new System.Drawing.Point(913, 589);
			this.buttonRedo.Name = "buttonRedo";
			this.buttonRedo.Size = new System.Drawing.Size(75, 23);
			this.buttonRedo.TabIndex = 4;
			this.buttonRedo.Text = "Redo";
			this.buttonRedo.UseVisualStyleBackColor = true;
			this.buttonRedo.Click += new System.EventHandler(this.buttonRedo_Click);
			// 
			// buttonRestart
			// 
			this.buttonRestart.Location = new System.Drawing.Point(518, 589);
			this.buttonRestart.Name = "buttonRestart";
			this.buttonRestart.Size = new System.Drawing.Size(75, 23);
			this.buttonRestart.TabIndex = 5;
			this.buttonRestart.Text = "Restart";
			this.buttonRestart.UseVisualStyleBackColor = true;
			this.buttonRestart.Click += new System.EventHandler(this.buttonRestart_Click);
			// 
			// checkBoxAutoCompile
			// 
			this.checkBoxAutoCompile.AutoSize = true;
			this.checkBoxAutoCompile.Checked = true;
			this.checkBoxAutoCompile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAutoCompile.Location = new System.Drawing.Point(599, 593);
			this.checkBoxAutoCompile.Name = "checkBoxAutoCompile";
			this.checkBoxAutoCompile.Size = new System.Drawing.Size(159, 17);
			this.checkBoxAutoCompile.TabIndex = 6;
			this.checkBoxAutoCompile.Text = "Check for errors while typing";
			this.checkBoxAutoCompile.UseVisualStyleBackColor = true;
			// 
			// tabControlEditors
			// 
			this.tabControlEditors.Location = new System.Drawing.Point(518, 12);
			this.tabControlEditors.Name = "tabControlEditors";
			this.tabControlEditors.SelectedIndex = 0;
			this.tabControlEditors.Size = new System.Drawing.Size(559, 571);
			this.tabControlEditors.TabIndex = 0;
			// 
			// panelGame
			// 
			this.panelGame.Location = new System.Drawing.Point(12, 12);
			this.panelGame.Name = "panelGame";
			this.panelGame.Size = new System.Drawing.Size(500, 600);
			this.panelGame.TabIndex = 1;
			// 
			// checkBoxSound
			// 
			this.checkBoxSound.AutoSize = true;
			this.checkBoxSound.Checked = true;
			this.checkBoxSound.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSound.Location = new System.Drawing.Point(764, 593);
			this.checkBoxSound.Name = "checkBoxSound";
			this.checkBoxSound.Size = new System.Drawing.Size(57, 17);
			this.checkBoxSound.TabIndex = 7;
			this.checkBoxSound.Text = "Sound";
			this.checkBoxSound.UseVisualStyleBackColor = true;
			this.checkBoxSound.CheckedChanged += new System.EventHandler(this.checkBoxSound_CheckedChanged);
			// 
			// CodeEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(1089, 624);
			this.Controls.Add(this.checkBoxSound);
			this.Controls.Add(this.tabControlEditors);
			this.Controls.Add(this.checkBoxAutoCompile);
			this.Controls.Add(this.buttonRestart);
			this.Controls.Add(this.panelGame);
			this.Controls.Add(this.buttonRedo);
			this.Controls.Add(this.buttonUndo);
			this.Controls.Add(this.buttonReset);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "CodeEditor";
			this.Text = "StarCoder";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private class EditablePart
		{
			public TextEditorControl editor;
			public int programmablePartStartIndex;
		}
	}
}
