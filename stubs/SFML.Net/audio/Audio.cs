// Stand-in for SFML.Net 2's audio module (sfmlnet-audio-2): only the members StarCoder calls,
// written from the CSFML 2.5 headers and played by Debian's libcsfml-audio.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SFML.Audio
{
	public class SoundBuffer
	{
		internal IntPtr CPointer;

		public SoundBuffer(string filename)
		{
			CPointer = sfSoundBuffer_createFromFile(filename);
			if (CPointer == IntPtr.Zero)
				throw new IOException("Failed to load sound buffer from file " + filename);
		}

		~SoundBuffer()
		{
			if (CPointer != IntPtr.Zero)
				sfSoundBuffer_destroy(CPointer);
		}

		[DllImport("csfml-audio")]
		static extern IntPtr sfSoundBuffer_createFromFile(string filename);

		[DllImport("csfml-audio")]
		static extern void sfSoundBuffer_destroy(IntPtr soundBuffer);
	}

	public class Sound
	{
		IntPtr CPointer;
		// Kept so the buffer lives as long as the sound that plays it.
		SoundBuffer buffer;

		public Sound(SoundBuffer buffer)
		{
			this.buffer = buffer;
			CPointer = sfSound_create();
			sfSound_setBuffer(CPointer, buffer.CPointer);
		}

		~Sound()
		{
			sfSound_destroy(CPointer);
		}

		public void Play()
		{
			sfSound_play(CPointer);
		}

		[DllImport("csfml-audio")]
		static extern IntPtr sfSound_create();

		[DllImport("csfml-audio")]
		static extern void sfSound_destroy(IntPtr sound);

		[DllImport("csfml-audio")]
		static extern void sfSound_setBuffer(IntPtr sound, IntPtr buffer);

		[DllImport("csfml-audio")]
		static extern void sfSound_play(IntPtr sound);
	}
}
