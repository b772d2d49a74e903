// Stand-in for the irrKlang sound library: silent, it reads WAV lengths through NAudio and keeps each sound's clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NAudio.Wave;

namespace IrrKlang
{
    public struct Vector3D
    {
        public float X, Y, Z;

        public Vector3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class ISoundDeviceList
    {
    }

    public class ISoundEngine
    {
        List<ISound> FSounds = new List<ISound>();

        /// <summary>
        /// A fixed text in this stub, where irrKlang reports the name of the audio driver in use.
        /// </summary>
        public readonly string Name = "irrKlang stand-in (silent)";

        /// <summary>
        /// Only WAV files open here, through NAudio's reader, while irrKlang itself also decodes
        /// other formats such as Ogg Vorbis and MP3.
        /// </summary>
        public ISound Play2D(string file, bool loop)
        {
            try
            {
                using (WaveFileReader reader = new WaveFileReader(file))
                {
                    FSounds.Add(new ISound((uint)reader.TotalTime.TotalMilliseconds, loop) { File = file });
                    Console.WriteLine("irrKlang: playing " + file + (loop ? ", looped" : ", once"));
                    return FSounds[FSounds.Count - 1];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("irrKlang: cannot open " + file + ": " + e.Message);
                return null;
            }
        }

        public ISound Play3D(string file, float x, float y, float z, bool loop)
        {
            ISound sound = Play2D(file, loop);
            if (sound != null)
                sound.Position = new Vector3D(x, y, z);
            return sound;
        }

        /// <summary>
        /// Listener, rolloff and Doppler settings are ignored in this stub, while irrKlang uses
        /// them to place and shape 3D sounds.
        /// </summary>
        public void SetListenerPosition(Vector3D pos, Vector3D lookdir)
        {
        }

        public void SetRolloffFactor(float rolloff)
        {
        }

        public void SetDopplerEffectParameters(float dopplerFactor, float distanceFactor)
        {
        }

        public bool IsCurrentlyPlaying(string file)
        {
            return FSounds.Exists(s => s.File == file && !s.Finished);
        }

        public void StopAllSounds()
        {
            foreach (ISound sound in FSounds)
                sound.Stop();
        }
    }

    public class ISound
    {
        public readonly uint PlayLength;
        internal string File;
        public Vector3D Position, Velocity;
        public float MinDistance, Volume;
        bool FLoop, FPaused, FStopped;
        float FSpeed = 1;
        double FReached; // ms, when FClock last started
        Stopwatch FClock = Stopwatch.StartNew();

        internal ISound(uint length, bool loop)
        {
            PlayLength = length;
            FLoop = loop;
        }

        double Now()
        {
            return FPaused || FStopped ? FReached : FReached + FClock.Elapsed.TotalMilliseconds * FSpeed;
        }

        void Hold()
        {
            FReached = Now();
            FClock.Restart();
        }

        public uint PlayPosition
        {
            get { return FLoop ? (uint)(Now() % Math.Max(PlayLength, 1)) : (uint)Math.Min(Now(), PlayLength); }
            set { FReached = value; FClock.Restart(); }
        }

        public float PlaybackSpeed
        {
            set { Hold(); FSpeed = value; }
        }

        public bool Paused
        {
            set { Hold(); FPaused = value; }
        }

        public bool Finished
        {
            get { return FStopped || !FLoop && Now() >= PlayLength; }
        }

        public void Stop()
        {
            Hold();
            FStopped = true;
        }
    }
}
