using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dissonance.Config;
using Dissonance.Networking.Server;
using Dissonance.Networking.Client;
using Dissonance.Threading;
using Dissonance.Networking;
using Object = UnityEngine.Object;

namespace Dissonance
{
	[HelpURL("https://voice-docs.example/reference/core/comms.html")]
	public sealed partial class DissonanceComms : MonoBehaviour, IAudioSource, ICommsTrigger, IVoiceActivation, CachePolicy
	{
	}
}
