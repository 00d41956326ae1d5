using UnityEngine;

namespace Dissonance
{
	/// <summary>
	/// A volume, the SphereCollider or BoxCollider on the same GameObject, that knows whether the
	/// scene's AudioListener stands inside it.
	/// </summary>
	public class BaseCommsTrigger : MonoBehaviour
	{
		public bool EnclosesListener
		{
			get
			{
				var listener = FindObjectOfType<AudioListener>();
				if (listener == null)
					return false;

				// The listener's position in the trigger's own space, where the collider is
				// described.
				var point = transform.InverseTransformPoint(listener.transform.position);

				var sphere = GetComponent<SphereCollider>();
				if (sphere != null && Vector3.Distance(point, sphere.center) <= sphere.radius)
					return true;

				var box = GetComponent<BoxCollider>();
				return box != null
					&& Mathf.Abs(point.x - box.center.x) <= box.size.x / 2
					&& Mathf.Abs(point.y - box.center.y) <= box.size.y / 2
					&& Mathf.Abs(point.z - box.center.z) <= box.size.z / 2;
			}
		}
	}
}
