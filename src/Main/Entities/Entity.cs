using System;
using System.Linq;
using SFML.Graphics;
using SFML.Window;

namespace StarCoder.Main.Entities
{
	/// <summary>
	/// A container for a <see cref="Drawable"/> object allowing it to be drawn in layered order.
	/// </summary>
	public abstract class Entity
	{
		/// <summary>
		/// The position of the entity.
		/// </summary>
		protected Vector2f position;

		/// <summary>
		/// The draw layer of the entity, used by <see cref="EntityList{TEntity}"/> to order drawing.
		/// </summary>
		public int _layer;

		/// <summary>
		/// The <see cref="Game"/> which this entity is for.
		/// </summary>
		public Game Game { get; private set; }

		/// <summary>
		/// The position of this <see cref="Entity"/>.
		/// </summary>
		public Vector2f Position { get { return position; } private set { position = value; } }

		/// <summary>
		/// The drawing layer this <see cref="Entity"/> is currently on.
		/// </summary>
		public int Layer
		{
			get { return this._layer; }
			// An entity's layer is the key of its list in the EntityList. Changing it after adding
			// would leave the entity in the wrong bucket, and a later remove would look in the
			// wrong list.
			protected set
			{
				// No changing layers after the entity is added to an EntityList
				if (IsAdded == true)
				{
					throw new InvalidOperationException("You cannot change the layer while the object is in an EntityList.");
				}

				this._layer = value;
			}
		}

		/// <summary>
		/// Whether or not this <see cref="Entity"/> has been added to an <see cref="EntityList{TEntity}"/>
		/// </summary>
		public bool IsAdded { get; private set; }

		/// <summary>
		/// Whether or not this <see cref="Entity"/> has been removed from (or marked for removal from) an <see cref="EntityList{TEntity}"/>.
		/// </summary>
		public bool MarkedForRemoval { get; private set; }

		/// <summary>
		/// Instantiates a new <see cref="Entity"/> at the given position.
		/// </summary>
		protected Entity(Game game, Vector2f position)
		{
			this.Game = game;

			IsAdded = false;

			this.Position = position;
			this._layer = 0;
		}

		/// <summary>
		/// Called when this <see cref="Entity"/> is added to an <see cref="EntityList{TEntity}"/>
		/// </summary>
		public virtual void Added()
		{
			this.IsAdded = true;
		}

		/// <summary>
		/// Called when this <see cref="Entity"/> is removed from an <see cref="EntityList{TEntity}"/>
		/// </summary>
		public virtual void Removed()
		{
			this.IsAdded = false;
		}

		/// <summary>
		/// Called after each frame, updating the <see cref="Entity"/>
		/// </summary>
		/// <param name="elapsedTime">The amount of time which has passed since the last update. This time is in seconds.</param>
		public abstract void Update(float elapsedTime);

		/// <summary>
		/// Draws this <see cref="Entity"/> to the window.
		/// </summary>
		/// <param name="renderTarget">The target to draw to.</param>
		public abstract void Draw(RenderTarget renderTarget);

		/// <summary>
		/// Moves the entity by the specified offset and checks for collisions.
		/// </summary>
		/// <param name="dx">The x offset</param>
		/// <param name="dy">The y offset</param>
		public virtual bool Move(float dx, float dy)
		{
			return this.Set(this.Position.X + dx, this.Position.Y + dy);
		}

		/// <summary>
		/// Sets the position of this entity to the given <see cref="Vector2f"/>
		/// </summary>
		public bool Set(Vector2f vector)
		{
			return this.Set(vector.X, vector.Y);
		}

		/// <summary>
		/// Sets the position of this entity.
		/// </summary>
		/// <param name="x">The new x position.</param>
		/// <param name="y">The new y position.</param>
		public virtual bool Set(float x, float y)
		{
			this.position.X = x;
			this.position.Y = y;

			return true;
		}

		/// <summary>
		/// Marks this <see cref="Entity"/> for removal from its parent.
		/// </summary>
		public void MarkForRemoval()
		{
			this.MarkedForRemoval = true;
		}
	}
}
