/*
 * Checks the rules of the play state directly, without running the window loop. These cover where
 * the level string puts things, how MoveRect clips a move against walls, wrapping at the level
 * edges and vertical blocking. The entity list's layer order and its deferred add and remove are
 * tested with Probe entities that record each visit into a shared list. A serialization round trip
 * is checked with a non-public nested type built by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using SFML.Graphics;
using SFML.Window;
using StarCoder.Editor;
using StarCoder.Main;
using StarCoder.Main.Entities;
using StarCoder.Main.Helper;
using StarCoder.Main.Sound;
using StarCoder.Main.States.Play;
using StarCoder.Main.States.Play.Entities;
using Xunit;

namespace StarCoder.Tests
{
	public class RulesTests : AppTest
	{
		[Fact]
		public void LevelStringPlacesSpikesStarAndSpawn()
		{
			SelectablePanel panel;
			PlayState state = State(NewGame(new ProgrammablePart(), out panel));

			// The expected positions come from the default level: the four spikes are spaced 50 px
			// apart on X and share Y 549. A 10×10 rectangle at the origin hits only TILE_WALL,
			// while one at (60, 60) hits nothing.
			Assert.Equal(new Vector2f(125, 299), state.Level.PlayerSpawnPosition);
			Assert.Equal(new Vector2f(425, 274), state.Stars[0].Position);
			Assert.Equal(new[] { 175f, 225f, 275f, 325f }, state.Spikes.ConvertAll(spike => spike.Position.X));
			Assert.All(state.Spikes, spike => Assert.Equal(549, spike.Position.Y));
			Assert.Equal(new HashSet<int> { Level.TILE_WALL }, state.Level.GetCollisions(new FloatRect(0, 0, 10, 10)));
			Assert.Empty(state.Level.GetCollisions(new FloatRect(60, 60, 10, 10)));
		}

		[Fact]
		public void MoveRectStopsAtWallsAndMovesFreely()
		{
			SelectablePanel panel;
			Level level = State(NewGame(new ProgrammablePart(), out panel)).Level;

			// Worked cases: a rect at X 60 asked to move -20 gets only -10, reaching X 50. A rect
			// whose bottom is at 490 moving down 20 gets 9, so its bottom ends at 499. A rect in
			// open space gets the full move back, fraction included.
			Assert.Equal(new Vector2f(-10, 0), level.MoveRect(new FloatRect(60, 260, 30, 40), new Vector2f(-20, 0)));
			Assert.Equal(new Vector2f(0, 9), level.MoveRect(new FloatRect(110, 450, 30, 40), new Vector2f(0, 20)));
			Assert.Equal(new Vector2f(15.5f, -20), level.MoveRect(new FloatRect(200, 200, 30, 40), new Vector2f(15.5f, -20)));
		}

		[Fact]
		public void AMovePastAnEdgeWrapsToTheOtherSideUnlessAWallIsThere()
		{
			SelectablePanel panel;
			PlayState state = State(NewGame(new ProgrammablePart(), out panel));
			Player player = state.Player;
			// With an empty level string nothing blocks the wrap. Starting at X 10, moving -20
			// gives -10, which wraps to W-10 and moves -20 again to W-30. On Y, H-10+20 wraps to
			// 10 and then moves on to 30.
			state.Level.Initialize("");

			// The wrapped entity lands on the far side and makes the same move once more there.
			player.Set(10, 300);
			player.Move(-20, 0);
			Assert.Equal(Constants.LVL_WIDTH_PIXELS - 30, player.Position.X);
			player.Set(250, Constants.LVL_HEIGHT_PIXELS - 10);
			player.Move(0, 20);
			Assert.Equal(30, player.Position.Y);

			// With the wall tile from this string in place, the same left move no longer wraps and
			// the player stops at X 0.
			state.Level.Initialize("         x");
			player.Set(10, 20);
			player.Move(-20, 0);
			Assert.Equal(0, player.Position.X);
		}

		[Fact]
		public void ABlockedRiseStopsThePlayerAndABlockedFallStandsIt()
		{
			SelectablePanel panel;
			Player player = State(NewGame(new ProgrammablePart(), out panel)).Player;
			// Downward gravity makes a blocked downward move count as standing; a blocked upward
			// move must not.
			player.GravityDirection = new Vector2f(0, 1);

			// The player starts 10 px below Y 50 plus half its height; a 30 px rise is blocked, so
			// velocity Y is zeroed while Standing stays false.
			player.Set(250, 50 + player.Height / 2f + 10);
			player.Velocity = new Vector2f(0, -30);
			player.Move(0, -30);
			Assert.Equal(0, player.Velocity.Y);
			Assert.False(player.Standing);

			// A 5 px fall in open air must not stand the player. From 2 px above Y 500, a 5 px
			// fall is blocked and must set Standing.
			player.Set(250, 300);
			player.Move(0, 5);
			Assert.False(player.Standing);
			player.Set(125, 500 - player.Height / 2f - 2);
			player.Move(0, 5);
			Assert.True(player.Standing);
		}

		/// <summary>
		/// Adds its name to the shared visits list on each Update and then runs the optional
		/// callback, letting a test change the list in the middle of an update.
		/// </summary>
		class Probe : Entity
		{
			readonly List<string> visits;
			readonly string name;

			public Probe(List<string> visits, string name, int layer) : base(null, new Vector2f())
			{
				this.visits = visits;
				this.name = name;
				Layer = layer;
			}

			public Action OnUpdate;

			public void MoveToLayer(int layer)
			{
				Layer = layer;
			}

			public override void Update(float elapsedTime)
			{
				visits.Add(name);
				if (OnUpdate != null)
					OnUpdate();
			}

			public override void Draw(RenderTarget renderTarget)
			{
			}
		}

		[Fact]
		public void EntityListRunsLayersInAscendingOrderAndDefersChangesMadeWhileRunning()
		{
			List<string> visits = new List<string>();
			EntityList<Entity> list = new EntityList<Entity>();
			Probe gui = new Probe(visits, "gui", 10);
			Probe level = new Probe(visits, "level", 2);
			Probe player = new Probe(visits, "player", 5);
			Probe added = new Probe(visits, "added", 1);
			list.AddRange(new Entity[] { gui, level, player });

			// Changes made during the first Update are deferred. That pass still visits the
			// entities by ascending layer (2, 5, 10), not in insertion order, and the count stays
			// 3 with gui marked for removal but still added. The next Update applies the changes,
			// so the new layer-1 probe runs first and gui is gone. Changing the layer of an entity
			// already in the list then throws.
			player.OnUpdate = () =>
			{
				list.Add(added);
				list.Remove(gui);
			};
			list.Update(0);
			Assert.Equal(new[] { "level", "player", "gui" }, visits);
			Assert.Equal(3u, list.Count);
			Assert.True(gui.MarkedForRemoval);
			Assert.True(gui.IsAdded);

			player.OnUpdate = null;
			visits.Clear();
			list.Update(0);
			Assert.Equal(new[] { "added", "level", "player" }, visits);
			Assert.Equal(3u, list.Count);
			Assert.False(gui.IsAdded);
			Assert.Throws<InvalidOperationException>(() => added.MoveToLayer(3));
		}

		[Fact]
		public void SerializationRoundTripsAndRejectsATypeThatIsNotSerializable()
		{
			// Builds the nested SoundConfig through its non-public constructor with false, then
			// checks that SoundActive is still false after a write and read.
			Type soundConfig = typeof(SoundManager).GetNestedType("SoundConfig", ANY);
			object off = Activator.CreateInstance(soundConfig, ANY, null, new object[] { false }, null);
			string path = Path.GetTempFileName();

			Assert.True(SerializationHelper.SerializeObject(path, (ISerializable)off));
			object read = SerializationHelper.DeserializeObject(path);
			Assert.IsType(soundConfig, read);
			Assert.False((bool)Get(read, "SoundActive"));

			// Overwrites the file with the Constants type name followed by an int, which
			// DeserializeObject must reject with SerializationException.
			using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(typeof(Constants).FullName);
				writer.Write(0);
			}
			Assert.Throws<SerializationException>(() => SerializationHelper.DeserializeObject(path));
		}
	}
}
