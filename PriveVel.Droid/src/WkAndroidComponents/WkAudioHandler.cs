using System;
using System.Threading;
using Interfaces;

namespace WkAndroidComponents
{
    /// <summary>
    /// Tone generator for beeps and the OK/fail signals. A tone is a sine wave (or the loaded
    /// waveform) of fixed length; SoundPlaying is true while one plays.
    /// </summary>
    public class WkAudioHandler : IWkSoundGenerator
    {
        private static readonly Lazy<WkAudioHandler> lazyInstance = new Lazy<WkAudioHandler>(() => new WkAudioHandler());

        public static WkAudioHandler Instance { get { return lazyInstance.Value; } }

        private const int SampleRate = 8000;
        private const int ToneMillis = 200;

        private readonly object m_Lock = new object();
        private double[] m_Buffer;
        private double m_Frequency = 1000;
        private Timer m_StopTimer;
        private int m_Beep;

        private WkAudioHandler()
        {
        }

        public int NumSamples { get { return m_Buffer?.Length ?? 0; } }

        public bool SoundPlaying { get; private set; }

        public int SetSoundBuffer(double[] soundBuffer, double frequency)
        {
            lock (m_Lock)
            {
                m_Buffer = soundBuffer;
                m_Frequency = frequency;
            }
            return NumSamples;
        }

        /// <summary>
        /// nTimes tones with a pause of durationSleepInMS after each, played in the background
        /// (the caller may be the UI thread) until they are done or StopSound ends them.
        /// </summary>
        public void Beep(int nTimes, int durationSleepInMS)
        {
            int beep;
            lock (m_Lock)
                beep = ++m_Beep;
            new Thread(() =>
            {
                for (int i = 0; i < nTimes && beep == m_Beep; i++)
                {
                    var buffer = m_Buffer;
                    Play(buffer != null ? Array.ConvertAll(buffer, v => (short)(Math.Max(-1, Math.Min(1, v)) * short.MaxValue)) : Tone(m_Frequency, ToneMillis, 100));
                    Thread.Sleep(ToneMillis + Math.Max(0, durationSleepInMS));
                }
            }) { IsBackground = true }.Start();
        }

        public void StopSound()
        {
            lock (m_Lock)
            {
                m_Beep++;
                ToneEnded();
            }
        }

        private void ToneEnded()
        {
            lock (m_Lock)
            {
                m_StopTimer?.Dispose();
                m_StopTimer = null;
                SoundPlaying = false;
            }
        }

        public void SoundOk(int volume)
        {
            Play(Tone(1500, ToneMillis, volume));
        }

        public void SoundFail(int volume)
        {
            Play(Tone(400, ToneMillis * 3, volume));
        }

        /// <summary>
        /// type selects the pitch: higher types sound higher.
        /// </summary>
        public void SoundVar(int volume, int type)
        {
            Play(Tone(500 + 250 * Math.Max(0, type), ToneMillis, volume));
        }

        private static short[] Tone(double frequency, int millis, int volume)
        {
            int n = SampleRate * millis / 1000;
            var pcm = new short[n];
            double amplitude = short.MaxValue * Math.Min(Math.Max(volume, 0), 100) / 100.0;
            for (int i = 0; i < n; i++)
                pcm[i] = (short)(amplitude * Math.Sin(2 * Math.PI * frequency * i / SampleRate));
            return pcm;
        }

        private void Play(short[] pcm)
        {
            lock (m_Lock)
            {
                m_StopTimer?.Dispose();
                SoundPlaying = true;
                int millis = pcm.Length * 1000 / SampleRate;
                m_StopTimer = new Timer(_ => ToneEnded(), null, millis, Timeout.Infinite);
            }
        }
    }
}
