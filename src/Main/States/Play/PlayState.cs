/*
 * Runs one play session: SetUp creates the background, player, level and overlay, hooks window
 * input, and then hands itself to the programmable part, which loads the level and steers the
 * player each frame. Once PlayerWon is set, updating stops, and any key or mouse button restarts
 * with a fresh PlayState that reuses the same part. Spikes and stars sit both in their own lists,
 * for collision checks, and in the entity list.
 */
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;
using SFML.Window;
using StarCoder.Main.Entities;
using StarCoder.Main.States.Play.Entities;

namespace StarCoder.Main.States.Play
{
	public class PlayState : GameState
	{
		private readonly IProgrammablePart programmablePart;

		public PlayState(Game game, IProgrammablePart programmablePart) : base(game)
		{
			this.programmablePart = programmablePart;

			EntityList = new EntityList<Entity>();
			Spikes = new List<Spike>();
			Stars = new List<Star>();
			
			overlayWon = Game.CreateOverlaySprite(new Color(255, 255, 0, 150));
			overlayWonText = Game.CreateOverlayText("You did it!");
			overlayWonText.Color = Color.Black;
		}

		public void AddEntity(Entity entity)
		{
			EntityList.Add(entity);
		}

		public void RemoveEntity(Entity entity)
		{
			EntityList.Remove(entity);
		}

		protected EntityList<Entity> EntityList { get; set; }

		public Player Player { get; protected set; }
		public Level Level { get; protected set; }
		public List<Star> Stars { get; protected set; }
		public List<Spike> Spikes { get; protected set; }
		private Sprite overlayWon;
		private Text overlayWonText;

		public bool PlayerWon { get; set; }

		public override void SetUp()
		{
			background = new Sprite(Game.LoadTexture(Constants.ASSET_BACKGROUND));

			// create the player's robot
			Player = new Player(this, new Vector2f(250, 300));
			AddEntity(Player);

			// create a simple platform that the player can walk on
			Level = new Level(this, 10,12);
			AddEntity(Level);

			// coordinate system
			Sprite coordinateSystemSprite = new Sprite(this.Game.LoadTexture(Constants.ASSET_COORDINATE_SYSTEM));
			// Anchors the sprite to the bottom edge of the window; a taller texture would start
			// above y = 0.
			coordinateSystemSprite.Position = new Vector2f(0.0f, Constants.TARGET_HEIGHT - coordinateSystemSprite.Texture.Size.Y);
			this.AddEntity(new DrawableEntity(coordinateSystemSprite, layer: Layers.Gui));

			Window.KeyPressed += WindowOnKeyPressed;
			Window.MouseButtonPressed += WindowOnMouseButtonPressed;

			// Runs last, so the programmable part already finds Player and Level to work with.
			this.programmablePart.SetUp(this);
		}

		public override void TearDown()
		{
			// Removes the handlers added in SetUp; without this, they would stay attached to the
			// window after this state is dropped.
			Window.KeyPressed -= WindowOnKeyPressed;
			Window.MouseButtonPressed -= WindowOnMouseButtonPressed;

			programmablePart.TearDown();
		}

		public override void Update(float elapsedTime)
		{
			// Freezes the game after a win: neither the programmable part nor the entities update,
			// so only input can restart.
			if (PlayerWon)
				return;

			programmablePart.Update(elapsedTime);
			EntityList.Update(elapsedTime);
		}

		private void WindowOnKeyPressed(object sender, KeyEventArgs args)
		{
			if (PlayerWon)
			{
				Sound.SoundManager.Instance.PlaySound(Sound.SoundEvent.GameStarted);
				Restart();
			}
		}

		private void WindowOnMouseButtonPressed(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			if (PlayerWon)
			{
				Sound.SoundManager.Instance.PlaySound(Sound.SoundEvent.GameStarted);
				Restart();
			}
		}

		public void Restart()
		{
			// The same programmable part is passed on, so the new state's SetUp hands it the new
			// player and level.
			this.Game.SwitchToGameState(new PlayState(this.Game, programmablePart));
		}

		public override void Draw()
		{
			this.Window.Draw(background);

			EntityList.Draw(Window);
			
			// Drawn after the entities so the overlay covers them.
			if (PlayerWon)
			{
				Window.Draw(overlayWon);
				Window.Draw(overlayWonText);
			}
		}

		public bool CollidesWithSpikes(FloatRect rect)
		{
			// False when no spikes exist; touching any single spike counts.
			return Spikes.Any(spike => spike.Rect.Intersects(rect));
		}

		public void AddSpikes(Vector2f position)
		{
			var spike = new Spike(this, position);
			Spikes.Add(spike);

			this.AddEntity(spike);
		}

		public bool CollidesWithStar(FloatRect rect)
		{
			return Stars.Any(star => star.Rect.Intersects(rect));
		}

		public void AddStar(Vector2f position)
		{
			// Ignored after a win, because WinGame has already cleared the stars before setting
			// PlayerWon.
			if (PlayerWon)
				return;

			var star = new Star(this, position);
			Stars.Add(star);

			this.AddEntity(star);
		}

		public void RemoveStar()
		{
			// Removes every star from both the entity list and Stars, so CollidesWithStar returns
			// false afterwards.
			foreach(var star in Stars)
				this.RemoveEntity(star);
			Stars.Clear();
		}

		private Sprite background;

		public class Layers
		{
			public const int Level = 2;
			public const int Entities = 4;
			public const int Player = 5;
			public const int Gui = 10;
		}
	}
}
