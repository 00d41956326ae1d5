/*
 * Shows an indicator while IsAudible holds and, while it is shown, shrinks its anchor's height and
 * dims its light toward zero.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Dissonance.Demo
{
	public partial class SpeakerIndicator
		: MonoBehaviour
	{
		private GameObject IndicatorObject;
		private Light IndicatorLight;
		private Transform Anchor;

		private float FadeSpeed;

		private SpeakerState Status;
		private VoiceActivity Activity;

		private bool IsAudible
		{
			get { return Activity.IsLinkedToRemoteName;
            }
		}

		private void OnEnable()
		{
			StartCoroutine(BlinkRoutine());
		}
		private void OnDisable()
		{
			
		}

		private void Update()
		{
			if (IndicatorObject.activeSelf)
			{
				FadeAnchorHeight(Anchor, Time.deltaTime);
				SetLightIntensity(IndicatorLight, Time.deltaTime);
			}

            // Activation is applied after the fades, so on the frame that first shows the
            // indicator its scale and light stay untouched until the next frame.
            IndicatorObject.SetActive(IsAudible);
		}

		private static void FadeAnchorHeight([NotNull] Transform anchor, float deltaTime)
		{
			var old = anchor.localScale;
			// At 0.6 per second a height of 1 reaches 0 in about 1.7 seconds, and the light dims
			// at the same rate.
			anchor.localScale = new Vector3(old.x, Mathf.MoveTowards(anchor.localScale.y, 0, deltaTime * 0.6f), old.z);
		}

		private static void SetLightIntensity([NotNull] Light light, float deltaTime)
		{
			light.intensity = Mathf.MoveTowards(light.intensity, 0, deltaTime * 0.6f);
		}
	}
}
