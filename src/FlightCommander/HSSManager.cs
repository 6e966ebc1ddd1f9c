/*
 * Plays the game's sound effects and background music through one eagerly created instance. That
 * instance opens a Speaker, loads six effect files and one music track at construction, and
 * releases them in Dispose. Effects are found by casting SoundId to a list index, so the path
 * array order must follow the enum order. Tick must be called each frame so the warning sound can
 * play again after it fires.
 */
using System;
using System.Collections.Generic;
using hssNET;

namespace FlightCommander
{
    class HSSManager : IDisposable
    {
        /// <summary>
        /// Created during type initialization, so the speaker opens and all files load the first
        /// time the class is used.
        /// </summary>
        private static HSSManager instance = new HSSManager();

        public static HSSManager Instance
        {
            get { return instance; }
        }

        private HSSManager()
        {
            speaker = new Speaker();
            speaker.open(44100, 16, true, 1, 5);

            // load sounds
            string[] paths = new string[]
            {
                "Resource\\Sounds\\arrive.wav",
                "Resource\\Sounds\\controlBegin.wav",
                "Resource\\Sounds\\controlEnd.wav",
                "Resource\\Sounds\\landed.wav",
                "Resource\\Sounds\\warn.wav",
                "Resource\\Sounds\\collision.wav"
            };

            // SoundId enum entries count
            int enumCount = 6;

            // Sounds count
            int countSound = (int)enumCount;

            Sound[] soundtemp = new Sound[countSound];

            // Each Sound is added at index i, the same index Play later reaches with (int)id.
            for (int i = 0; i < countSound; i++)
            {
                soundtemp[i] = new Sound();
                // Paths are relative to the texture manager's base path.
                soundtemp[i].load(Cocos2d.TextureManager.Instance.BasePath + paths[i]);

                sounds.Add(soundtemp[i]);
            }

            // MusicId.Background is the first of the music tracks that StartLayer numbers from 1.
            Music music = new Music();
            music.load(Cocos2d.TextureManager.Instance.BasePath + "Resource\\Sounds\\1.wma");
            musics.Add(music);
        }

        public void Dispose()
        {
            foreach (Sound s in sounds)
            {
                s.Dispose();
            }
            foreach (Music m in musics)
            {
                m.Dispose();
            }
            // The speaker is disposed after the sounds and music it plays.
            speaker.Dispose();
        }

        public void Play(SoundId id)
        {
            switch (id)
            {
                case SoundId.Warning:
                    // Warnings are throttled. Once one plays, WarnTime is set to 1 and Tick lowers
                    // it by dt, so another warning plays only after the dt values total 1.
                    if (WarnTime <= 0)
                    {
                        speaker.playSound(sounds[(int)id]);
                        WarnTime = 1f;
                    }
                    break;
                case SoundId.PlaneLanded:
                    speaker.playSound(sounds[(int)id]);
                    break;
                case SoundId.Collision:
                    // Stops all currently playing effects so the collision sound is heard alone.
                    speaker.stopSounds();
                    speaker.playSound(sounds[(int)SoundId.Collision]);
                    break;
                default:
                    speaker.playSound(sounds[(int)id]);
                    break;
            }
        }

        public void Play(MusicId id) 
        {
            // The index comes from (int)id. The list holds the one track loaded in the
            // constructor, at index 0.
            speaker.playMusic(musics[(int)id]);
        }

        public Speaker Speaker
        {
            get { return speaker; }
        }

        public void Tick(float dt)
        {
            if (WarnTime > 0)
            {
                WarnTime -= dt;
            }
        }

        public float WarnTime
        {
            get;
            set;
        }

        private Speaker speaker;
        private List<Sound> sounds = new List<Sound>();
        private List<Music> musics = new List<Music>();
    }
}
