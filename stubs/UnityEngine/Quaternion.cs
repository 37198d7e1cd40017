// Stand-in for Unity's Quaternion (UnityEngine), written for this project: only the members the scripts and the engine stand-in call.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 0.000001f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		// Euler order Z, then X, then Y (Ry * Rx * Rz), angles in degrees.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 360.0), hy = y * (Math.PI / 360.0), hz = z * (Math.PI / 360.0);
			double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (n == 0.0) return Vector3.zero;
				double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				double m00 = 1 - 2 * (qy * qy + qz * qz), m01 = 2 * (qx * qy - qw * qz), m02 = 2 * (qx * qz + qw * qy);
				double m10 = 2 * (qx * qy + qw * qz), m11 = 1 - 2 * (qx * qx + qz * qz), m12 = 2 * (qy * qz - qw * qx);
				double m22 = 1 - 2 * (qx * qx + qy * qy);
				double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
				double ex, ey, ez;
				if (cosX > 1e-5)
				{
					ex = Math.Atan2(-m12, cosX);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else if (m12 < 0)
				{
					ex = Math.PI * 0.5;
					ey = Math.Atan2(m01, m00);
					ez = 0;
				}
				else
				{
					ex = -Math.PI * 0.5;
					ey = Math.Atan2(-m01, m00);
					ez = 0;
				}
				return new Vector3(MakePositive((float)(ex * (180.0 / Math.PI))), MakePositive((float)(ey * (180.0 / Math.PI))), MakePositive((float)(ez * (180.0 / Math.PI))));
			}
			set { this = Euler(value); }
		}

		static float MakePositive(float angle)
		{
			const float negativeFlip = -0.0001f * Mathf.Rad2Deg;
			if (angle < negativeFlip) return angle + 360f;
			if (angle > 360f + negativeFlip) return angle - 360f;
			return angle + 0f;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (mag < Vector3.kEpsilon) return identity;
			double half = angle * (Math.PI / 360.0), s = Math.Sin(half) / mag;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x, fy = forward.y, fz = forward.z;
			double mag = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			// A zero forward vector gives identity silently here, whereas Unity also logs a
			// message that the viewing vector is zero.
			if (mag < Vector3.kEpsilon) return identity;
			fx /= mag; fy /= mag; fz /= mag;
			double rx = upwards.y * fz - upwards.z * fy, ry = upwards.z * fx - upwards.x * fz, rz = upwards.x * fy - upwards.y * fx;
			mag = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (mag < Vector3.kEpsilon) return FromTo(0, 0, 1, fx, fy, fz);
			rx /= mag; ry /= mag; rz /= mag;
			double ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
			return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double fx = fromDirection.x, fy = fromDirection.y, fz = fromDirection.z, tx = toDirection.x, ty = toDirection.y, tz = toDirection.z;
			double fm = Math.Sqrt(fx * fx + fy * fy + fz * fz), tm = Math.Sqrt(tx * tx + ty * ty + tz * tz);
			if (fm < Vector3.kEpsilon || tm < Vector3.kEpsilon) return identity;
			return FromTo(fx / fm, fy / fm, fz / fm, tx / tm, ty / tm, tz / tm);
		}

		// Rotation taking unit vector f onto unit vector t (Moller-Hughes), as a quaternion.
		static Quaternion FromTo(double fx, double fy, double fz, double tx, double ty, double tz)
		{
			double e = fx * tx + fy * ty + fz * tz;
			if (Math.Abs(e) > 1.0 - 0.000001)
			{
				double ax = Math.Abs(fx), ay = Math.Abs(fy), az = Math.Abs(fz);
				double px = 0, py = 0, pz = 0;
				if (ax < ay) { if (ax < az) px = 1; else pz = 1; }
				else { if (ay < az) py = 1; else pz = 1; }
				double[] u = { px - fx, py - fy, pz - fz }, v = { px - tx, py - ty, pz - tz };
				double c1 = 2.0 / (u[0] * u[0] + u[1] * u[1] + u[2] * u[2]);
				double c2 = 2.0 / (v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
				double c3 = c1 * c2 * (u[0] * v[0] + u[1] * v[1] + u[2] * v[2]);
				double[,] m = new double[3, 3];
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < 3; j++) m[i, j] = -c1 * u[i] * u[j] - c2 * v[i] * v[j] + c3 * v[i] * u[j];
					m[i, i] += 1.0;
				}
				return FromMatrix(m[0, 0], m[0, 1], m[0, 2], m[1, 0], m[1, 1], m[1, 2], m[2, 0], m[2, 1], m[2, 2]);
			}
			double cx = fy * tz - fz * ty, cy = fz * tx - fx * tz, cz = fx * ty - fy * tx;
			double h = 1.0 / (1.0 + e);
			return FromMatrix(
				e + h * cx * cx, h * cx * cy - cz, h * cx * cz + cy,
				h * cx * cy + cz, e + h * cy * cy, h * cy * cz - cx,
				h * cx * cz - cy, h * cy * cz + cx, e + h * cz * cz);
		}

		// Rotation matrix (row-major, mRowCol) to quaternion.
		internal static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			double qx, qy, qz, qw, trace = m00 + m11 + m22;
			if (trace > 0.0)
			{
				double root = Math.Sqrt(trace + 1.0);
				qw = 0.5 * root;
				root = 0.5 / root;
				qx = (m21 - m12) * root;
				qy = (m02 - m20) * root;
				qz = (m10 - m01) * root;
			}
			else if (m00 >= m11 && m00 >= m22)
			{
				double root = Math.Sqrt(m00 - m11 - m22 + 1.0);
				qx = 0.5 * root;
				root = 0.5 / root;
				qw = (m21 - m12) * root;
				qy = (m10 + m01) * root;
				qz = (m20 + m02) * root;
			}
			else if (m11 >= m22)
			{
				double root = Math.Sqrt(m11 - m22 - m00 + 1.0);
				qy = 0.5 * root;
				root = 0.5 / root;
				qw = (m02 - m20) * root;
				qz = (m21 + m12) * root;
				qx = (m01 + m10) * root;
			}
			else
			{
				double root = Math.Sqrt(m22 - m00 - m11 + 1.0);
				qz = 0.5 * root;
				root = 0.5 / root;
				qw = (m10 - m01) * root;
				qx = (m02 + m20) * root;
				qy = (m12 + m21) * root;
			}
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
			if (dot < 0.0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (dot < 0.95)
			{
				double angle = Math.Acos(dot), inv = 1.0 / Math.Sin(angle);
				double sa = Math.Sin(angle * (1.0 - t)) * inv, sb = Math.Sin(angle * t) * inv;
				return new Quaternion((float)(a.x * sa + b.x * sb), (float)(a.y * sa + b.y * sb), (float)(a.z * sa + b.z * sb), (float)(a.w * sa + b.w * sb));
			}
			return LerpUnclamped(a, b, t);
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			double qx = a.x + t * (b.x - a.x), qy = a.y + t * (b.y - a.y), qz = a.z + t * (b.z - a.z), qw = a.w + t * (b.w - a.w);
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < Mathf.Epsilon) return identity;
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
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
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
			float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 1f - kEpsilon; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override bool Equals(object other) { return other is Quaternion q && Equals(q); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
