// Stand-in for Unity's math value types: Vector2, Vector3, Vector4, Quaternion, Matrix4x4, Color,
// Color32, Rect, Bounds and Ray (left-handed, y up, Euler angles applied Z then X then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float in_X, float in_Y)
		{
			x = in_X;
			y = in_Y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 up => new Vector2(0f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public void Normalize()
		{
			float length = magnitude;
			this = length > 1e-5f ? this / length : zero;
		}

		public static Vector2 operator +(Vector2 in_A, Vector2 in_B) => new Vector2(in_A.x + in_B.x, in_A.y + in_B.y);
		public static Vector2 operator -(Vector2 in_A, Vector2 in_B) => new Vector2(in_A.x - in_B.x, in_A.y - in_B.y);
		public static Vector2 operator *(Vector2 in_A, float in_D) => new Vector2(in_A.x * in_D, in_A.y * in_D);
		public static Vector2 operator /(Vector2 in_A, float in_D) => new Vector2(in_A.x / in_D, in_A.y / in_D);
		// Equal when closer than 1e-5, as in the engine.
		public static bool operator ==(Vector2 in_A, Vector2 in_B) => (in_A - in_B).magnitude < 1e-5f;
		public static bool operator !=(Vector2 in_A, Vector2 in_B) => !(in_A == in_B);
		public static implicit operator Vector2(Vector3 in_V) => new Vector2(in_V.x, in_V.y);
		public static implicit operator Vector3(Vector2 in_V) => new Vector3(in_V.x, in_V.y, 0f);

		public override bool Equals(object in_Other) => in_Other is Vector2 other && x.Equals(other.x) && y.Equals(other.y);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float in_X, float in_Y, float in_Z)
		{
			x = in_X;
			y = in_Y;
			z = in_Z;
		}

		public Vector3(float in_X, float in_Y) : this(in_X, in_Y, 0f)
		{
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);

		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public static float Dot(Vector3 in_A, Vector3 in_B) => in_A.x * in_B.x + in_A.y * in_B.y + in_A.z * in_B.z;
		public static Vector3 Cross(Vector3 in_A, Vector3 in_B) => new Vector3(in_A.y * in_B.z - in_A.z * in_B.y, in_A.z * in_B.x - in_A.x * in_B.z, in_A.x * in_B.y - in_A.y * in_B.x);
		public static Vector3 Scale(Vector3 in_A, Vector3 in_B) => new Vector3(in_A.x * in_B.x, in_A.y * in_B.y, in_A.z * in_B.z);
		public static float Distance(Vector3 in_A, Vector3 in_B) => (in_A - in_B).magnitude;

		// in_T is clamped to 0..1.
		public static Vector3 Lerp(Vector3 in_A, Vector3 in_B, float in_T) => in_A + (in_B - in_A) * Mathf.Clamp01(in_T);

		public static Vector3 operator +(Vector3 in_A, Vector3 in_B) => new Vector3(in_A.x + in_B.x, in_A.y + in_B.y, in_A.z + in_B.z);
		public static Vector3 operator -(Vector3 in_A, Vector3 in_B) => new Vector3(in_A.x - in_B.x, in_A.y - in_B.y, in_A.z - in_B.z);
		public static Vector3 operator -(Vector3 in_A) => new Vector3(-in_A.x, -in_A.y, -in_A.z);
		public static Vector3 operator *(Vector3 in_A, float in_D) => new Vector3(in_A.x * in_D, in_A.y * in_D, in_A.z * in_D);
		public static Vector3 operator *(float in_D, Vector3 in_A) => in_A * in_D;
		public static Vector3 operator /(Vector3 in_A, float in_D) => new Vector3(in_A.x / in_D, in_A.y / in_D, in_A.z / in_D);
		// Equal when closer than 1e-5, as in the engine.
		public static bool operator ==(Vector3 in_A, Vector3 in_B) => (in_A - in_B).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 in_A, Vector3 in_B) => !(in_A == in_B);

		public override bool Equals(object in_Other) => in_Other is Vector3 other && x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float in_X, float in_Y, float in_Z, float in_W)
		{
			x = in_X;
			y = in_Y;
			z = in_Z;
			w = in_W;
		}

		public static Vector4 operator +(Vector4 in_A, Vector4 in_B) => new Vector4(in_A.x + in_B.x, in_A.y + in_B.y, in_A.z + in_B.z, in_A.w + in_B.w);
		public static implicit operator Vector4(Vector3 in_V) => new Vector4(in_V.x, in_V.y, in_V.z, 0f);
	}

	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float in_X, float in_Y, float in_Z, float in_W)
		{
			x = in_X;
			y = in_Y;
			z = in_Z;
			w = in_W;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static float Dot(Quaternion in_A, Quaternion in_B) => in_A.x * in_B.x + in_A.y * in_B.y + in_A.z * in_B.z + in_A.w * in_B.w;

		public static Quaternion Inverse(Quaternion in_Q)
		{
			float lengthSquared = Dot(in_Q, in_Q);
			return new Quaternion(-in_Q.x / lengthSquared, -in_Q.y / lengthSquared, -in_Q.z / lengthSquared, in_Q.w / lengthSquared);
		}

		public static Quaternion AngleAxis(float in_Angle, Vector3 in_Axis)
		{
			Vector3 axis = in_Axis.normalized;
			double half = in_Angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		// Rotates about z first, then x, then y, as the engine does.
		public static Quaternion Euler(float in_X, float in_Y, float in_Z) => AngleAxis(in_Y, Vector3.up) * AngleAxis(in_X, Vector3.right) * AngleAxis(in_Z, Vector3.forward);
		public static Quaternion Euler(Vector3 in_Euler) => Euler(in_Euler.x, in_Euler.y, in_Euler.z);

		// Angles in degrees, each in 0..360; the inverse of Euler.
		public Vector3 eulerAngles
		{
			get
			{
				double m02 = 2.0 * ((double)x * z + (double)w * y);
				double m10 = 2.0 * ((double)x * y + (double)w * z);
				double m11 = 1.0 - 2.0 * ((double)x * x + (double)z * z);
				double m12 = 2.0 * ((double)y * z - (double)w * x);
				double m22 = 1.0 - 2.0 * ((double)x * x + (double)y * y);
				double cosPitch = Math.Sqrt(m10 * m10 + m11 * m11);
				float pitch = (float)Math.Atan2(-m12, cosPitch);
				float yaw;
				float roll;
				if (cosPitch > 1e-6)
				{
					yaw = (float)Math.Atan2(m02, m22);
					roll = (float)Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock: put all of the turn into yaw.
					double m00 = 1.0 - 2.0 * ((double)y * y + (double)z * z);
					double m20 = 2.0 * ((double)x * z - (double)w * y);
					yaw = (float)Math.Atan2(-m20, m00);
					roll = 0f;
				}
				return new Vector3(Mathf.Repeat(pitch * Mathf.Rad2Deg, 360f), Mathf.Repeat(yaw * Mathf.Rad2Deg, 360f), Mathf.Repeat(roll * Mathf.Rad2Deg, 360f));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion LookRotation(Vector3 in_Forward) => LookRotation(in_Forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 in_Forward, Vector3 in_Up)
		{
			Vector3 forward = in_Forward.normalized;
			// A zero forward gives identity here without any message, while Unity also logs that
			// the viewing vector is zero.
			if (forward == Vector3.zero)
			{
				return identity;
			}
			Vector3 right = Vector3.Cross(in_Up, forward);
			if (right.sqrMagnitude < 1e-10f)
			{
				// Up is parallel to forward: any perpendicular will do.
				right = Vector3.Cross(Math.Abs(forward.x) < 0.9f ? Vector3.right : Vector3.forward, forward);
			}
			right = right.normalized;
			Vector3 up = Vector3.Cross(forward, right);
			return FromAxes(right, up, forward);
		}

		// The rotation whose matrix has the given columns.
		private static Quaternion FromAxes(Vector3 in_X, Vector3 in_Y, Vector3 in_Z)
		{
			float trace = in_X.x + in_Y.y + in_Z.z;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((in_Y.z - in_Z.y) / s, (in_Z.x - in_X.z) / s, (in_X.y - in_Y.x) / s, 0.25f * s);
			}
			else if (in_X.x > in_Y.y && in_X.x > in_Z.z)
			{
				float s = (float)Math.Sqrt(1f + in_X.x - in_Y.y - in_Z.z) * 2f;
				q = new Quaternion(0.25f * s, (in_Y.x + in_X.y) / s, (in_Z.x + in_X.z) / s, (in_Y.z - in_Z.y) / s);
			}
			else if (in_Y.y > in_Z.z)
			{
				float s = (float)Math.Sqrt(1f + in_Y.y - in_X.x - in_Z.z) * 2f;
				q = new Quaternion((in_Y.x + in_X.y) / s, 0.25f * s, (in_Z.y + in_Y.z) / s, (in_Z.x - in_X.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + in_Z.z - in_X.x - in_Y.y) * 2f;
				q = new Quaternion((in_Z.x + in_X.z) / s, (in_Z.y + in_Y.z) / s, 0.25f * s, (in_X.y - in_Y.x) / s);
			}
			return Normalize(q);
		}

		private static Quaternion Normalize(Quaternion in_Q)
		{
			float length = (float)Math.Sqrt(Dot(in_Q, in_Q));
			return length < 1e-6f ? identity : new Quaternion(in_Q.x / length, in_Q.y / length, in_Q.z / length, in_Q.w / length);
		}

		// Normalised linear blend along the shorter way; in_T is clamped to 0..1.
		public static Quaternion Lerp(Quaternion in_A, Quaternion in_B, float in_T)
		{
			float t = Mathf.Clamp01(in_T);
			float sign = Dot(in_A, in_B) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(in_A.x + (sign * in_B.x - in_A.x) * t, in_A.y + (sign * in_B.y - in_A.y) * t, in_A.z + (sign * in_B.z - in_A.z) * t, in_A.w + (sign * in_B.w - in_A.w) * t));
		}

		// The angle in degrees between two rotations.
		public static float Angle(Quaternion in_A, Quaternion in_B)
		{
			float dot = Math.Min(Math.Abs(Dot(in_A, in_B)), 1f);
			return dot > 1f - 1e-6f ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion operator *(Quaternion in_A, Quaternion in_B)
		{
			return new Quaternion(
				in_A.w * in_B.x + in_A.x * in_B.w + in_A.y * in_B.z - in_A.z * in_B.y,
				in_A.w * in_B.y - in_A.x * in_B.z + in_A.y * in_B.w + in_A.z * in_B.x,
				in_A.w * in_B.z + in_A.x * in_B.y - in_A.y * in_B.x + in_A.z * in_B.w,
				in_A.w * in_B.w - in_A.x * in_B.x - in_A.y * in_B.y - in_A.z * in_B.z);
		}

		public static Vector3 operator *(Quaternion in_Q, Vector3 in_V)
		{
			Vector3 axis = new Vector3(in_Q.x, in_Q.y, in_Q.z);
			Vector3 t = Vector3.Cross(axis, in_V) * 2f;
			return in_V + t * in_Q.w + Vector3.Cross(axis, t);
		}
	}

	// Row-major fields mRC; the indexer takes [row, column].
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// The stub checks only the combined index row * 4 + column, so an out-of-range pair such
		/// as [0, 5] reads m11 instead of throwing as Unity does for any row or column outside
		/// 0..3.
		/// </summary>
		public float this[int in_Row, int in_Column]
		{
			get
			{
				switch (in_Row * 4 + in_Column)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (in_Row * 4 + in_Column)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public static Matrix4x4 operator *(Matrix4x4 in_A, Matrix4x4 in_B)
		{
			Matrix4x4 result = new Matrix4x4();
			for (int row = 0; row < 4; ++row)
			{
				for (int column = 0; column < 4; ++column)
				{
					float sum = 0f;
					for (int k = 0; k < 4; ++k)
					{
						sum += in_A[row, k] * in_B[k, column];
					}
					result[row, column] = sum;
				}
			}
			return result;
		}

		// Transforms a point, dividing by the resulting w.
		public Vector3 MultiplyPoint(Vector3 in_Point)
		{
			float w = m30 * in_Point.x + m31 * in_Point.y + m32 * in_Point.z + m33;
			return new Vector3(
				m00 * in_Point.x + m01 * in_Point.y + m02 * in_Point.z + m03,
				m10 * in_Point.x + m11 * in_Point.y + m12 * in_Point.z + m13,
				m20 * in_Point.x + m21 * in_Point.y + m22 * in_Point.z + m23) / w;
		}

		// The inverse by Gauss-Jordan elimination; a singular matrix gives the zero matrix.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] work = new double[4, 8];
				for (int row = 0; row < 4; ++row)
				{
					for (int column = 0; column < 4; ++column)
					{
						work[row, column] = this[row, column];
					}
					work[row, row + 4] = 1.0;
				}
				for (int column = 0; column < 4; ++column)
				{
					int pivot = column;
					for (int row = column + 1; row < 4; ++row)
					{
						if (Math.Abs(work[row, column]) > Math.Abs(work[pivot, column]))
						{
							pivot = row;
						}
					}
					if (Math.Abs(work[pivot, column]) < 1e-12)
					{
						return new Matrix4x4();
					}
					for (int k = 0; k < 8; ++k)
					{
						double swap = work[column, k];
						work[column, k] = work[pivot, k];
						work[pivot, k] = swap;
					}
					double scale = work[column, column];
					for (int k = 0; k < 8; ++k)
					{
						work[column, k] /= scale;
					}
					for (int row = 0; row < 4; ++row)
					{
						double factor = work[row, column];
						if (row != column && factor != 0.0)
						{
							for (int k = 0; k < 8; ++k)
							{
								work[row, k] -= factor * work[column, k];
							}
						}
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for (int row = 0; row < 4; ++row)
				{
					for (int column = 0; column < 4; ++column)
					{
						result[row, column] = (float)work[row, column + 4];
					}
				}
				return result;
			}
		}

		// Translation, rotation and scale (scale applied first).
		public static Matrix4x4 TRS(Vector3 in_Position, Quaternion in_Rotation, Vector3 in_Scale)
		{
			Vector3 x = in_Rotation * new Vector3(in_Scale.x, 0f, 0f);
			Vector3 y = in_Rotation * new Vector3(0f, in_Scale.y, 0f);
			Vector3 z = in_Rotation * new Vector3(0f, 0f, in_Scale.z);
			return new Matrix4x4
			{
				m00 = x.x, m01 = y.x, m02 = z.x, m03 = in_Position.x,
				m10 = x.y, m11 = y.y, m12 = z.y, m13 = in_Position.y,
				m20 = x.z, m21 = y.z, m22 = z.z, m23 = in_Position.z,
				m33 = 1f
			};
		}

		// OpenGL-style projections as the engine builds them (camera looks down -z, depth -1..1).
		public static Matrix4x4 Perspective(float in_FieldOfView, float in_Aspect, float in_Near, float in_Far)
		{
			float f = 1f / (float)Math.Tan(in_FieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Matrix4x4
			{
				m00 = f / in_Aspect,
				m11 = f,
				m22 = -(in_Far + in_Near) / (in_Far - in_Near),
				m23 = -2f * in_Far * in_Near / (in_Far - in_Near),
				m32 = -1f
			};
		}

		public static Matrix4x4 Ortho(float in_Left, float in_Right, float in_Bottom, float in_Top, float in_Near, float in_Far)
		{
			return new Matrix4x4
			{
				m00 = 2f / (in_Right - in_Left),
				m03 = -(in_Right + in_Left) / (in_Right - in_Left),
				m11 = 2f / (in_Top - in_Bottom),
				m13 = -(in_Top + in_Bottom) / (in_Top - in_Bottom),
				m22 = -2f / (in_Far - in_Near),
				m23 = -(in_Far + in_Near) / (in_Far - in_Near),
				m33 = 1f
			};
		}
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float in_R, float in_G, float in_B, float in_A)
		{
			r = in_R;
			g = in_G;
			b = in_B;
			a = in_A;
		}

		public static Color white => new Color(1f, 1f, 1f, 1f);

		// in_T is clamped to 0..1.
		public static Color Lerp(Color in_A, Color in_B, float in_T)
		{
			float t = Mathf.Clamp01(in_T);
			return new Color(in_A.r + (in_B.r - in_A.r) * t, in_A.g + (in_B.g - in_A.g) * t, in_A.b + (in_B.b - in_A.b) * t, in_A.a + (in_B.a - in_A.a) * t);
		}

		public static implicit operator Color(Vector4 in_V) => new Color(in_V.x, in_V.y, in_V.z, in_V.w);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte in_R, byte in_G, byte in_B, byte in_A)
		{
			r = in_R;
			g = in_G;
			b = in_B;
			a = in_A;
		}

		public static implicit operator Color32(Color in_C) => new Color32(ToByte(in_C.r), ToByte(in_C.g), ToByte(in_C.b), ToByte(in_C.a));

		private static byte ToByte(float in_Value) => (byte)Mathf.Round(Mathf.Clamp01(in_Value) * 255f);
	}

	[Serializable]
	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float in_X, float in_Y, float in_Width, float in_Height)
		{
			x = in_X;
			y = in_Y;
			width = in_Width;
			height = in_Height;
		}

		public Vector2 size => new Vector2(width, height);
	}

	// An axis-aligned box.
	[Serializable]
	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Bounds(Vector3 in_Center, Vector3 in_Size)
		{
			center = in_Center;
			extents = in_Size * 0.5f;
		}

		public Vector3 size => extents * 2f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		/// <summary>
		/// The setter keeps the vector as given, whereas Unity normalises the direction on
		/// assignment as well as in the constructor.
		/// </summary>
		public Vector3 direction { get; set; }

		// The direction is normalised.
		public Ray(Vector3 in_Origin, Vector3 in_Direction)
		{
			origin = in_Origin;
			direction = in_Direction.normalized;
		}

		public Vector3 GetPoint(float in_Distance) => origin + direction * in_Distance;
	}
}
