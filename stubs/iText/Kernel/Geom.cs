// Stand-in for iText 7's iText.Kernel.Geom: the geometry types Security names.
using System;

namespace iText.Kernel.Geom
{
    /// <summary>
    /// Drops x and y, unlike iText's Rectangle, which keeps the origin and returns it from GetX and
    /// GetY.
    /// </summary>
    public class Rectangle
    {
        private readonly float width;
        private readonly float height;

        public Rectangle(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float GetWidth()
        {
            return width;
        }

        public float GetHeight()
        {
            return height;
        }
    }

    /// <summary>
    /// Empty here; iText's Point holds x and y coordinates.
    /// </summary>
    public class Point
    {
    }

    public class Vector
    {
        public const int I1 = 0;
        public const int I2 = 1;
        public const int I3 = 2;

        private readonly float[] vals;

        public Vector(float x, float y, float z)
        {
            vals = new[] { x, y, z };
        }

        public float Get(int index)
        {
            return vals[index];
        }

        public Vector Subtract(Vector v)
        {
            return new Vector(vals[I1] - v.vals[I1], vals[I2] - v.vals[I2], vals[I3] - v.vals[I3]);
        }

        public Vector Cross(Vector with)
        {
            return new Vector(vals[I2] * with.vals[I3] - vals[I3] * with.vals[I2],
                vals[I3] * with.vals[I1] - vals[I1] * with.vals[I3],
                vals[I1] * with.vals[I2] - vals[I2] * with.vals[I1]);
        }

        public float Dot(Vector with)
        {
            return vals[I1] * with.vals[I1] + vals[I2] * with.vals[I2] + vals[I3] * with.vals[I3];
        }

        public Vector Normalize()
        {
            float length = (float)Math.Sqrt(Dot(this));
            return new Vector(vals[I1] / length, vals[I2] / length, vals[I3] / length);
        }
    }

    public class LineSegment
    {
        private readonly Vector startPoint;
        private readonly Vector endPoint;

        public LineSegment(Vector startPoint, Vector endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        public Vector GetStartPoint()
        {
            return startPoint;
        }

        public Vector GetEndPoint()
        {
            return endPoint;
        }
    }
}
