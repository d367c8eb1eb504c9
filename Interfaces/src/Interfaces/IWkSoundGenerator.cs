/*
 * Plays beeps, a caller-filled sample buffer, or preset OK, fail and variant sounds. Volume
 * defaults to 100.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkSoundGenerator
    {
        void Beep(int nTimes, int durationSleepInMS);
        void StopSound();
        int SetSoundBuffer(double[] soundBuffer, double frequency);
        int NumSamples { get;  }
        bool SoundPlaying { get; }
        void SoundFail(int volume = 100);
        void SoundOk(int volume = 100);
        void SoundVar(int volume, int type);
    }
}
