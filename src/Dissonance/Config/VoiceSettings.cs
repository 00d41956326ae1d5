using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dissonance.Config
{
    /// <summary>
    /// The voice preprocessing settings, one set for the game; each change raises PropertyChanged.
    /// </summary>
    public sealed class VoiceSettings : INotifyPropertyChanged
    {
        public static readonly VoiceSettings Instance = new VoiceSettings();

        private ChannelMode _channelMode;
        private DenoiseMode _denoiseMode;
        private CodecSetting _codecSetting;
        private ThresholdSetting _thresholdSetting;
        private float _level;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// How strongly noise is suppressed.
        /// </summary>
        public ChannelMode ChannelMode
        {
            get { return _channelMode; }
            set { Set(ref _channelMode, value); }
        }

        /// <summary>
        /// How readily voice is detected.
        /// </summary>
        public DenoiseMode DenoiseMode
        {
            get { return _denoiseMode; }
            set { Set(ref _denoiseMode, value); }
        }

        /// <summary>
        /// Whether reverberation is removed.
        /// </summary>
        public CodecSetting CodecSetting
        {
            get { return _codecSetting; }
            set { Set(ref _codecSetting, value); }
        }

        /// <summary>
        /// How readily detected voice is held on to.
        /// </summary>
        public ThresholdSetting ThresholdSetting
        {
            get { return _thresholdSetting; }
            set { Set(ref _thresholdSetting, value); }
        }

        /// <summary>
        /// The level, as a fraction of full scale, that the gain stage brings voice toward; 0 turns
        /// the gain stage off.
        /// </summary>
        public float Level
        {
            get { return _level; }
            set { Set(ref _level, value); }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
