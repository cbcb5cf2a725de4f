/*
 * Sprite that walks a list of waypoints. It starts on the first point and checks before each move
 * whether it has arrived. On arrival it aims at a random spot near the next waypoint, and it
 * removes itself after the last one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SpriteLibrary;
using MedievalTowerDefense.PathsAndZones;

namespace MedievalTowerDefense.Sprites
{
    public class PathFollower : ImageSprite
    {
        public List<Point3d> Path { get; set; }
        
        public int PathIndex { get; private set; }


        /// <summary>
        /// Path must hold at least one point, since index 0 is read directly.
        /// </summary>
        public PathFollower(List<Point3d> path)
            : base(GameState.Surface)
        {
            this.Path = path;
            this.PathIndex = 0;
            this.X = Path[PathIndex].X;
            this.Y = Path[PathIndex].Y;

            MoveCenterToDestination(Path[PathIndex].X, Path[PathIndex].Y, Path[PathIndex].Z);
            this.UpdateDestination();
        }

        protected override void MoveSprite(double secondsSinceLastFrame)
        {
            UpdateDestination();
            base.MoveSprite(secondsSinceLastFrame);
        }

        public virtual void UpdateDestination()
        {
            // This is a loop rather than an if, so waypoints already within tolerance of the new
            // destination are skipped in the same frame.
            while (IsWithinDestinationTolerance())
            {
                PathIndex++;

                // have we reached the end of the path?
                if (PathIndex > Path.Count - 1)
                {
                    this.HasReachedEndOfPath();
                    return;
                }

                // we have reached point P[n] but not P[n] + 1
                // move to P[n] + 1

                Point point = RandomPointWithinPoint3d(Path[PathIndex]);

                this.MoveCenterToDestination(point.X, point.Y, Path[PathIndex].Z);
            }
        }

        private Point RandomPointWithinPoint3d(Point3d point3d)
        {
            // Z sets the side of the square the point is drawn from: X 100 with Z 20 gives an X in
            // [90, 110).
            double halfZ = point3d.Z / 2;
            return new Point(
                point3d.X + MathUtils.Random.NextDouble() * point3d.Z - halfZ,
                point3d.Y + MathUtils.Random.NextDouble() * point3d.Z - halfZ);
        }

        protected virtual void HasReachedEndOfPath()
        {
            this.Remove();
        }
    }
}
