using SFML.Graphics;

namespace StarCoder.Main.Entities
{
	/// <summary>
	/// <see cref="Entity"/> implementation for a displayable <see cref="Drawable"/> object
	/// </summary>
	public class DrawableEntity : Entity
	{
		/// <summary>
		/// The <see cref="SFML.Graphics.Drawable"/> this <see cref="Entity"/> will display.
		/// </summary>
		public Drawable Drawable { get; set; }

		/// <summary>
		/// Flag for whether the graphic is to be displayed at all. True by default; change to false to hide the <see cref="Drawable"/>.
		/// </summary>
		public bool Visible { get; set; }

		/// <summary>
		/// Instantiates a new instance of <see cref="DrawableEntity"/>
		/// </summary>
		/// <param name="drawable">The object to be drawn.</param>
		/// <param name="layer">The layer that the <see cref="Drawable"/> would be drawn on (higher layers drawn after lower ones).</param>
		public DrawableEntity(Drawable drawable, int layer = 0)
			: base(null, new SFML.Window.Vector2f())
		{
			// Game is passed as null, so a DrawableEntity must not use Game.
			this.Drawable = drawable;
			// Set before the entity is added to any list, so the IsAdded check passes.
			this.Layer = layer;
			this.Visible = true;
		}

		/// <summary>
		/// Updates this <see cref="Entity"/>, but does nothing because an <see cref="SFML.Graphics.Drawable"/> is not really an <see cref="Entity"/>.
		/// </summary>
		/// <param name="elapsedTime">The amount of time which has elapsed since the last update.</param>
		public override void Update(float elapsedTime)
		{
			
		}

		/// <summary>
		/// Draws the enclosed <see cref="Drawable"/> object to the <see cref="RenderTarget"/>, if <see cref="Visible"/> is true.
		/// </summary>
		/// <param name="renderTarget">The renderTarget to draw to.</param>
		public override void Draw(RenderTarget renderTarget)
		{
			if (this.Drawable == null || this.Visible == false)
			{
				return;
			}
			else
			{
				renderTarget.Draw(this.Drawable);
			}
		}
	}
}
