/*
 * Plays sound files through native shell sound functions, keeping one open sound handle at a time.
 * PlaySound stops everything playing, closes the handle from the previous call, opens the file
 * under the texture manager's base path and starts it asynchronously. The handle stays open until
 * the next PlaySound. Every native call is checked for a nonzero result, which is raised as
 * NativeException.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    using System;

    /// <summary>
    /// Platform invoke declarations. The callers here treat a zero return from each Snd function as
    /// success.
    /// </summary>
    internal sealed class SoundNativeMethods
    {
        #region Constructors (1)

        public SoundNativeMethods()
        {
        }

        #endregion Constructors

        #region Methods

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        [DllImport("aygshell.dll")]
        internal static extern uint SndPlaySync(string soundFile, uint flags);

        [DllImport("aygshell.dll")]
        internal static extern uint SndOpen(string soundFile, ref IntPtr phSound);

        [DllImport("aygshell.dll")]
        internal static extern uint SndPlayAsync(IntPtr hSound, uint flags);

        [DllImport("aygshell.dll")]
        internal static extern uint SndStop(int soundScope, IntPtr hSound);

        [DllImport("aygshell.dll")]
        internal static extern uint SndClose(IntPtr hSound);

        #region Static Standard SOund Apis.

        [DllImport("aygshell.dll")]
        internal static extern uint SndGetSoundDirectoriesList(uint soundEvent, uint location,
                                ref IntPtr soundDirectories, ref IntPtr directoriesCount);

        #endregion Static Standard SOund Apis.

        #endregion Methods
    }

    /// <summary>
    /// Raised when a native sound call returns a nonzero result.
    /// </summary>
    public class NativeException : ApplicationException
    {
        public NativeException()
            : base()
        {
        }
        public NativeException(string message)
            : base(message)
        {
        }
        public NativeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class SoundManager
    {
        #region Constructors (1)

        private SoundManager()
        {
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static SoundManager Instance
        {
            get
            {
                if (soundManager == null)
                {
                    soundManager = new SoundManager();
                }
                return soundManager;
            }
        }

        #endregion Properties

        #region Fields (2)

        /// <summary>
        /// Handle from the last successful SndOpen, or zero before the first sound. PlaySound
        /// closes it before opening another.
        /// </summary>
        IntPtr sndHandle;
        private static SoundManager soundManager = null;

        #endregion Fields

        #region Methods (2)

        public void PlaySound(string soundName)
        {
            StopAllSounds();
            if (sndHandle != IntPtr.Zero)
            {
                if (SoundNativeMethods.SndClose(sndHandle) != 0)
                {
                    throw new NativeException("Unable to close handle");
                }
                sndHandle = IntPtr.Zero;
            }
            // The name is relative and is appended to TextureManager's BasePath. A missing file
            // throws FileNotFoundException before any open is attempted.
            soundName = TextureManager.Instance.BasePath + soundName;
            if (File.Exists(soundName))
            {
                uint uiResult = SoundNativeMethods.SndOpen(soundName, ref sndHandle);
                if (uiResult != 0)
                {
                    throw new NativeException("Unable to Open handle");
                }
            }
            else
            {
                throw new FileNotFoundException("The file that you selected is not longer available");
            }

            // Playback is started with flags 0 and the call returns without waiting for the sound
            // to finish.
            uint soundResult = SoundNativeMethods.SndPlayAsync(sndHandle, 0);
            if (soundResult != 0)
            {
                throw new NativeException("Unable Play Sound");
            }
        }

        public void StopAllSounds()
        {
            // Calls SndStop with scope 1 and a zero handle; any nonzero result throws.
            IntPtr handle = new IntPtr();
            handle = System.IntPtr.Zero;
            if (SoundNativeMethods.SndStop(1, handle) != 0)
            {
                throw new NativeException("Unable to Stop Sounds");
            }
        }


        #endregion Methods
    }
}
