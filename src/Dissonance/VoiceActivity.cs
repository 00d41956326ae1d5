using UnityEngine;

namespace Dissonance
{
	/// <summary>
	/// Links a GameObject, such as a player's avatar, to that player's name. The game links it when
	/// it spawns the avatar.
	/// </summary>
	public class VoiceActivity : MonoBehaviour
	{
		/// <summary>
		/// The comms component of the local player.
		/// </summary>
		public DissonanceComms Comms;

		/// <summary>
		/// The linked player's name, or null when not linked.
		/// </summary>
		public string PlayerName;

		public bool IsLinkedToRemoteName
		{
			get { return PlayerName != null && PlayerName != Comms.LocalPlayerName; }
		}
	}
}
