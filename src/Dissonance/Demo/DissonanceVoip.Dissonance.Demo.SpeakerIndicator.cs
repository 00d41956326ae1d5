using System.Runtime.CompilerServices;
using UnityEngine;
using JetBrains.Annotations;

namespace Dissonance.Demo
{
	/// <summary>
	/// Has no members, so adding it to a GameObject changes nothing.
	/// </summary>
	public class SpeakerIndicator : MonoBehaviour
	{
	}
}
