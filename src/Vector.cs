using System;

namespace PRIBEVIO.ScreenAPIMath
{
	/// <summary>
	/// A four-component vector. X, Y and Z are a position or velocity in the room frame; W is carried along.
	/// </summary>
	public class Vector
	{
		#region Public properties
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public double W { get; set; }

		/// <summary>
		/// Reads a component by index: 0 is X, 1 is Y, 2 is Z.
		/// </summary>
		public double this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return X;
					case 1: return Y;
					case 2: return Z;
					default: throw new IndexOutOfRangeException();
				}
			}
		}
		#endregion

		#region Public functions
		public Vector(double x, double y, double z, double w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		/// <summary>
		/// Returns the length of (X, Y, Z).
		/// </summary>
		public double magnitude()
		{
			return Math.Sqrt(X * X + Y * Y + Z * Z);
		}

		public static Vector operator +(Vector a, Vector b)
		{
			return new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
		}

		public static Vector operator *(Vector v, double s)
		{
			return new Vector(v.X * s, v.Y * s, v.Z * s, v.W * s);
		}

		public static Vector operator *(double s, Vector v)
		{
			return v * s;
		}
		#endregion
	}
}
