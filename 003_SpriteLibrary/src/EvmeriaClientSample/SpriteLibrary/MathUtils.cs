/*
 * Geometry helpers for sprites on a canvas whose Y axis grows downward. Angles are in degrees,
 * measured counterclockwise from the positive X axis as seen on screen, which is why FindPoint and
 * Sprite.MoveSprite subtract the sine term from Y. RotatePoint composes FindAngleToPosition,
 * CalculateDistance and FindPoint into a polar round trip. Segment tests rely on the private
 * intersect routine and look only at whether it returns a point. A shared Random instance is
 * exposed for callers.
 */
using System;
using System.Windows;

namespace SpriteLibrary
{
	public static class MathUtils
	{
		/// <summary>
		/// Distance in pixels that Sprite.MoveCenterToDestination uses when no tolerance is passed.
		/// </summary>
		public const double DefaultDestinationTolerance = 10;

		/// <summary>
		/// Euclidean distance; for example, (0,0) to (3,4) gives 5.
		/// </summary>
		public static double CalculateDistance(double x1, double y1, double x2, double y2)
		{
			double xLen = x1 - x2;
			double yLen = y1 - y2;
			return Math.Sqrt((xLen * xLen) + (yLen * yLen));
		}
        
		public static double Abs(double value)
		{
			if(value < 0)
			{ 
				return value * -1; 
			}
			else { return value; }
		}

		/// <summary>
		/// Uses footprint centers, so scale and any custom footprint change the result.
		/// </summary>
		public static double DistanceBetweenSpriteCenters(Sprite first, Sprite second)
		{
			Point firstCenter = first.FootPrintCenter;

			return CalculateDistance(firstCenter.X,first.FootPrintCenter.Y,second.FootPrintCenter.X,second.FootPrintCenter.Y);
		}
	
        /// <summary>
        /// Returns angle in radians.
        /// </summary>
        public static double DegreesToRadians(double degrees)
        {
            // Example: 180 degrees gives pi.
            return degrees * (TwoPi / 360);
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 360 / TwoPi;
        }

        /// <summary>
        /// Y is subtracted so that positive angles point up on screen; angle 90 at distance 10 from
        /// (0,0) gives roughly (0,-10).
        /// </summary>
        public static Point FindPoint(double originX, double originY, double angle, double distance)
        {
	        double movedX = originX + distance * Math.Cos(MathUtils.DegreesToRadians(angle));
	        double movedY = originY - distance * Math.Sin(MathUtils.DegreesToRadians(angle));
	        return new Point(movedX, movedY);
        }

        /// <summary>
        /// The result is in (0,360]: a target straight to the right gives 360, not 0. Example: from
        /// (0,0), (10,-10) gives 45 and (-10,10) gives 225. A vertical target makes adjEdge 0, and
        /// Atan of infinity yields 90 or 270. When the two points are the same, 0/0 gives NaN.
        /// </summary>
        public static double FindAngleToPosition(double originX, double originY, double toX, double toY)
        {
            //  Y
            //  |
            //  |_X
            double oppEdge = Abs(originY - toY);
            double adjEdge = Abs(originX - toX);
            
            // Right half: above the origin gives 0 to 90, level or below gives 270 to 360.
            if (toX > originX)
            {
               if (toY < originY) //top quadrant
               {
                   return RadiansToDegrees(Math.Atan(oppEdge/adjEdge));
               }
               return 360 - RadiansToDegrees(Math.Atan(oppEdge/adjEdge));
            }

            // Left half, including straight up or down: above gives 90 to 180, level or below
            // gives 180 to 270.
            if (toY < originY)
            {
                return 180 - RadiansToDegrees(Math.Atan(oppEdge/adjEdge));
            }

            return 180 + RadiansToDegrees(Math.Atan(oppEdge/adjEdge));
        }

        /// <summary>
        /// Rect.Intersect leaves Rect.Empty only when there is no overlap, so rectangles that
        /// merely touch along an edge still count as within.
        /// </summary>
        public static bool SpriteIsWithinRect(this Sprite sprite, Rect rect)
        {
            Rect intersection = sprite.FootPrint;
            intersection.Intersect(rect);
            return !intersection.Equals(Rect.Empty);
        }

