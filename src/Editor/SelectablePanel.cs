using System.Windows.Forms;

namespace StarCoder.Editor
{
	/// <summary>
	/// A Panel which is selectable. This is needed for the InputManager to work on the Panel of the SFML window.
	/// </summary>
	public class SelectablePanel : Panel
	{
		public SelectablePanel()
		{
			// Without Selectable, the panel cannot take focus, and the game's key handling on it
			// gets no keystrokes.
			SetStyle(ControlStyles.Selectable, true);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.Focus();
			base.OnMouseDown(e);
		}


		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys would otherwise be used for focus navigation and never reach the panel.
			if (keyData == Keys.Up || keyData == Keys.Down)
			{
				return true;
			}
			if (keyData == Keys.Left || keyData == Keys.Right)
			{
				return true;
			}

			return base.IsInputKey(keyData);
		}
	}
}
