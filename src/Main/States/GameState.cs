using SFML.Graphics;
namespace StarCoder.Main.States {
	/// <summary>
	/// Each state has all objects that the game needs, like the physic, graphic and sound objects.
	/// </summary>
	public abstract class GameState {

		/// <summary>
		/// The game object which uses this state
		/// </summary>
		public Game Game { get; private set; }

		/// <summary>
		/// The RenderWindow of the game object. The GameState shortcuts it to be easily accessible.
		/// </summary>
		public RenderWindow Window { get; private set; }

		/// <summary>
		/// Window is captured here, so Game.Window must exist before a state is constructed.
		/// </summary>
		protected GameState(Game game) {
			this.Game = game;
			this.Window = game.Window;
		}

		/// <summary>
		/// Called when transitioning from another state to this one.
		/// Initialize physic objects, sprites and sounds here.
		/// </summary>
		public abstract void SetUp();

		/// <summary>
		/// Called when transitioning from this state to another one.
		/// Dispose of everything that uses significant resources here.
		/// </summary>
		public abstract void TearDown();

		/// <summary>
		/// The update function is called regularly, 60 times per second.
		/// </summary>
		public abstract void Update(float elapsedTime);

		/// <summary>
		/// The draw function is called more often than Update, to produce a smoother animation.
		/// </summary>
		public abstract void Draw();
	}
}