        /// <summary>
        /// Example: point (10,0) about (0,0) by 90 gives 360 + 90 = 450, which is brought down to
        /// 90, and FindPoint returns about (0,-10), a quarter turn counterclockwise on screen.
        /// </summary>
        public static Point RotatePoint(Point point, Point origin, double angle)
        {
            //find angle
            double pointAngle = FindAngleToPosition(origin.X,origin.Y,point.X,point.Y);
            //find dist
            double dist = CalculateDistance(origin.X,origin.Y,point.X,point.Y);
            pointAngle += angle;
            // These loops bring the sum into [0,360] before the conversion back to a point.
            while (pointAngle > 360)
            {
                pointAngle -= 360;
            }
            while (pointAngle < 0)
            {
                pointAngle += 360;
            }
            return FindPoint(origin.X, origin.Y, pointAngle, dist);
        }

        public static double FindAngleToCenterOfSprite(Sprite first,Sprite second)
        {
			Point firstCenter = first.FootPrintCenter;
		
			return FindAngleToPosition(firstCenter.X,first.FootPrintCenter.Y,second.FootPrintCenter.X,second.FootPrintCenter.Y);
        }

        /// <summary>
        /// Any returned point counts, including the NaN point returned for collinear segments.
        /// </summary>
        public static bool LineSegmantsIntersect(Point a1, Point a2, Point b1, Point b2)
        {
            return MathUtils.intersect(a1.X, a1.Y,
                                       a2.X, a2.Y,
                                       b1.X, b1.Y,
                                       b2.X, b2.Y).HasValue;
        }

        /// <summary>
        /// Tests the segment against each of the four edges, so a segment lying wholly inside the
        /// rectangle crosses none of them and yields false.
        /// </summary>
        public static bool LineIntersectsRectangle(Point a1, Point a2, Rect rect)
        {
            return LineSegmantsIntersect(a1, a2, new Point(rect.Left, rect.Top),
                                                 new Point(rect.Left + rect.Width, rect.Top)) 
                                                 ||
                   LineSegmantsIntersect(a1, a2, new Point(rect.Left, rect.Top),
                                                 new Point(rect.Left, rect.Top + rect.Height))
                                                 ||
                   LineSegmantsIntersect(a1, a2, new Point(rect.Left, rect.Top + rect.Height),
                                                 new Point(rect.Left + rect.Width, rect.Top + rect.Height))
                                                 ||
                   LineSegmantsIntersect(a1, a2, new Point(rect.Left + rect.Width, rect.Top),
                                                 new Point(rect.Left + rect.Width, rect.Top + rect.Height));
        }

        private static double RadicalTwo = Math.Sqrt(2);

        /// <summary>
        /// Used by both degree and radian conversions.
        /// </summary>
        private static double TwoPi = 2 * Math.PI;


        public static Random Random = new Random();

        //The following methods deal with line segment intersection,
        //which is needed by this class.

