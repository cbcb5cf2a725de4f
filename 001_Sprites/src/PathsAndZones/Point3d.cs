/*
 * A mutable value type with three double coordinates; the constructor chains to this() so the
 * auto-properties can be assigned inside a struct constructor.
 */
namespace MedievalTowerDefense.PathsAndZones
{
    /// <summary>
    /// A point in 3-dimensional space
    /// </summary>
    public struct Point3d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3d(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
