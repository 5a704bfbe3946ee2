// Stand-in for SFML.Net 2's graphics module (sfmlnet-graphics-2): only the members StarCoder calls,
// written from the CSFML 2.5 headers and drawn by Debian's libcsfml-graphics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SFML.Window;
using Control = System.Windows.Forms.Control;
using Keys = System.Windows.Forms.Keys;

namespace SFML.Graphics
{
	/// <summary>
	/// Each draw call casts its target to RenderWindow, so only a RenderWindow works as a target
	/// here. In SFML.Net, a sprite or text can draw on any RenderTarget, RenderTexture included.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Color
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color(byte red, byte green, byte blue) : this(red, green, blue, 255)
		{
		}

		public Color(byte red, byte green, byte blue, byte alpha)
		{
			R = red;
			G = green;
			B = blue;
			A = alpha;
		}

		public static readonly Color Black = new Color(0, 0, 0);
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct FloatRect
	{
		public float Left;
		public float Top;
		public float Width;
		public float Height;

		public FloatRect(float left, float top, float width, float height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// True when the two rects share an area; rects that only touch at an edge do not.
		/// </summary>
		public bool Intersects(FloatRect other)
		{
			return Left < other.Left + other.Width && other.Left < Left + Width
				&& Top < other.Top + other.Height && other.Top < Top + Height;
		}
	}

	public struct IntRect
	{
		public int Left;
		public int Top;
		public int Width;
		public int Height;

		public IntRect(int left, int top, int width, int height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}
	}

	public interface Drawable
	{
		void Draw(RenderTarget target);
	}

	public interface RenderTarget
	{
		void Draw(Drawable drawable);
	}

	public class RenderWindow : RenderTarget
	{
		internal IntPtr CPointer;
		readonly Queue<EventArgs> inputEvents = new Queue<EventArgs>();
		bool keyRepeatEnabled = true;
		Keys heldKey;

		public event EventHandler Closed;
		public event EventHandler<KeyEventArgs> KeyPressed;
		public event EventHandler<MouseButtonEventArgs> MouseButtonPressed;

		public RenderWindow(IntPtr handle, ContextSettings settings)
		{
			CPointer = sfRenderWindow_createFromHandle(handle, ref settings);

			// SFML gets no input events for a window that Mono's WinForms already owns, so key and
			// mouse presses are taken from the control behind the handle and raised by
			// DispatchEvents.
			Control control = Control.FromHandle(handle);
			if (control != null)
			{
				control.KeyDown += (sender, e) =>
				{
					// A held key repeats KeyDown; those repeats count only with key repeat enabled.
					if (keyRepeatEnabled || e.KeyCode != heldKey)
						inputEvents.Enqueue(new KeyEventArgs(ToKey(e.KeyCode)));
					heldKey = e.KeyCode;
				};
				control.KeyUp += (sender, e) => heldKey = Keys.None;
				// Each press queues an event with no button or position, unlike SFML.Net, whose
				// MouseButtonEventArgs carries Button, X and Y.
				control.MouseDown += (sender, e) => inputEvents.Enqueue(new MouseButtonEventArgs());
			}
		}

		/// <summary>
		/// Only these five keys are mapped; any other key gives Unknown, unlike SFML.Net, which
		/// maps the whole keyboard.
		/// </summary>
		static Keyboard.Key ToKey(Keys key)
		{
			switch (key)
			{
				case Keys.Space: return Keyboard.Key.Space;
				case Keys.Left: return Keyboard.Key.Left;
				case Keys.Right: return Keyboard.Key.Right;
				case Keys.Up: return Keyboard.Key.Up;
				case Keys.Down: return Keyboard.Key.Down;
				default: return Keyboard.Key.Unknown;
			}
		}

		public void SetVerticalSyncEnabled(bool enabled)
		{
			sfRenderWindow_setVerticalSyncEnabled(CPointer, enabled);
		}

		public void SetKeyRepeatEnabled(bool enabled)
		{
			keyRepeatEnabled = enabled;
			sfRenderWindow_setKeyRepeatEnabled(CPointer, enabled);
		}

		public void SetMouseCursorVisible(bool visible)
		{
			sfRenderWindow_setMouseCursorVisible(CPointer, visible);
		}

		public bool IsOpen()
		{
			return sfRenderWindow_isOpen(CPointer);
		}

		public void Close()
		{
			sfRenderWindow_close(CPointer);
		}

		public void DispatchEvents()
		{
			NativeEvent nativeEvent;
			while (sfRenderWindow_pollEvent(CPointer, out nativeEvent))
			{
				// Of the events CSFML polls, only Closed is raised and all others are dropped,
				// unlike SFML.Net, which raises a .NET event for each event type.
				if (nativeEvent.Type == NativeEvent.CLOSED && Closed != null)
					Closed(this, EventArgs.Empty);
			}

			while (inputEvents.Count > 0)
			{
				EventArgs e = inputEvents.Dequeue();
				if (e is KeyEventArgs)
				{
					if (KeyPressed != null)
						KeyPressed(this, (KeyEventArgs)e);
				}
				else if (MouseButtonPressed != null)
					MouseButtonPressed(this, (MouseButtonEventArgs)e);
			}
		}

		public void Draw(Drawable drawable)
		{
			drawable.Draw(this);
		}

		public void Display()
		{
			sfRenderWindow_display(CPointer);
		}

		/// <summary>
		/// CSFML's sfEvent union: its type comes first, the largest member takes 24 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 32)]
		struct NativeEvent
		{
			public const int CLOSED = 0;
			public int Type;
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfRenderWindow_createFromHandle(IntPtr handle, ref ContextSettings settings);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_setVerticalSyncEnabled(IntPtr window, bool enabled);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_setKeyRepeatEnabled(IntPtr window, bool enabled);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_setMouseCursorVisible(IntPtr window, bool show);

		[DllImport("csfml-graphics")]
		static extern bool sfRenderWindow_isOpen(IntPtr window);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_close(IntPtr window);

		[DllImport("csfml-graphics")]
		static extern bool sfRenderWindow_pollEvent(IntPtr window, out NativeEvent nativeEvent);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_display(IntPtr window);
	}

	public class RenderTexture : IDisposable
	{
		IntPtr CPointer;

		public RenderTexture(uint width, uint height)
		{
			CPointer = sfRenderTexture_create(width, height, false);
		}

		public void Clear(Color color)
		{
			sfRenderTexture_clear(CPointer, color);
		}

		/// <summary>
		/// Displays what was drawn first, so the texture holds it when it is read or copied.
		/// </summary>
		public Texture Texture
		{
			get
			{
				sfRenderTexture_display(CPointer);
				return new Texture(sfRenderTexture_getTexture(CPointer), false);
			}
		}

		public void Dispose()
		{
			sfRenderTexture_destroy(CPointer);
			CPointer = IntPtr.Zero;
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfRenderTexture_create(uint width, uint height, bool depthBuffer);

		[DllImport("csfml-graphics")]
		static extern void sfRenderTexture_clear(IntPtr renderTexture, Color color);

		[DllImport("csfml-graphics")]
		static extern void sfRenderTexture_display(IntPtr renderTexture);

		[DllImport("csfml-graphics")]
		static extern IntPtr sfRenderTexture_getTexture(IntPtr renderTexture);

		[DllImport("csfml-graphics")]
		static extern void sfRenderTexture_destroy(IntPtr renderTexture);
	}

	public class Texture
	{
		internal IntPtr CPointer;
		// A render texture's own texture belongs to it and is not destroyed here.
		readonly bool owned;

		public Texture(string filename) : this(sfTexture_createFromFile(filename, IntPtr.Zero), true)
		{
			if (CPointer == IntPtr.Zero)
				throw new IOException("Failed to load texture from file " + filename);
		}

		public Texture(Texture copy) : this(sfTexture_copy(copy.CPointer), true)
		{
		}

		internal Texture(IntPtr cPointer, bool owned)
		{
			CPointer = cPointer;
			this.owned = owned;
		}

		~Texture()
		{
			if (owned && CPointer != IntPtr.Zero)
				sfTexture_destroy(CPointer);
		}

		public Vector2u Size
		{
			get { return sfTexture_getSize(CPointer); }
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfTexture_createFromFile(string filename, IntPtr area);

		[DllImport("csfml-graphics")]
		static extern IntPtr sfTexture_copy(IntPtr texture);

		[DllImport("csfml-graphics")]
		static extern void sfTexture_destroy(IntPtr texture);

		[DllImport("csfml-graphics")]
		static extern Vector2u sfTexture_getSize(IntPtr texture);
	}

	public class Sprite : Drawable
	{
		IntPtr CPointer;
		Vector2f position;
		Vector2f origin;
		float rotation;

		public Sprite(Texture texture)
		{
			CPointer = sfSprite_create();
			Texture = texture;
			sfSprite_setTexture(CPointer, texture.CPointer, true);
		}

		public Texture Texture { get; private set; }

		public Vector2f Position
		{
			get { return position; }
			set { position = value; sfSprite_setPosition(CPointer, value); }
		}

		public Vector2f Origin
		{
			get { return origin; }
			set { origin = value; sfSprite_setOrigin(CPointer, value); }
		}

		public float Rotation
		{
			get { return rotation; }
			set { rotation = value; sfSprite_setRotation(CPointer, value); }
		}

		public void Draw(RenderTarget target)
		{
			sfRenderWindow_drawSprite(((RenderWindow)target).CPointer, CPointer, IntPtr.Zero);
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfSprite_create();

		[DllImport("csfml-graphics")]
		static extern void sfSprite_setTexture(IntPtr sprite, IntPtr texture, bool resetRect);

		[DllImport("csfml-graphics")]
		static extern void sfSprite_setPosition(IntPtr sprite, Vector2f position);

		[DllImport("csfml-graphics")]
		static extern void sfSprite_setOrigin(IntPtr sprite, Vector2f origin);

		[DllImport("csfml-graphics")]
		static extern void sfSprite_setRotation(IntPtr sprite, float angle);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_drawSprite(IntPtr window, IntPtr sprite, IntPtr states);
	}

	public class Font
	{
		internal IntPtr CPointer;

		public Font(string filename)
		{
			CPointer = sfFont_createFromFile(filename);
			if (CPointer == IntPtr.Zero)
				throw new IOException("Failed to load font from file " + filename);
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfFont_createFromFile(string filename);
	}

	public class Text : Drawable
	{
		IntPtr CPointer;
		// Kept so the font lives as long as the text drawn with it.
		Font font;
		Vector2f position;
		string displayedString;
		Color color;

		public Text(string str, Font font, uint characterSize)
		{
			CPointer = sfText_create();
			this.font = font;
			sfText_setFont(CPointer, font.CPointer);
			sfText_setCharacterSize(CPointer, characterSize);
			DisplayedString = str;
		}

		public Vector2f Position
		{
			get { return position; }
			set { position = value; sfText_setPosition(CPointer, value); }
		}

		public string DisplayedString
		{
			get { return displayedString; }
			set { displayedString = value; sfText_setString(CPointer, value); }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; sfText_setFillColor(CPointer, value); }
		}

		public FloatRect GetLocalBounds()
		{
			return sfText_getLocalBounds(CPointer);
		}

		public void Draw(RenderTarget target)
		{
			sfRenderWindow_drawText(((RenderWindow)target).CPointer, CPointer, IntPtr.Zero);
		}

		[DllImport("csfml-graphics")]
		static extern IntPtr sfText_create();

		[DllImport("csfml-graphics")]
		static extern void sfText_setFont(IntPtr text, IntPtr font);

		[DllImport("csfml-graphics")]
		static extern void sfText_setCharacterSize(IntPtr text, uint size);

		[DllImport("csfml-graphics")]
		static extern void sfText_setString(IntPtr text, string str);

		[DllImport("csfml-graphics")]
		static extern void sfText_setPosition(IntPtr text, Vector2f position);

		[DllImport("csfml-graphics")]
		static extern void sfText_setFillColor(IntPtr text, Color color);

		[DllImport("csfml-graphics")]
		static extern FloatRect sfText_getLocalBounds(IntPtr text);

		[DllImport("csfml-graphics")]
		static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, IntPtr states);
	}
}
