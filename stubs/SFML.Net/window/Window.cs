// Stand-in for SFML.Net 2's window module (sfmlnet-window-2): only the members StarCoder calls,
// written from the CSFML 2.5 headers; keyboard state comes from Debian's libcsfml-window.
using System;
using System.Runtime.InteropServices;

namespace SFML.Window
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2f
	{
		public float X;
		public float Y;

		public Vector2f(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2f operator +(Vector2f a, Vector2f b)
		{
			return new Vector2f(a.X + b.X, a.Y + b.Y);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2i
	{
		public int X;
		public int Y;

		public Vector2i(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2u
	{
		public uint X;
		public uint Y;
	}

	/// <summary>
	/// Laid out as CSFML's sfContextSettings; fields left at zero take SFML's defaults.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ContextSettings
	{
		public uint DepthBits;
		public uint StencilBits;
		public uint AntialiasingLevel;
		public uint MajorVersion;
		public uint MinorVersion;
		public uint AttributeFlags;
		public bool SRgbCapable;
	}

	public static class Keyboard
	{
		/// <summary>
		/// The keys the game names, with CSFML's sfKeyCode values.
		/// </summary>
		public enum Key
		{
			Unknown = -1,
			Space = 57,
			Left = 71,
			Right = 72,
			Up = 73,
			Down = 74,
		}

		public static bool IsKeyPressed(Key key)
		{
			return sfKeyboard_isKeyPressed(key);
		}

		[DllImport("csfml-window")]
		static extern bool sfKeyboard_isKeyPressed(Key key);
	}

	public class KeyEventArgs : EventArgs
	{
		public Keyboard.Key Code { get; private set; }

		public KeyEventArgs(Keyboard.Key code)
		{
			Code = code;
		}
	}

	public class MouseButtonEventArgs : EventArgs
	{
	}
}
