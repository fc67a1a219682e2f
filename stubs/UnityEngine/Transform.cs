// Stand-in for Unity's engine (UnityEngine), written for this project: Transform and Space.
// Plain: keeps only the behaviour the scripts rely on.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World
	}

	public sealed class Transform : Component
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		// World matrix cache; a dirty transform has dirty descendants too.
		bool dirty = true, invValid;
		Matrix4x4 world, inv;
		Quaternion worldRot;

		void Changed()
		{
			if (dirty)
			{
				return;
			}
			dirty = true;
			invValid = false;
			Physics.Moved(gameObject);
			for (int i = 0; i < children.Count; i++)
			{
				children[i].Changed();
			}
		}

		void Refresh()
		{
			if (!dirty)
			{
				return;
			}
			Matrix4x4 local = Matrix4x4.TRS(lp, lr, ls);
			if (p == null)
			{
				world = local;
				worldRot = lr;
			}
			else
			{
				p.Refresh();
				world = p.world * local;
				worldRot = p.worldRot * lr;
			}
			dirty = false;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Refresh();
				return world;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Refresh();
				if (!invValid)
				{
					inv = world.inverse;
					invValid = true;
				}
				return inv;
			}
		}

		public Vector3 localPosition
		{
			get { return lp; }
			set
			{
				lp = value;
				Changed();
			}
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set
			{
				lr = value;
				Changed();
			}
		}

		public Vector3 localScale
		{
			get { return ls; }
			set
			{
				ls = value;
				Changed();
			}
		}

		public Vector3 position
		{
			get
			{
				Refresh();
				return new Vector3(world.m03, world.m13, world.m23);
			}
			set { localPosition = p == null ? value : p.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get
			{
				Refresh();
				return worldRot;
			}
			set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); }
		}

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return p; }
			set
			{
				if (ReferenceEquals(value, p))
				{
					return;
				}
				Vector3 wp = position;
				Quaternion wr = rotation;
				Vector3 ws = lossyScale;
				SetParentRaw(value);
				if (value == null)
				{
					lp = wp;
					lr = wr;
					ls = ws;
				}
				else
				{
					Vector3 ps = value.lossyScale;
					lp = value.worldToLocalMatrix.MultiplyPoint3x4(wp);
					lr = Quaternion.Inverse(value.rotation) * wr;
					ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				}
				Changed();
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		// Attaches without keeping the world values (Instantiate, Destroy).
		internal void SetParentRaw(Transform value)
		{
			if (p != null)
			{
				p.children.Remove(this);
			}
			p = value;
			if (p != null)
			{
				p.children.Add(this);
			}
			Changed();
		}

		internal void SetLocals(Vector3 pos, Quaternion rot, Vector3 scale)
		{
			lp = pos;
			lr = rot;
			ls = scale;
			Changed();
		}

		internal Transform root
		{
			get { return p == null ? this : p.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Space.World, the only one the scripts use: the move is in world space.
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += translation;
		}

		// The old API: turns about the axis through its own position.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}
}
