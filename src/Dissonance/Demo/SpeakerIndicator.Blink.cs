using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using JetBrains.Annotations;

namespace Dissonance.Demo
{
	/// <summary>
	/// Finds its parts on its own GameObject: the child "Indicator" with its Light, which is also
	/// the anchor, and the VoiceActivity beside it.
	/// </summary>
	public partial class SpeakerIndicator : MonoBehaviour
	{
		private void Awake()
		{
			IndicatorObject = transform.Find("Indicator").gameObject;
			IndicatorLight = IndicatorObject.GetComponent<Light>();
			Anchor = IndicatorObject.transform;
			Activity = GetComponent<VoiceActivity>();
		}

		/// <summary>
		/// Every half second while the speaker is audible, restores the anchor's height and the
		/// light's intensity, which Update then fades, so the indicator pulses.
		/// </summary>
		private IEnumerator BlinkRoutine()
		{
			while (true)
			{
				if (IsAudible)
				{
					var old = Anchor.localScale;
					Anchor.localScale = new Vector3(old.x, 1, old.z);
					IndicatorLight.intensity = 1;
				}

				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
