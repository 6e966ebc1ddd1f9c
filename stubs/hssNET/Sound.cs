// Stand-in for hssNET's Sound (see Speaker.cs): reads a PCM WAV file and keeps its length.
using System;
using System.IO;
using System.Text;

namespace hssNET
{
    public class Sound : IDisposable
    {
        public string FileName { get; private set; }

        /// <summary>
        /// Seconds of audio in the file.
        /// </summary>
        public double Length { get; private set; }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Reads a RIFF/WAVE file of PCM samples. A file that is missing or holds anything else
        /// returns false and leaves the sound unloaded.
        /// </summary>
        public bool load(string fileName)
        {
            IsLoaded = false;
            FileName = fileName;

            byte[] data;
            try
            {
                data = File.ReadAllBytes(fileName);
            }
            catch (IOException)
            {
                return false;
            }

            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF"
                || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
            {
                return false;
            }

            int byteRate = 0;
            for (int pos = 12; pos + 8 <= data.Length; )
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (size < 0 || pos + 8 + size > data.Length)
                {
                    return false;
                }

                if (id == "fmt ")
                {
                    // Format tag 1 is integer PCM.
                    if (size < 16 || BitConverter.ToInt16(data, pos + 8) != 1)
                    {
                        return false;
                    }
                    byteRate = BitConverter.ToInt32(data, pos + 16);
                }
                else if (id == "data")
                {
                    if (byteRate <= 0)
                    {
                        return false;
                    }
                    Length = (double)size / byteRate;
                    IsLoaded = true;
                    return true;
                }

                // Chunks are padded to an even size.
                pos += 8 + size + (size & 1);
            }

            return false;
        }

        public void Dispose()
        {
            IsLoaded = false;
        }
    }
}
