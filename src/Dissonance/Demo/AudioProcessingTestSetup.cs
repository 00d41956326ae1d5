using System;
using System.Linq;
using UnityEngine;

namespace Dissonance.Demo
{
	/// <summary>
	/// Plays its clip through a preprocessing session, one frame of samples per engine frame, and
	/// keeps the gain that each processing stage applied.
	/// </summary>
	public class AudioProcessingTestSetup
		: MonoBehaviour
	{
		public AudioClip Clip;

		private VoiceContracts.IVoiceSession _session;
		private readonly float[] _frame = new float[VoiceSettingsBinder.FrameSize];
		private int _position;

		/// <summary>
		/// The largest gain that any stage has applied so far.
		/// </summary>
		public double MaxGain { get; private set; }

		private void Start()
		{
			_session = VoiceSettingsBinder.CreateSession();
			_session.Start();
		}

		private void Update()
		{
			Clip.GetData(_frame, _position);
			_position = (_position + _frame.Length) % Clip.samples;

			_session.Process(_frame);
			MaxGain = Math.Max(MaxGain, _session.StageGains.Max());
		}

		private void OnDestroy()
		{
			_session.Dispose();
		}

		/// <summary>
		/// The gain that each stage applied to the latest frame.
		/// </summary>
		public float[] GetGains()
		{
			return _session.StageGains;
		}
	}
}
