/*
 * A projectile that homes on a moving target and turns at a limited rate. It removes itself on
 * impact or when its target is gone. Each frame, PrepareForNextFrame runs the hit test before the
 * base update moves the sprite. On a hit, both the weapon and the target get RegisterCollision,
 * and the weapon's own handler removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MedievalTowerDefense.Sprites;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class TrackingWeapon : Weapon
    {
        public Sprite Target { get; protected set; }

        public TrackingWeapon(Point origin, double range, double damage)
            : base(origin, range, damage)
        {


        }

        /// <summary>
        /// The destination is reset each frame to the target's current footprint center with a
        /// tolerance of 5, so the weapon follows a moving target.
        /// </summary>
        protected override void MoveSprite(double secondsSinceLastFrame)
        {
            if (Target != null)
            {
                MoveCenterToDestination(Target.FootPrintCenter.X, Target.FootPrintCenter.Y, 5);
            }

            double distance = double.MaxValue;
            if (ShouldMoveToDestination)
            {
                Point spriteCenter = this.FootPrintCenter;
                distance = MathUtils.CalculateDistance(spriteCenter.X, spriteCenter.Y, DestinationX, DestinationY);
                if (distance <= DestinationArrivalTolerance)
                {
                    ShouldMoveToDestination = false;
                    VelocityInPixelsPerSecond = 0;
                }
                else
                {
                    double angleToDestination = MathUtils.FindAngleToPosition(spriteCenter.X, spriteCenter.Y, DestinationX, DestinationY);

                    // Picks among angleToDestination and its ±360 forms, whichever is nearest the
                    // current Angle, so the turn takes the short way. With Angle 350 and a target
                    // at 10, the target becomes 370 and the weapon turns 20 degrees instead of
                    // 340.
                    double angleDistance = MathUtils.Abs(angleToDestination - Angle);
                    
                    if(angleDistance > MathUtils.Abs((angleToDestination + 360) - Angle))
                    {
                        angleToDestination += 360;
                    }

                    if (angleDistance > MathUtils.Abs((angleToDestination - 360) - Angle))
                    {
                        angleToDestination -= 360;
                    }

                    // Each turn step is capped at the rate times elapsed time times Boost, and
                    // Max/Min stop it from passing the target angle.
                    if (angleToDestination < Angle)
                    {
                        Angle = Math.Max(Angle - RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * Boost, angleToDestination);
                    }

                    if (angleToDestination > Angle)
                    {
                        Angle = Math.Min(Angle + RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * Boost, angleToDestination);
                    }

                    // Brings the angle back into the 0 to 360 range after the ±360 adjustment, so
                    // 370 becomes 10.
                    if (Angle < 0)
                    {
                        Angle = Angle + 360;
                    }

                    if (Angle > 360)
                    {
                        Angle = Angle - 360;
                    }
                    VelocityInPixelsPerSecond += AccelerationInPixelsPerSecondPerSecond * secondsSinceLastFrame;
                }
            }

            // Limits the step so the weapon stops at the destination instead of passing it. The
            // distance stays at MaxValue when no destination is set.
            double distanceToMove = VelocityInPixelsPerSecond * secondsSinceLastFrame * Boost;
            if (distanceToMove > distance)
            {
                distanceToMove = distance;
            }

            double angle = MathUtils.DegreesToRadians(Angle);

            X += (distanceToMove) * Math.Cos(angle);
            // Y is subtracted because screen Y grows downward, so an angle of 90 moves the sprite
            // up.
            Y -= (distanceToMove) * Math.Sin(angle);
        }

        public void SetTarget(Sprite target)
        {
            Target = target;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            DoHitTest();
            base.PrepareForNextFrame(secondsSinceLastFrame);
        }

        public override void RegisterCollision(Sprite otherSprite)
        {
            base.RegisterCollision(otherSprite);
            Remove();

        }

        /// <summary>
        /// Removes the weapon when it has no target, or when the target is no longer Active and the
        /// weapon has reached its destination.
        /// </summary>
        virtual protected void DoHitTest()
        {
            if(Target != null && IntersectsWith(Target))
            {
                RegisterCollision(Target);
                Target.RegisterCollision(this);
            }
            else if (Target == null || ((Target.Interaction != SpriteInteractionState.Active) && IsWithinDestinationTolerance()))
            {
                Remove();
            }
        }

    }
}
