/*
 * Draws a unit cube over whichever comms trigger currently encloses the listener, and blends its
 * material when that changes. Awake builds the cube under a holder object and gathers the
 * BaseCommsTrigger objects found through Resources. Update reparents the holder into an enclosing
 * trigger, or out of one the listener has left. It then resizes the holder to that trigger's
 * sphere or box collider and restarts a one second material blend.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Dissonance.Demo
{
	public class TriggerVisualizer
		: MonoBehaviour
	{
		private GameObject _visualization;
		
		private BaseCommsTrigger[] _allTriggers;

		//Materials 
		private Material _defaultMaterial;
		private Material _seenTriggerMaterial;

		private float _transitionTime;

		public Color Color;

		[UsedImplicitly]
		private void Awake()
		{
			var mesh = GameObject.CreatePrimitive(PrimitiveType.Cube);
			mesh.GetComponent<Collider>().enabled = false;

			_visualization = new GameObject("Comms Volume Visualization");
			mesh.transform.SetParent(_visualization.transform, true);

			_allTriggers = Resources.FindObjectsOfTypeAll<BaseCommsTrigger>();

			_defaultMaterial = GetComponent<Renderer>().sharedMaterial;
			_seenTriggerMaterial = Resources.Load<Material>("DissonanceComms/SeenTrigger");
		}

		[UsedImplicitly]
		private void Update()
		{
			if (_visualization.activeSelf)
			{
				var changed = false;
				foreach (var trig in _allTriggers)
				{
					//Only consider active triggers
					if (trig.isActiveAndEnabled == false)
						continue;

					//If the trigger has just entered/exited this trigger recompute material change
					if (trig.EnclosesListener)
					{
						// GetComponentInChildren<Transform> finds the trigger's own transform
						// first, so the holder is parented directly to the trigger. SetParent with
						// false keeps the holder's local values, which the collider sizing then
						// overwrites.
						if (_visualization.transform.parent != trig.GetComponentInChildren<Transform>())
						{
							_visualization.transform.SetParent(trig.GetComponentInChildren<Transform>(), false);
							changed = true;
						}
					}
					else if (_visualization.transform.parent == trig.GetComponentInChildren<Transform>())
					{
						_visualization.transform.SetParent(null, false);
						changed = true;
					}
				}

				if (changed)
				{
					var parent = _visualization.transform.parent;
					if (parent != null)
					{
						var sphere = parent.GetComponent<SphereCollider>();
						if (sphere != null)
							SetColliderProperties(sphere);

						var box = parent.GetComponent<BoxCollider>();
						if (box != null)
							SetColliderProperties(box);
					}
					
					_transitionTime = 0;
				}
			}

			//Blend between materials on state change
			if (_transitionTime < 1)
			{
				_transitionTime += Time.deltaTime;
				if (_transitionTime >= 1)
					_transitionTime = 1;

				// With no parent, the blend runs from the seen-trigger material back to the
				// default; otherwise it runs the other way. _transitionTime climbs by frame time,
				// so the blend takes about one second.
				var old = _visualization.transform.parent == null ? _seenTriggerMaterial : _defaultMaterial;
				var targ = _visualization.transform.parent == null ? _defaultMaterial : _seenTriggerMaterial;

				_visualization.GetComponentInChildren<Renderer>().material.Lerp(old, targ, _transitionTime);
			}
		}

		private void SetColliderProperties(SphereCollider trigger)
		{
			var t = _visualization.transform;

			t.localPosition = trigger.center;
			// The primitive cube is one unit wide, so a radius of 3 gives a scale of 6 on each
			// axis.
			t.localScale = new Vector3(trigger.radius * 2, trigger.radius * 2, trigger.radius * 2);
			t.localRotation = Quaternion.identity;
		}

		private void SetColliderProperties([NotNull] BoxCollider trigger)
		{
			var t = _visualization.transform;

			t.localPosition = trigger.center;
			t.localScale = trigger.size;
			t.localRotation = Quaternion.identity;
		}
	}
}
