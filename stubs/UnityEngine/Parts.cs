// Stand-in for the Unity engine: art placeholders (materials, textures, sprites, renderers),
// the animator (records what it is told), rigidbodies, box colliders and Physics.Raycast.
using System;

namespace UnityEngine {

	public class Material : Object {
	}

	public class Texture : Object {
		public Texture() {
		}

		public Texture(string name) {
			this.name = name;
		}
	}

	public class Sprite : Object {
	}

	public class RuntimeAnimatorController : Object {
	}

	public class Renderer : Component {
	}

	public enum AnimatorUpdateMode {
		UnscaledTime
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;
		public string lastTrigger;

		/// <summary>
		/// Only stores the name in lastTrigger, a field Unity's Animator lacks; no animation state
		/// changes.
		/// </summary>
		public void SetTrigger(string name) {
			lastTrigger = name;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		// Boxes are axis-aligned: size scaled by the lossy scale, around the transform's position.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.PositiveInfinity;
			// Only BoxColliders are tested, so Unity's other collider types never report a hit
			// here.
			foreach(BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				if(!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) {
					continue;
				}
				Vector3 scale = box.transform.lossyScale;
				Vector3 c = box.transform.position;
				Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				if(!Slab(origin.x, dir.x, c.x, Math.Abs(half.x), ref near, ref far) || !Slab(origin.y, dir.y, c.y, Math.Abs(half.y), ref near, ref far)
					|| !Slab(origin.z, dir.z, c.z, Math.Abs(half.z), ref near, ref far) || near < 0 || near > maxDistance || near >= best) {
					continue;
				}
				best = near;
				hitInfo.point = origin + dir * near;
			}
			return !float.IsPositiveInfinity(best);
		}

		static bool Slab(float o, float d, float c, float half, ref float near, ref float far) {
			if(d == 0) {
				return o >= c - half && o <= c + half;
			}
			float t1 = (c - half - o) / d, t2 = (c + half - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
