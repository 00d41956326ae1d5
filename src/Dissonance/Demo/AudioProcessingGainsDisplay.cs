using System;
using UnityEngine;

namespace Dissonance.Demo
{
	public class AudioProcessingGainsDisplay
		: MonoBehaviour
	{
		//Track the max value returned so far - update maximums on a dB scale (assumin this is the easiest level to read)
		private readonly float[] _maximums = new float[2];
		
		private AudioProcessingTestSetup _capture;

		public RectTransform[] Bars;
		private RectTransform _maximum;

		private void Start()
		{
			_capture = FindObjectOfType<AudioProcessingTestSetup>();

			//Start with a default set of maximums just under 0dB - this is the most likely gain and should put the needle at 100%
			for (var i = 0; i < _maximums.Length; i++)
				_maximums[i] = 0.9f;

			//Find the UI element we'll update to display the maximum
			_maximum = (RectTransform)transform.Find("Maximum/Active");
		}

		private void Update()
		{
			var gains = _capture.GetGains();

			//Set the height of the bar proportional to the gain
			for (var i = 0; i < Bars.Length; i++)
				Bars[i].localScale = new Vector3(Bars[i].localScale.x, gains[i], Bars[i].localScale.z);

            // Update the maximum

            //Get the maximum gain in dB scale
            var maxGain = 20 * Mathf.Log10((float)_capture.MaxGain);

            //Update bar height
            _maximum.localScale = new Vector3(_maximum.localScale.x, (float)(1.33 * (Math.Floor(maxGain - 0.5) / 33.75)) + 0.225f, _maximum.localScale.z);
        }
	}
}
