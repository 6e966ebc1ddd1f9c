// Stand-in for hssNET, the sound library that FlightCommander links (HSSManager, StartLayer).
// No registry serves it, and this machine has no sound device: the speaker keeps the channels
// given to open and what is playing on them, and nothing is heard.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace hssNET
{
    public class Speaker : IDisposable
    {
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private Sound[] sounds = new Sound[0];
        private double[] soundEnds = new double[0];
        private Music[] musics = new Music[0];

        /// <summary>
        /// Opens the output with its format and the number of music and sound channels. Returns 0,
        /// or -1 for a format no output takes.
        /// </summary>
        public int open(int frequency, int bits, bool stereo, int musicChannels, int soundChannels)
        {
            if (frequency <= 0 || (bits != 8 && bits != 16) || musicChannels < 0 || soundChannels < 0)
            {
                return -1;
            }

            sounds = new Sound[soundChannels];
            soundEnds = new double[soundChannels];
            musics = new Music[musicChannels];
            return 0;
        }

        /// <summary>
        /// Starts the sound on a free channel, or on the one that has played longest when all are
        /// busy. Returns the channel, or -1 for a sound that never loaded or a speaker with no
        /// sound channel.
        /// </summary>
        public int playSound(Sound sound)
        {
            if (sound == null || !sound.IsLoaded || sounds.Length == 0)
            {
                return -1;
            }

            double now = clock.Elapsed.TotalSeconds;
            int channel = 0;
            for (int i = 0; i < sounds.Length; i++)
            {
                if (sounds[i] == null || soundEnds[i] <= now)
                {
                    channel = i;
                    break;
                }

                if (soundEnds[i] < soundEnds[channel])
                {
                    channel = i;
                }
            }

            sounds[channel] = sound;
            soundEnds[channel] = now + sound.Length;
            return channel;
        }

        public void stopSounds()
        {
            Array.Clear(sounds, 0, sounds.Length);
        }

        /// <summary>
        /// Music loops until stopped, on the first music channel.
        /// </summary>
        public int playMusic(Music music)
        {
            if (music == null || musics.Length == 0)
            {
                return -1;
            }

            musics[0] = music;
            return 0;
        }

        public void stopMusics()
        {
            Array.Clear(musics, 0, musics.Length);
        }

        /// <summary>
        /// The sounds whose channel still plays them.
        /// </summary>
        public IEnumerable<Sound> PlayingSounds
        {
            get
            {
                double now = clock.Elapsed.TotalSeconds;
                for (int i = 0; i < sounds.Length; i++)
                {
                    if (sounds[i] != null && soundEnds[i] > now)
                    {
                        yield return sounds[i];
                    }
                }
            }
        }

        public void Dispose()
        {
            sounds = new Sound[0];
            soundEnds = new double[0];
            musics = new Music[0];
        }
    }
}