        /// <summary>
        /// Find the point of intersection between
        /// the lines p1 --> p2 and p3 --> p4.
        /// </summary>
        private static Point? intersect(
            double x1, double y1,
            double x2, double y2,
            double x3, double y3,
            double x4, double y4)
        {
            // Compute a1,b1,c1.
            double a1 = y2 - y1;
            double b1 = x1 - x2;
            // The first line is a1*x + b1*y + c1 = 0, and both p1 and p2 satisfy it.
            double c1 = x2 * y1 - x1 * y2;
            // Compute r3 and r4.
            double r3 = a1 * x3 + b1 * y3 + c1;
            double r4 = a1 * x4 + b1 * y4 + c1;

            // Check signs of r3 and r4.If both point 3 and
            // point 4 lie on same side of line 1,the line
            // segments do not intersect.
            if (r3 != 0 && r4 != 0 && MathUtils.same_sign(r3, r4))
            {
                return null;
            }

            // Compute a2,b2,c2.
            double a2 = y4 - y3;
            double b2 = x3 - x4;
            // The second line is expressed in the same form, through p3 and p4.
            double c2 = x4 * y3 - x3 * y4;

            // Compute r1 and r2.
            double r1 = a2 * x1 + b2 * y1 + c2;
            double r2 = a2 * x2 + b2 * y2 + c2;

            // Check signs of r1 and r2. If both point 1 and 
            // point 2 lie on same side of second line segment,
            // the line segments do not intersect.
            if (r1 != 0 && r2 != 0 && MathUtils.same_sign(r1, r2))
            {
                return null;
            }

            // Line segments intersect: compute intersection point.
            double denom = a1 * b2 - a2 * b1;
            // Test for collinear segments
            if (denom == 0)
            {
                // A zero denominator reached here means the segments lie on one line, because
                // parallel lines that do not coincide were already rejected by the side tests; the
                // NaN point still has a value.
                return new Point(Double.NaN, Double.NaN);
            }

            // offet is half of |denom|; for example, denom -4 gives 2.
            double offet;
            if (denom < 0)
            {
                offet = -denom / 2;
            }
            else
            {
                offet = denom / 2;
            }

            // By Cramer's rule, x = (b1*c2 - b2*c1) / denom; half of |denom| is added to or taken
            // from n before dividing. LineSegmantsIntersect reads only whether a point comes back,
            // so this step does not change its answer.
            double n = b1 * c2 - b2 * c1;
            double num;
            if (n < 0)
            {
                num = (n - offet) / denom;
            }
            else
            {
                num = (n + offet) / denom;
            }

            // Numerator for y by the same rule: (a2*c1 - a1*c2) / denom.
            n = a2 * c1 - a1 * c2;
            double num2;
            if (n < 0)
            {
                num2 = (n - offet) / denom;
            }
            else
            {
                num2 = (n + offet) / denom;
            }
            return new Point(num, num2);
        }

        /// <summary>
        /// Returns true if the passed doubles
        /// have the same value for their sign.
        /// </summary>
        private static bool same_sign(double a, double b)
        {
            // A zero product counts as the same sign, but intersect checks for zeros before
            // calling this.
            return a * b >= 0;
        }


        //alternitive method
        private static Point? findIntersection(Point p1, Point p2, Point p3, Point p4)
        {
            double distAB, distCD, dotProduct, cosine;
            double Uax, Uay, Ubx, Uby, t1, x, y, t2;
            Point result = new Point(0, 0);

            double denominator = p2.X - p1.X;
            double denominatorb = p2.Y - p1.Y;

            double denominatorc = p4.X - p3.X;
            double denominatord = p4.Y - p3.Y;

            double g = p1.X - p3.X;
            double h = p1.Y - p3.Y;

            distAB = Math.Sqrt((denominator * denominator) + (denominatorb * denominatorb));
            distCD = Math.Sqrt((denominatorc * denominatorc) + (denominatord * denominatord));
             
            dotProduct = ((denominator * denominatorc) + (denominatorb * denominatord));
            cosine = dotProduct / (distAB * distCD);

            
            //Parallel lines will have a cosine of 1
            if (MathUtils.Abs(cosine) == 1)
            {
                return null;
            }

            t1 = (denominatord * denominator) - (denominatorc * denominatorb);
            t2 = ((denominatorc * h) - (denominatord * g)) / t1;
            t1 = ((denominator * h) - (denominatorb * g)) / t1;

            result.X = p1.X + t2 * denominator;
            result.Y = p1.Y + t2 * denominatorb;
            
            Uax = result.X - p1.X;
            Ubx = result.X - p2.X;

            Uay = result.Y - p1.Y;
            Uby = result.Y - p2.Y;

            x = Math.Sqrt((Uax * Uax) + (Uay * Uay)) +
                Math.Sqrt((Ubx * Ubx) + (Uby * Uby));

            Uax = result.X - p3.X;
            Ubx = result.X - p4.X;
            Uay = result.Y - p3.Y;
            Uby = result.Y - p4.Y;
            y = Math.Sqrt((Uax * Uax) + (Uay * Uay)) +
                Math.Sqrt((Ubx * Ubx) + (Uby * Uby));

            if ((MathUtils.Abs(distAB - x) > .01)
               ||
              (MathUtils.Abs(distCD - y) > .01))
            {
                return null;
            }

            return result;
        }
    }
}
