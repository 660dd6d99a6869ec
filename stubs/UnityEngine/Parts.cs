// Stand-in for the Unity engine: art placeholders (materials, textures, sprites, renderers, particles),
// the animator (records what it is told), rigidbodies, box colliders and Physics.Raycast.
using System;
using System.Collections.Generic;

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

	public class Texture2D : Texture {
		public int width, height;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
	}

	public class RuntimeAnimatorController : Object {
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public enum AnimatorUpdateMode {
		Normal, AnimatePhysics, UnscaledTime
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;
		public string lastTrigger, lastState;
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetTrigger(string name) {
			lastTrigger = name;
		}

		public void Play(string stateName) {
			lastState = stateName;
		}

		public void SetBool(string name, bool value) {
			parameters[name] = value;
		}

		public bool GetBool(string name) {
			object v;
			return parameters.TryGetValue(name, out v) && v is bool && (bool) v;
		}

		public void SetInteger(string name, int value) {
			parameters[name] = value;
		}

		public int GetInteger(string name) {
			object v;
			return parameters.TryGetValue(name, out v) && v is int ? (int) v : 0;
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
		public Vector3 center;
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		// Boxes are axis-aligned: size and center scaled by the lossy scale, around the transform's position.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach(BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				if(!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) {
					continue;
				}
				Vector3 scale = box.transform.lossyScale;
				Vector3 c = box.transform.position + Vector3.Scale(box.center, scale);
				Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				if(!Slab(origin.x, dir.x, c.x, Math.Abs(half.x), ref near, ref far) || !Slab(origin.y, dir.y, c.y, Math.Abs(half.y), ref near, ref far)
					|| !Slab(origin.z, dir.z, c.z, Math.Abs(half.z), ref near, ref far) || near < 0 || near > maxDistance || near >= best) {
					continue;
				}
				best = near;
				hitInfo.point = origin + dir * near;
				hitInfo.distance = near;
				hitInfo.collider = box;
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
