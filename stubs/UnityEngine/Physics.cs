// Stand-in for Unity's engine (UnityEngine), written for this project: colliders as world boxes,
// a falling Rigidbody with OnCollisionEnter, a CharacterController that solid boxes stop, and
// the box query. Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		// Physics' own record: the box last filed in its grid, and the cells it covers.
		[NonSerialized] internal Bounds cached;
		[NonSerialized] internal bool filed, loose;
		[NonSerialized] internal int x0, y0, z0, x1, y1, z1, stamp;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		internal virtual bool WorldBox(out Bounds b)
		{
			b = new Bounds(transform.position, Vector3.zero);
			return false;
		}

		// The world box of a local box through the transform.
		internal Bounds Through(Vector3 center, Vector3 extents)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 c = m.MultiplyPoint3x4(center);
			Vector3 e = new Vector3(
				Math.Abs(m.m00) * extents.x + Math.Abs(m.m01) * extents.y + Math.Abs(m.m02) * extents.z,
				Math.Abs(m.m10) * extents.x + Math.Abs(m.m11) * extents.y + Math.Abs(m.m12) * extents.z,
				Math.Abs(m.m20) * extents.x + Math.Abs(m.m21) * extents.y + Math.Abs(m.m22) * extents.z);
			return new Bounds(c, e * 2);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set
			{
				m_Center = value;
				Physics.Changed(this);
			}
		}

		public Vector3 size
		{
			get { return m_Size; }
			set
			{
				m_Size = value;
				Physics.Changed(this);
			}
		}

		internal override bool WorldBox(out Bounds b)
		{
			b = Through(m_Center, m_Size * 0.5f);
			return true;
		}
	}

	// Only made by the mesh combiner when asked to (never here): no box, so it touches nothing.
	public class MeshCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		// An upright line on its position, a little lower than a floor, so that it passes between
		// two boxes that meet at a corner, as a diagonal step of the graph does.
		internal override bool WorldBox(out Bounds b)
		{
			b = new Bounds(transform.position + new Vector3(0f, 0.45f, 0f), new Vector3(0f, 0.9f, 0f));
			return true;
		}

		// Moves by speed per second on the ground plane. A solid (layer 9) box that the move would
		// enter stops it: it slides along the box where one axis of the move enters nothing, and
		// the object is told of the hit in the physics step. A box it already stands in does not
		// stop it.
		public bool SimpleMove(Vector3 speed)
		{
			Vector3 step = new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			Collision hit = Blocked(step);
			if (hit != null)
			{
				Physics.stopped.Add((this, hit));
				Vector3 alongX = new Vector3(step.x, 0, 0), alongZ = new Vector3(0, 0, step.z);
				step = Blocked(alongX) == null ? alongX : Blocked(alongZ) == null ? alongZ : Vector3.zero;
			}
			transform.position += step;
			return true;
		}

		Collision Blocked(Vector3 step)
		{
			Bounds from;
			WorldBox(out from);
			return Physics.Entered(from, new Bounds(from.center + step, from.extents * 2), 1 << 9);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		[NonSerialized] internal HashSet<Collider> touching = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		// Scene colliders, filed by their world box in a grid of unit cells; boxes moved since
		// are refiled before a query. Colliders without a box and very large boxes stay loose.
		static readonly List<Collider> all = new List<Collider>();
		static readonly List<Collider> loose = new List<Collider>();
		static readonly HashSet<Collider> moved = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<long, List<Collider>> grid = new Dictionary<long, List<Collider>>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		// Controllers that a solid box stopped this frame, with the hit.
		internal static readonly List<(CharacterController, Collision)> stopped = new List<(CharacterController, Collision)>();
		static int stamp;
		const int MaxCells = 512;
		const float Touch = 1e-4f;

		internal static void Register(Component c)
		{
			if (c is Rigidbody)
			{
				bodies.Add((Rigidbody)c);
			}
			Collider col = c as Collider;
			if ((object)col != null)
			{
				all.Add(col);
				moved.Add(col);
			}
		}

		internal static void Unregister(Collider c)
		{
			moved.Remove(c);
			Unfile(c);
		}

		internal static void Moved(GameObject go)
		{
			if (go == null || !go.isScene)
			{
				return;
			}
			foreach (Component c in go.comps)
			{
				if (c is Collider && !c.destroyed)
				{
					moved.Add((Collider)c);
				}
			}
		}

		internal static void Changed(Collider c)
		{
			Moved(c.gameObject);
		}

		static long Key(int x, int y, int z)
		{
			return ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF);
		}

		static void RemoveRef(List<Collider> list, Collider c)
		{
			int i = list.FindIndex(x => ReferenceEquals(x, c));
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
		}

		static void Unfile(Collider c)
		{
			if (c.loose)
			{
				RemoveRef(loose, c);
				c.loose = false;
			}
			if (!c.filed)
			{
				return;
			}
			for (int x = c.x0; x <= c.x1; x++)
			{
				for (int y = c.y0; y <= c.y1; y++)
				{
					for (int z = c.z0; z <= c.z1; z++)
					{
						RemoveRef(grid[Key(x, y, z)], c);
					}
				}
			}
			c.filed = false;
		}

		static void File(Collider c)
		{
			Bounds b;
			if (!c.WorldBox(out b))
			{
				c.loose = true;
				loose.Add(c);
				return;
			}
			c.cached = b;
			c.x0 = (int)Math.Floor(b.min.x);
			c.y0 = (int)Math.Floor(b.min.y);
			c.z0 = (int)Math.Floor(b.min.z);
			c.x1 = (int)Math.Floor(b.max.x);
			c.y1 = (int)Math.Floor(b.max.y);
			c.z1 = (int)Math.Floor(b.max.z);
			if ((long)(c.x1 - c.x0 + 1) * (c.y1 - c.y0 + 1) * (c.z1 - c.z0 + 1) > MaxCells)
			{
				c.loose = true;
				loose.Add(c);
				return;
			}
			for (int x = c.x0; x <= c.x1; x++)
			{
				for (int y = c.y0; y <= c.y1; y++)
				{
					for (int z = c.z0; z <= c.z1; z++)
					{
						List<Collider> cell;
						if (!grid.TryGetValue(Key(x, y, z), out cell))
						{
							cell = new List<Collider>();
							grid[Key(x, y, z)] = cell;
						}
						cell.Add(c);
					}
				}
			}
			c.filed = true;
		}

		// Colliders that take part: enabled, on an active object, with a world box in cached.
		static List<Collider> Candidates(Bounds box)
		{
			foreach (Collider c in moved)
			{
				Unfile(c);
				if (!c.destroyed)
				{
					File(c);
				}
			}
			moved.Clear();
			stamp++;
			List<Collider> found = new List<Collider>();
			Vector3 lo = box.min, hi = box.max;
			int x0 = (int)Math.Floor(lo.x), y0 = (int)Math.Floor(lo.y), z0 = (int)Math.Floor(lo.z);
			int x1 = (int)Math.Floor(hi.x), y1 = (int)Math.Floor(hi.y), z1 = (int)Math.Floor(hi.z);
			if ((double)(x1 - x0 + 1) * (y1 - y0 + 1) * (z1 - z0 + 1) > 4096)
			{
				all.RemoveAll(c => c.destroyed);
				foreach (Collider c in all)
				{
					if (c.filed)
					{
						Take(c, found);
					}
				}
			}
			else
			{
				for (int x = x0; x <= x1; x++)
				{
					for (int y = y0; y <= y1; y++)
					{
						for (int z = z0; z <= z1; z++)
						{
							List<Collider> cell;
							if (grid.TryGetValue(Key(x, y, z), out cell))
							{
								foreach (Collider c in cell)
								{
									Take(c, found);
								}
							}
						}
					}
				}
			}
			foreach (Collider c in loose)
			{
				Bounds b;
				if (c.WorldBox(out b))
				{
					c.cached = b;
					Take(c, found);
				}
			}
			return found;
		}

		static void Take(Collider c, List<Collider> found)
		{
			if (c.stamp != stamp && !c.destroyed && c.enabled && c.gameObject.active)
			{
				c.stamp = stamp;
				found.Add(c);
			}
		}

		// Strict: boxes that only touch do not overlap.
		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x < bhi.x - Touch && ahi.x > blo.x + Touch
				&& alo.y < bhi.y - Touch && ahi.y > blo.y + Touch
				&& alo.z < bhi.z - Touch && ahi.z > blo.z + Touch;
		}

		static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0;
		}

		// The orientation is ignored: the box is axis-aligned.
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			Bounds box = new Bounds(center, halfExtents * 2);
			foreach (Collider c in Candidates(box))
			{
				if (InMask(c, layerMask) && Overlap(box, c.cached))
				{
					return true;
				}
			}
			return false;
		}

		// The first collider of the mask that the box to overlaps and the box from does not.
		internal static Collision Entered(Bounds from, Bounds to, int layerMask)
		{
			foreach (Collider c in Candidates(to))
			{
				if (InMask(c, layerMask) && Overlap(to, c.cached) && !Overlap(from, c.cached))
				{
					return Hit(to, c);
				}
			}
			return null;
		}

		// OnCollisionEnter for each stopped controller; then one step for every falling body, and
		// OnCollisionEnter for each new overlap with a collider outside the body's own hierarchy.
		internal static void Step()
		{
			foreach ((CharacterController controller, Collision hit) in stopped.ToArray())
			{
				if (!controller.destroyed)
				{
					controller.gameObject.SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
				}
			}
			stopped.Clear();
			float dt = Time.deltaTime;
			bodies.RemoveAll(b => b.destroyed);
			all.RemoveAll(c => c.destroyed);
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.active)
				{
					continue;
				}
				rb.velocity.y -= 9.81f * dt;
				rb.transform.position += rb.velocity * dt;
				Transform root = rb.transform.root;
				HashSet<Collider> now = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
				List<Collision> hits = new List<Collision>();
				foreach (Collider own in rb.GetComponentsInChildren<Collider>())
				{
					Bounds b;
					if (!own.enabled || !own.WorldBox(out b))
					{
						continue;
					}
					foreach (Collider other in Candidates(b))
					{
						if (!ReferenceEquals(other.transform.root, root) && Overlap(b, other.cached) && now.Add(other) && !rb.touching.Contains(other))
						{
							hits.Add(Hit(b, other));
						}
					}
				}
				rb.touching = now;
				foreach (Collision hit in hits)
				{
					if (!rb.destroyed)
					{
						rb.gameObject.SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		static Collision Hit(Bounds b, Collider other)
		{
			Bounds o = other.cached;
			Vector3 lo = new Vector3(Math.Max(b.min.x, o.min.x), Math.Max(b.min.y, o.min.y), Math.Max(b.min.z, o.min.z));
			Vector3 hi = new Vector3(Math.Min(b.max.x, o.max.x), Math.Min(b.max.y, o.max.y), Math.Min(b.max.z, o.max.z));
			Vector3 normal = Vector3.up;
			if (b.center.y <= o.center.y)
			{
				Vector3 depth = hi - lo, away = b.center - o.center;
				if (depth.x <= depth.y && depth.x <= depth.z)
				{
					normal = new Vector3(away.x < 0 ? -1 : 1, 0, 0);
				}
				else if (depth.z <= depth.y)
				{
					normal = new Vector3(0, 0, away.z < 0 ? -1 : 1);
				}
				else
				{
					normal = new Vector3(0, away.y < 0 ? -1 : 1, 0);
				}
			}
			Collision c = new Collision();
			c.gameObject = other.gameObject;
			c.collider = other;
			ContactPoint p = new ContactPoint();
			p.point = (lo + hi) * 0.5f;
			p.normal = normal;
			c.contacts = new ContactPoint[] { p };
			return c;
		}
	}
}
