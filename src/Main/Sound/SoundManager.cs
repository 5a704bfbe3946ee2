/*
 * Provides one lazily created SoundManager that maps sound events to .ogg file names in the sounds
 * folder, loads them into cached SFML Sound objects, and plays them unless sound is switched off.
 * The on/off setting lives in the nested SoundConfig, which SerializationHelper persists to a file
 * named soundConfig relative to the current directory. Changing SoundActive saves at once, and a
 * missing or unreadable file falls back to sound on.
 */
using StarCoder.Main.Helper;
using SFML.Audio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace StarCoder.Main.Sound {
	/// <summary>
	/// This class can be used to acces the sounds.
	/// </summary>
	public class SoundManager {

		static SoundManager _instance;

		Dictionary<SoundEvent, string> soundFiles;
		Dictionary<SoundEvent, SFML.Audio.Sound> sounds;
		SoundConfig soundConfig;

		/// <summary>
		/// The singleton SoundsManager.
		/// </summary>
		public static SoundManager Instance {
			get {
				// Created on first access, which is also when the sound configuration file is
				// read.
				return _instance ?? (_instance = new SoundManager());
			}
		}

		private SoundManager() {
			soundConfig = SoundConfig.Load();

			soundFiles = new Dictionary<SoundEvent, string>();

			string fileExtension = ".ogg";

			soundFiles[SoundEvent.PlayerDied] = "died" + fileExtension;
			soundFiles[SoundEvent.StarCollected] = "star" + fileExtension;
			soundFiles[SoundEvent.Jump] = "jump" + fileExtension;
			soundFiles[SoundEvent.BumpedHead] = "bumpedHead" + fileExtension;
			soundFiles[SoundEvent.GameStarted] = "gameStarted" + fileExtension;
		}

		public bool SoundActive {
			get { return soundConfig.SoundActive; }
			set { soundConfig.SoundActive = value; }
		}

		public void PreloadSounds() {
			// Replaces the whole cache and loads every registered event now. PlaySound reads this
			// dictionary, so this must run first.
			sounds = new Dictionary<SoundEvent, SFML.Audio.Sound>();
			foreach(SoundEvent soundEvent in soundFiles.Keys) {
				LoadSound(soundEvent);
			}
		}

		bool LoadSound(SoundEvent soundEvent) {
			// Test if the SoundEvent has been registered.
			if(!soundFiles.ContainsKey(soundEvent)) return false;

			// Load the sound from the file
			string path = Path.Combine(Constants.FOLDER_SOUNDS, soundFiles[soundEvent]);
			SoundBuffer soundBuffer = new SoundBuffer(path);

			// Create a new sound and cache it
			SFML.Audio.Sound sound = new SFML.Audio.Sound(soundBuffer);
			sounds[soundEvent] = sound;

			return true;
		}

		/// <summary>
		/// Plays a sound
		/// </summary>
		public void PlaySound(SoundEvent soundEvent) {
			if(!soundConfig.SoundActive) return;
			// An event not yet cached is loaded on demand, and an unregistered one does nothing.
			if(!sounds.ContainsKey(soundEvent) && !LoadSound(soundEvent)) return;
			// Each event has a single cached Sound, so triggering it again while it plays restarts
			// it instead of layering a second copy.
			sounds[soundEvent].Play();
		}

		[Serializable()]
		protected class SoundConfig : ISerializable {

			static string FILENAME = "soundConfig";

			bool _soundActive;

			private SoundConfig(bool soundActive) {
				_soundActive = soundActive;
			}

			/// <summary>
			/// This is the constructor SerializationHelper calls. The value arrives as a string,
			/// and GetBoolean converts it.
			/// </summary>
			public SoundConfig(SerializationInfo info, StreamingContext context) {
				_soundActive = info.GetBoolean("SoundActive");
			}

			public static SoundConfig Load() {
				SoundConfig soundConfig = null;
				if(File.Exists(FILENAME)) {
					try {
						// Any failure reading the file is swallowed, and "as" yields null for
						// another type, so both cases fall back to the default below.
						soundConfig = Helper.SerializationHelper.DeserializeObject(FILENAME) as SoundConfig;
					} catch { }
				}
				if(soundConfig == null) {
					soundConfig = new SoundConfig(true);
				}
				return soundConfig;
			}

			public bool Save() {
				return Helper.SerializationHelper.SerializeObject(FILENAME, this);
			}

			public bool SoundActive {
				get { return _soundActive; }
				set {
					// The config is saved only on an actual change; the result of Save is ignored.
					if(_soundActive == value) return;
					_soundActive = value;
					Save();
				}
			}

			public void GetObjectData(SerializationInfo info, StreamingContext context) {
				info.AddValue("SoundActive", _soundActive);
			}
		}
	}
}
