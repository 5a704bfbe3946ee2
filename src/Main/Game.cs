/*
 * Hosts an SFML render window on a given native handle and runs a fixed-timestep loop that updates
 * and draws one GameState at a time, on top of which it draws status overlays. It also caches
 * textures and fonts. SwitchToGameState and Restart only record a pending state. The loop applies
 * that state at the start of its next pass through the CurrentGameState setter, which tears down
 * the old state and sets up the new one. Focus and HasCompileErrors together decide Updating,
 * which gates both time accumulation and Update calls. An exception from SetUp, Update or Draw is
 * logged, the state is dropped, and a red overlay stays up until Restart clears the flag.
 */
using StarCoder.Main.Helper;
using StarCoder.Main.Sound;
using StarCoder.Main.States;
using StarCoder.Main.States.Play;
using SFML.Graphics;
using SFML.Window;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace StarCoder.Main {
	public class Game {

		public RenderWindow Window { get; protected set; }
		public bool PlayFocusSounds { get; set; }

		private GameState _currentGameState;
		private GameState nextGameState;

		private Dictionary<string, Texture> cacheTextures;
		private Dictionary<string, Font> cacheFonts;

		private Sprite overlayNoFocus;
		private Text overlayNoFocusText;

		private Sprite overlayCompileErrors;
		private Text overlayCompileErrorsText;

		private Sprite overlayException;
		private Text overlayExceptionText;

		public Random random;
		public float accumulatedFrameTime;

		private bool focus;
		public bool Focus {
			get { return focus; }
			set {
				if(focus == value) return;
				focus = value;
				// PlaySoundIfStarted only plays when the new value makes Updating true, so gaining
				// focus with no compile errors plays the start sound, while losing focus can play
				// only the LostFocus sound.
				PlaySoundIfStarted();
				if(!focus && PlayFocusSounds) SoundManager.Instance.PlaySound(SoundEvent.LostFocus);
			}
		}

		private bool hasCompileErrors;
		public bool HasCompileErrors {
			get { return hasCompileErrors; }
			set {
				if(hasCompileErrors == value) return;
				hasCompileErrors = value;
				// Clearing compile errors while focused makes Updating true and plays the start
				// sound, the same way gaining focus does.
				PlaySoundIfStarted();
			}
		}

		private bool hasException;

		/// <summary>
		/// The game is paused, and its time accumulator kept at zero, unless the window has focus
		/// and the code compiled.
		/// </summary>
		public bool Updating { get { return Focus && !HasCompileErrors; } }

		public Game(IntPtr handle, IProgrammablePart programmablePart) {
			Focus = false;
			HasCompileErrors = false;
			random = new Random();

			ContextSettings settings = new ContextSettings();
			settings.AntialiasingLevel = 4;

			this.Window = new RenderWindow(handle, settings);
			this.Window.Closed += new EventHandler(OnClose);

			this.Window.SetVerticalSyncEnabled(true);
			this.Window.SetKeyRepeatEnabled(false);
			this.Window.SetMouseCursorVisible(false);

			this.accumulatedFrameTime = 0;

			cacheTextures = new Dictionary<string, Texture>();
			cacheFonts = new Dictionary<string, Font>();
			// PlaySound reads the sound dictionary that this call creates, so preloading has to
			// come before any sound is played.
			SoundManager.Instance.PreloadSounds();

			focus = false;
			PlayFocusSounds = true;
			// The font must be loaded before CreateOverlays, because CreateOverlayText draws with
			// DefaultFont.
			DefaultFont = LoadFont("consola.ttf");
			CreateOverlays();

			// Assigning through the setter runs SetUp at once. A failure there is logged and shown
			// as the exception overlay instead of escaping the constructor.
			CurrentGameState = new PlayState(this, programmablePart);
		}

		private void CreateOverlays() {
			overlayCompileErrors = CreateOverlaySprite(new Color(255, 0, 0, 150));
			overlayCompileErrorsText = CreateOverlayText("Compile Error");

			overlayNoFocus = CreateOverlaySprite(new Color(0, 0, 0, 150));
			overlayNoFocusText = CreateOverlayText("Click here to play.");

			overlayException = CreateOverlaySprite(new Color(255, 0, 0));
			overlayExceptionText = CreateOverlayText("...");
		}

		public Sprite CreateOverlaySprite(Color color) {
			// The color is drawn into an off-screen target of the target resolution, and its
			// texture is copied into a new Texture so the sprite still works after the render
			// texture is disposed.
			RenderTexture renderTexture = new RenderTexture(Constants.TARGET_WIDTH, Constants.TARGET_HEIGHT);
			renderTexture.Clear(color);
			Sprite sprite = new Sprite(new Texture(renderTexture.Texture));
			renderTexture.Dispose();
			return sprite;
		}

		public Text CreateOverlayText(string message) {
			Text text = new Text(message, DefaultFont, 32);
			CenterText(text);
			return text;
		}

		public void CenterText(Text text) {
			FloatRect floatRect = text.GetLocalBounds();
			// Centers the text on the point (250, 300) with an extra 10 pixels upward, truncated
			// to whole pixels; for example, bounds of 200 by 30 give (150, 275).
			text.Position = new Vector2f((int) (250 - floatRect.Width / 2), (int) (300 - floatRect.Height / 2 - 10));
		}

		public void Run() {
			if(Window == null) return;

			Stopwatch stopwatch = new Stopwatch();

			while(Window.IsOpen()) {
				// Pumps the Windows Forms message queue, because this loop never returns control
				// to the host form's own message loop.
				Application.DoEvents();
				// A pending state is applied here, before events and updates, so a switch
				// requested during Update takes effect on the next pass and not in the middle of a
				// frame.
				if(nextGameState != null) {
					CurrentGameState = nextGameState;
					nextGameState = null;
				}

				Window.DispatchEvents();

				// On the first pass the stopwatch has not started yet, so the elapsed time is
				// zero.
				float elapsedTime = (float)stopwatch.Elapsed.TotalSeconds;
				// While paused, the accumulator stays at zero, so resuming does not trigger a
				// burst of catch-up updates.
				if(Updating) accumulatedFrameTime += elapsedTime;
				else accumulatedFrameTime = 0;
				stopwatch.Reset();
				stopwatch.Start();
				if(CurrentGameState != null) {
					try {
						if(Updating) {
							// Runs as many whole FRAME_TIME steps as the accumulated time covers
							// and keeps the remainder; 2.5 frame times give two updates and carry
							// half a frame. The comparison is strict, so exactly one frame time
							// waits for the next pass.
							while(accumulatedFrameTime > Constants.FRAME_TIME) {
								accumulatedFrameTime -= Constants.FRAME_TIME;
								CurrentGameState.Update(Constants.FRAME_TIME);
								// Stops stepping once a switch is requested, so the outgoing state
								// is not updated further.
								if(nextGameState != null) break;
							}
						}
						CurrentGameState.Draw();
					} catch(Exception e) {
						Program.WriteToLogFile("Exception in CurrentGameState.Update or CurrentGameState.Draw:");
						Program.WriteToLogFile(e.ToString());
						Program.WriteToLogFile();

						FoundException("Update Loop");
						// Assigning null goes through the setter and calls TearDown on the failed
						// state.
						CurrentGameState = null;
					}
				}

				// Only one overlay is drawn, in this priority: exception, then compile error, then
				// missing focus.
				if(hasException) {
					Window.Draw(overlayException);
					Window.Draw(overlayExceptionText);
				} else if(HasCompileErrors) {
					Window.Draw(overlayCompileErrors);
					Window.Draw(overlayCompileErrorsText);
				} else if(!Focus) {
					this.Window.Draw(overlayNoFocus);
					this.Window.Draw(overlayNoFocusText);
				}

				this.Window.Display();
			}
		}

		public void Restart(IProgrammablePart programmablePart) {
			// The exception flag is cleared immediately, but the new PlayState only replaces the
			// current state on the next pass of Run.
			hasException = false;
			SwitchToGameState(new PlayState(this, programmablePart));
		}
		public void SwitchToGameState(GameState gameState) {
			nextGameState = gameState;
		}
		GameState CurrentGameState {
			get { return _currentGameState; }
			// Setting null only tears down. If SetUp throws, TearDown is tried with its own
			// exceptions swallowed, the state is cleared, and the exception overlay is raised.
			set {
				// Tear down the old states
				if(_currentGameState != null) {
					_currentGameState.TearDown();
				}

				// Set the new states
				_currentGameState = value;

				if(_currentGameState != null) {
					try {
						_currentGameState.SetUp();
					} catch(Exception e) {
						try {
							_currentGameState.TearDown();
						} catch(Exception) {
						}
						_currentGameState = null;

						Program.WriteToLogFile("Exception in CurrentGameState.SetUp:");
						Program.WriteToLogFile(e.ToString());
						Program.WriteToLogFile();

						FoundException("Creation");
					}
				}
			}
		}

		protected void OnClose(object sender, EventArgs e) {
			Window.Close();
		}

		public Texture LoadTexture(string path) {
			// The cache is keyed by the path string exactly as given, and entries are never
			// removed, so every texture lives as long as the Game.
			if(cacheTextures.ContainsKey(path)) return cacheTextures[path];
			Texture newTexture = new Texture(Path.Combine(Constants.FOLDER_IMAGES, path));
			cacheTextures[path] = newTexture;
			return newTexture;
		}

		public Font LoadFont(string path) {
			// Same caching rule as LoadTexture, relative to the fonts folder.
			if(cacheFonts.ContainsKey(path)) return cacheFonts[path];
			Font newFont = new Font(Path.Combine(Constants.FOLDER_FONTS, path));
			cacheFonts[path] = newFont;
			return newFont;
		}

		protected Font DefaultFont { get; set; }

		private void FoundException(string targetSite) {
			// Re-centers the text after changing it, because its bounds depend on the string.
			overlayExceptionText.DisplayedString = "Exception in " + targetSite;
			CenterText(overlayExceptionText);
			hasException = true;
		}

		private void PlaySoundIfStarted() {
			if(Updating && PlayFocusSounds) SoundManager.Instance.PlaySound(SoundEvent.GameStarted);
		}

		// Same as random.Next(int, int), but for floats
		public float Random(float minInclusive, float maxExclusive) {
			// Scales NextDouble from [0, 1) onto the range; for example, Random(2f, 5f) with
			// NextDouble 0.5 returns 3.5.
			return minInclusive + (float) random.NextDouble() * (maxExclusive - minInclusive);
		}

		// Same as random.Next(int)
		public int Random(int maxExclusive) {
			return random.Next(maxExclusive);
		}

		// Same as random.Next(int, int)
		public int Random(int minInclusive, int maxExclusive) {
			return random.Next(minInclusive, maxExclusive);
		}
	}
}
