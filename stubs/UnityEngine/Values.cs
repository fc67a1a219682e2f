// Stand-in for Unity's engine (UnityEngine), written for this project: the value types and Mathf.
// Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// As in Unity, == allows a tiny difference; Equals is exact.
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o)
		{
			if (!(o is Vector3))
			{
				return false;
			}
			Vector3 v = (Vector3)o;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		const float Deg = (float)(180.0 / Math.PI);
		const float Rad = (float)(Math.PI / 180.0);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis.sqrMagnitude == 0)
			{
				return identity;
			}
			float h = angle * Rad * 0.5f;
			float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.99999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
				{
					ex = (float)(m12 < 0 ? Math.PI / 2 : -Math.PI / 2);
					ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Wrap(ex * Deg), Wrap(ey * Deg), Wrap(ez * Deg));
			}
		}

		static float Wrap(float a)
		{
			a %= 360f;
			if (a < 0)
			{
				a += 360f;
			}
			return a >= 360f ? 0 : a;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here without a message; Unity also returns identity
			// but logs that the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r.sqrMagnitude == 0)
			{
				r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
			}
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		// Rotation whose matrix has the columns r, u, f.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0)
			{
				float s = (float)Math.Sqrt(trace + 1) * 2;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return q;
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized;
			Vector3 b = to.normalized;
			float d = Mathf.Clamp(Vector3.Dot(a, b), -1, 1);
			Vector3 axis = Vector3.Cross(a, b);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (d > 0)
				{
					return identity;
				}
				axis = Vector3.Cross(Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up, a);
			}
			return AngleAxis((float)Math.Acos(d) * Deg, axis);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0)
			{
				return identity;
			}
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1 - 2 * (y * y + z * z)) * s.x;
			m.m01 = 2 * (x * y - w * z) * s.y;
			m.m02 = 2 * (x * z + w * y) * s.z;
			m.m10 = 2 * (x * y + w * z) * s.x;
			m.m11 = (1 - 2 * (x * x + z * z)) * s.y;
			m.m12 = 2 * (y * z - w * x) * s.z;
			m.m20 = 2 * (x * z - w * y) * s.x;
			m.m21 = 2 * (y * z + w * x) * s.y;
			m.m22 = (1 - 2 * (x * x + y * y)) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1;
			return m;
		}

		float Get(int r, int c)
		{
			switch (r * 4 + c)
			{
				case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
				case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
				case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
				case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
			}
		}

		static Matrix4x4 FromArray(float[] a)
		{
			Matrix4x4 m;
			m.m00 = a[0]; m.m01 = a[1]; m.m02 = a[2]; m.m03 = a[3];
			m.m10 = a[4]; m.m11 = a[5]; m.m12 = a[6]; m.m13 = a[7];
			m.m20 = a[8]; m.m21 = a[9]; m.m22 = a[10]; m.m23 = a[11];
			m.m30 = a[12]; m.m31 = a[13]; m.m32 = a[14]; m.m33 = a[15];
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					r[i * 4 + j] = a.Get(i, 0) * b.Get(0, j) + a.Get(i, 1) * b.Get(1, j) + a.Get(i, 2) * b.Get(2, j) + a.Get(i, 3) * b.Get(3, j);
				}
			}
			return FromArray(r);
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector3 p = MultiplyPoint3x4(v);
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			// A w of 0 gives the point undivided here; Unity's MultiplyPoint divides by w without
			// that check, so a zero w gives infinite or NaN components there.
			return w == 1 || w == 0 ? p : p / w;
		}

		// Gauss-Jordan elimination; a singular matrix gives the zero matrix, as Unity does.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
					{
						a[i, j] = Get(i, j);
					}
					a[i, i + 4] = 1;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++)
					{
						if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
						{
							p = r;
						}
					}
					if (Math.Abs(a[p, c]) < 1e-12)
					{
						return new Matrix4x4();
					}
					for (int j = 0; j < 8; j++)
					{
						double t = a[c, j];
						a[c, j] = a[p, j];
						a[p, j] = t;
					}
					double d = a[c, c];
					for (int j = 0; j < 8; j++)
					{
						a[c, j] /= d;
					}
					for (int r = 0; r < 4; r++)
					{
						if (r != c && a[r, c] != 0)
						{
							double f = a[r, c];
							for (int j = 0; j < 8; j++)
							{
								a[r, j] -= f * a[c, j];
							}
						}
					}
				}
				float[] res = new float[16];
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 4; j++)
					{
						res[i * 4 + j] = (float)a[i, j + 4];
					}
				}
				return FromArray(res);
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

		public static Color operator +(Color x, Color y)
		{
			return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask m)
		{
			return m.value;
		}

		public static implicit operator LayerMask(int v)
		{
			LayerMask m;
			m.value = v;
			return m;
		}
	}

	public static class Mathf
	{
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Abs(float v) { return Math.Abs(v); }
		public static float Floor(float v) { return (float)Math.Floor(v); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float v, float min, float max)
		{
			return v < min ? min : v > max ? max : v;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0, 1);
		}

		public static float PingPong(float t, float length)
		{
			float l2 = length * 2;
			t -= (float)Math.Floor(t / l2) * l2;
			return length - Math.Abs(t - length);
		}
	}
}
