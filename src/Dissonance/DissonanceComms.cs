/*
 * On Start, takes the AudioFormat component beside it and wraps it in the MessageRelay exposed as
 * Text. Relayed messages are forwarded to ProcessingChatMessage, and the component connects as
 * LocalPlayerName. It also keeps a set of string tokens and one ConnectionState that both voice
 * interfaces read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Dissonance.Config;
using Object = UnityEngine.Object;

namespace Dissonance
{
	[HelpURL("https://voice-docs.example/reference/core/comms.html")]
	public sealed partial class DissonanceComms : MonoBehaviour, IAudioSource, ICommsTrigger, IVoiceActivation, CachePolicy
	{
		private readonly HashSet<string> _tokens = new HashSet<string>();

		/// <summary>
		/// Being zero-initialised, it starts as ConnectionState.Default (0), not None (-2), and
		/// only IVoiceActivation.Packet writes it.
		/// </summary>
		private ConnectionState _packet;

		private AudioFormat _network;

		/// <summary>
		/// The local player's name, which the network is started with.
		/// </summary>
		public string LocalPlayerName;

		/// <summary>
		/// Sends text over the network; set once the component has started.
		/// </summary>
		public MessageRelay Text { get; private set; }

		public event Action<ChatMessage> ProcessingChatMessage;

		public IEnumerable<string> AvailableMicrophones
		{
			get { return Microphone.devices; }
		}

		ConnectionState IVoiceActivation.Packet
		{
			get { return _packet; }
			set { _packet = value; }
		}

		ConnectionState IAudioSource.Packet2
		{
			get { return _packet; }
		}

		private void Start()
		{
			_network = GetComponent<AudioFormat>();
			Text = new MessageRelay(() => _network);
			_network.StatusChanged += Text.RaiseReferenceReceived;
			Text.ReferenceReceived += message =>
			{
				// Copying the delegate first means a handler that unsubscribes between the null
				// check and the call cannot cause a NullReferenceException.
				var handler = ProcessingChatMessage;
				if (handler != null)
					handler(message);
			};
			// Both subscriptions are made before Connect, so status changes raised while
			// connecting still reach the relay and its listeners.
			_network.Connect(LocalPlayerName, null, null, null, null);
		}

		public bool ContainsToken(string token)
		{
			return token != null && _tokens.Contains(token);
		}

		public bool AddToken(string token)
		{
			return _tokens.Add(token);
		}

		public bool RemoveToken(string token)
		{
			return _tokens.Remove(token);
		}
	}
}
