// Stand-in for ICSharpCode.TextEditor's document classes: only the members StarCoder's CodeEditor
// calls, built on Mono's WinForms RichTextBox. Syntax highlighting is not done: the strategy that
// HighlightingStrategyFactory hands out is kept on the document and not used.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ICSharpCode.TextEditor.Document
{
	public interface IHighlightingStrategy
	{
	}

	public static class HighlightingStrategyFactory
	{
		class UnusedHighlightingStrategy : IHighlightingStrategy
		{
		}

		public static IHighlightingStrategy CreateHighlightingStrategyForFile(string fileName)
		{
			return new UnusedHighlightingStrategy();
		}
	}

	public class DefaultDocument
	{
		public DefaultDocument(TextArea textArea)
		{
			MarkerStrategy = new MarkerStrategy(textArea);
			textArea.TextChanged += (sender, e) =>
			{
				if (DocumentChanged != null)
					DocumentChanged(this, e);
			};
		}

		public IHighlightingStrategy HighlightingStrategy { get; set; }

		public MarkerStrategy MarkerStrategy { get; private set; }

		/// <summary>
		/// Raised on every change of the text, typed or set.
		/// </summary>
		public event EventHandler DocumentChanged;
	}

	public enum TextMarkerType
	{
		SolidBlock
	}

	public class TextMarker
	{
		public TextMarker(int offset, int length, TextMarkerType textMarkerType, Color color)
		{
			Offset = offset;
			Length = length;
			TextMarkerType = textMarkerType;
			Color = color;
		}

		public int Offset { get; private set; }
		public int Length { get; private set; }
		public TextMarkerType TextMarkerType { get; private set; }
		public Color Color { get; private set; }
		public string ToolTip { get; set; }
	}

	/// <summary>
	/// Colours each marker's range and shows its tool tip while the mouse rests on that range.
	/// Mono's RichTextBox draws no background colour, so the range's text takes the colour.
	/// </summary>
	public class MarkerStrategy
	{
		readonly TextArea textArea;
		readonly List<TextMarker> markers = new List<TextMarker>();
		readonly ToolTip toolTip = new ToolTip();
		string shownToolTip;

		public MarkerStrategy(TextArea textArea)
		{
			this.textArea = textArea;
			textArea.MouseMove += (sender, e) =>
			{
				int offset = textArea.GetCharIndexFromPosition(e.Location);
				TextMarker marker = markers.Find(m => m.Offset <= offset && offset < m.Offset + m.Length);
				string text = marker == null ? null : marker.ToolTip;
				if (text != shownToolTip)
				{
					shownToolTip = text;
					toolTip.SetToolTip(textArea, text);
				}
			};
		}

		public void AddMarker(TextMarker marker)
		{
			markers.Add(marker);
			Paint();
		}

		public void RemoveAll(Predicate<TextMarker> match)
		{
			markers.RemoveAll(match);
			Paint();
		}

		/// <summary>
		/// Clears all colouring, then colours the markers' ranges; the caret and selection stay.
		/// </summary>
		void Paint()
		{
			int selectionStart = textArea.SelectionStart;
			int selectionLength = textArea.SelectionLength;
			textArea.SelectAll();
			textArea.SelectionColor = textArea.ForeColor;
			foreach (TextMarker marker in markers)
			{
				textArea.Select(marker.Offset, marker.Length);
				textArea.SelectionColor = marker.Color;
			}
			textArea.Select(selectionStart, selectionLength);
		}
	}
}
