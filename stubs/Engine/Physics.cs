// Stand-in for the Unity engine's physics, camera, rendering and audio: plain rigid bodies on a
// table (no gravity), sphere and axis-aligned box colliders, raycasts, cameras that turn screen
// points into rays, and renderers, textures and audio sources that only print what a player
// would notice.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal bool Usable { get { return enabled && !isDestroyed && gameObject.activeInHierarchy; } }
		internal abstract bool Raycast(Ray ray, out float distance);
		/// <summary>Whether a sphere touches this collider on the table's plane: the way out for it, and how deep.</summary>
		internal abstract bool Contact(SphereCollider other, out Vector3 normal, out float depth);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool Raycast(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - WorldRadius * WorldRadius;
			float disc = b * b - c;
			if (disc < 0)
				return false;
			// A ray that starts inside the sphere hits its far side here, whereas in Unity a
			// raycast does not detect a collider whose inside holds its origin.
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0)
				t = -b + Mathf.Sqrt(disc);
			distance = t;
			return t >= 0;
		}

		internal override bool Contact(SphereCollider other, out Vector3 normal, out float depth)
		{
			normal = other.WorldCenter - WorldCenter;
			normal.y = 0;
			depth = other.WorldRadius + WorldRadius - normal.magnitude;
			if (normal.sqrMagnitude < 1e-12f)
				normal = Vector3.right;
			normal = normal.normalized;
			return depth > 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.position + Vector3.Scale(transform.lossyScale, center);
			Vector3 s = Vector3.Scale(transform.lossyScale, size);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}

		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 min, max;
			Bounds(out min, out max);
			float near = float.MinValue, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0)
				return false;
			// Likewise a ray from inside the box reports the distance to where it leaves, where
			// Unity reports no hit for that box.
			distance = near >= 0 ? near : far;
			return true;
		}

		internal override bool Contact(SphereCollider other, out Vector3 normal, out float depth)
		{
			Vector3 min, max, c = other.WorldCenter;
			float r = other.WorldRadius;
			Bounds(out min, out max);
			normal = Vector3.zero;
			depth = 0;
			// A box whose top is below the sphere's centre, such as the table, carries it: no push sideways.
			if (c.y + r <= min.y || c.y >= max.y)
				return false;
			Vector3 closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), c.y, Mathf.Clamp(c.z, min.z, max.z));
			normal = c - closest;
			if (normal.sqrMagnitude > 1e-12f)
			{
				depth = r - normal.magnitude;
				normal = normal.normalized;
				return depth > 0;
			}
			float[] gaps = { c.x - min.x, max.x - c.x, c.z - min.z, max.z - c.z };
			Vector3[] ways = { -Vector3.right, Vector3.right, -Vector3.forward, Vector3.forward };
			int best = 0;
			for (int i = 1; i < 4; i++)
				if (gaps[i] < gaps[best])
					best = i;
			normal = ways[best];
			depth = gaps[best] + r;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		/// <summary>The default force mode: the velocity changes by F·Δt/m.</summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
				velocity += force * (Engine.FrameStep / mass);
		}

		/// <summary>
		/// Moves the transform at once, while Unity applies MovePosition during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public sealed class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Every non-trigger contact keeps 0.8 of the closing speed, while Unity's default physic
		/// material has no bounciness.
		/// </summary>
		const float Bounce = 0.8f;
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			if ((object)a == null || (object)b == null)
				return;
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (GameObject g in Engine.Live())
			{
				if (g.layer == 2 || !g.activeInHierarchy)
					continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					float d;
					if (col == null || !col.Usable || !col.Raycast(ray, out d) || d > best)
						continue;
					best = d;
					found = true;
					hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = col };
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, int maxDistance)
		{
			return Raycast(ray, out hit, (float)maxDistance);
		}

		/// <summary>Moves the bodies, slows them by drag, bounces touching ones and reports contacts.</summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject g in Engine.Live())
				if (g.activeInHierarchy && g.awakened)
					foreach (Component c in g.components)
						if (c is Collider col && col.enabled)
							colliders.Add(col);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Action> messages = new List<Action>();
			foreach (Collider a in colliders)
			{
				Rigidbody body = a.rigidbody;
				SphereCollider sphere = a as SphereCollider;
				if (body == null || body.isKinematic || sphere == null)
					continue;
				Vector3 step = body.velocity * dt;
				// The vertical part of the velocity never moves a body, so bodies stay at their
				// height, while Unity moves rigid bodies along all three axes.
				step.y = 0;
				a.transform.position += step;
				body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
				body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
				foreach (Collider b in colliders)
				{
					if (b == a || b.gameObject == a.gameObject || ignored.Contains((a, b)) || !b.Usable)
						continue;
					Vector3 normal;
					float depth;
					if (!b.Contact(sphere, out normal, out depth))
						continue;
					var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
					bool entered = now.Add(pair) && !touching.Contains(pair);
					if (a.isTrigger || b.isTrigger)
					{
						if (entered)
						{
							Collider ca = a, cb = b;
							messages.Add(() => { Send(ca, "OnTriggerEnter", cb); Send(cb, "OnTriggerEnter", ca); });
						}
						continue;
					}
					Rigidbody other = b.rigidbody;
					bool moving = other != null && !other.isKinematic && b is SphereCollider;
					Vector3 otherVelocity = moving ? other.velocity : Vector3.zero;
					Vector3 relative = body.velocity - otherVelocity;
					float along = Vector3.Dot(relative, normal);
					if (moving)
					{
						a.transform.position += normal * (depth * 0.5f);
						b.transform.position -= normal * (depth * 0.5f);
						if (along < 0)
						{
							float j = -(1 + Bounce) * along / (1 / body.mass + 1 / other.mass);
							body.velocity += normal * (j / body.mass);
							other.velocity -= normal * (j / other.mass);
						}
					}
					else
					{
						a.transform.position += normal * depth;
						if (along < 0)
							body.velocity -= normal * ((1 + Bounce) * along);
					}
					if (entered)
					{
						Collider ca = a, cb = b;
						Vector3 rv = relative;
						messages.Add(() =>
						{
							Send(ca, "OnCollisionEnter", new Collision { collider = cb, relativeVelocity = rv });
							Send(cb, "OnCollisionEnter", new Collision { collider = ca, relativeVelocity = -rv });
						});
					}
				}
			}
			// Only enter messages are sent here. Pairs that stay in contact or separate get no
			// OnCollisionStay, OnCollisionExit, OnTriggerStay or OnTriggerExit, all of which Unity
			// sends.
			touching = now;
			foreach (Action m in messages)
				m();
		}

		static void Send(Collider to, string message, object arg)
		{
			if (to.isDestroyed)
				return;
			foreach (Component c in new List<Component>(to.gameObject.components))
				if (c is MonoBehaviour && !c.isDestroyed)
					Engine.Call(c, message, arg);
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject g in Engine.Live())
					if (g.activeInHierarchy && g.GetComponent<Camera>() != null)
						cameras.Add(g.GetComponent<Camera>());
				return cameras.ToArray();
			}
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			float aspect = (float)Screen.width / Screen.height;
			float nx = point.x / Screen.width * 2f - 1f;
			float ny = point.y / Screen.height * 2f - 1f;
			Quaternion rot = transform.rotation;
			Vector3 forward = rot * Vector3.forward, right = rot * Vector3.right, up = rot * Vector3.up;
			// Both kinds of ray start at the camera's position, while Unity starts them on the
			// near clip plane, so hit distances here are measured from the camera instead.
			if (orthographic)
			{
				Vector3 origin = transform.position + right * (nx * orthographicSize * aspect) + up * (ny * orthographicSize);
				return new Ray(origin, forward);
			}
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, forward + right * (nx * tan * aspect) + up * (ny * tan));
		}

		/// <summary>The screen pixel where a world point shows (the host's object-name positions).</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 local = inv * (p - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect);
				ny = local.y / orthographicSize;
			}
			else
			{
				float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				nx = local.x / (local.z * tan * aspect);
				ny = local.y / (local.z * tan);
			}
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material shared;

		public bool enabled { get; set; } = true;

		/// <summary>Each renderer gets its own copy of the material on first use, as in the engine.</summary>
		public Material material
		{
			get
			{
				// The copy keeps only the texture and the name, while Unity's copy carries every
				// material property and its name gains " (Instance)".
				if (shared == null || shared.owner != this)
					shared = new Material { owner = this, mainTexture = shared?.mainTexture, name = shared?.name };
				return shared;
			}
			set { shared = value; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { Played(clip); }
		public void PlayOneShot(AudioClip sound) { Played(sound); }
		/// <summary>
		/// volumeScale is ignored here, while Unity multiplies the sound's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip sound, float volumeScale) { Played(sound); }

		void Played(AudioClip sound)
		{
			Engine.Print("sound " + (sound == null ? "none" : sound.name) + (volume == 0 ? " (silent)" : string.Empty));
		}
	}
}
