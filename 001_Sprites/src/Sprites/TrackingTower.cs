/*
 * Tower that picks and follows a target every frame. While not mid-attack, it rescans
 * GameState.Enemies for the best in-range enemy under its TargetPriority. It then turns to face
 * that target, and once the shot interval has passed it attacks and restamps the shot time.
 * Subclasses extend this through the virtual FaceTarget, SelectTarget and Attack, and the
 * protected Attacking flag and AttackingVisualProvider let slashing towers keep one target for a
 * whole swing.
 */
using System;
using System.Windows;
using SpriteLibrary;
using System.Windows.Resources;

namespace MedievalTowerDefense.Sprites
{
    public class TrackingTower : Tower
    {
        /// <summary>
        /// Null whenever the last scan found no qualifying enemy.
        /// </summary>
        protected Sprite Target { get; set; }

        protected VisualProvider AttackingVisualProvider;
        protected bool Attacking;

        public TargetPriority TargetPriority { get; set; }

        public TrackingTower()
            : base()
        {
            // First is the default priority, so a new tower aims at the enemy furthest along its
            // path.
            this.TargetPriority = TargetPriority.First;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            // Skipping the rescan during the Attacking draw state keeps the target fixed until the
            // swing ends.
            if (this.DrawState != SpriteDrawState.Attacking)
            {
                SelectTarget();
            }
 
            FaceTarget();

            // The interval is 1 / AttacksPerSecond seconds, so 2 attacks per second fire at most
            // every 0.5 s. TimeOfLastShot starts at construction, so a new tower waits one
            // interval before its first attack. A rate of 0 makes the interval infinite, which
            // TimeSpan.FromSeconds rejects with an OverflowException.
            if (TimeOfLastShot + TimeSpan.FromSeconds(1.0 / AttacksPerSecond) < GameClock.GetTime() && Target != null && Interaction != SpriteInteractionState.Ignore)
            {
                Attack();
            }

            base.PrepareForNextFrame(secondsSinceLastFrame);
        }

        protected virtual void FaceTarget()
        {
            if (Target == null)
                return;

            // Sets the tower's angle straight at the target; SlashingTower overrides this to add
            // its offset.
            double angle = MathUtils.FindAngleToCenterOfSprite(this, Target);
            this.Angle = angle;
        }

        protected virtual bool TargetIsInRange()
        {
            if (Target == null)
            {
                return false;
            }

            // Uses the plain center distance, without the half-width allowance that SelectTarget
            // grants.
            double d = MathUtils.DistanceBetweenSpriteCenters(this, Target);

            return (d <= AttackRange);
        }

        /// <summary>
        /// All five branches share the same eligibility test (Active interaction plus the rect and
        /// distance checks) and differ only in the score they compare.
        /// </summary>
        protected virtual void SelectTarget()
        {
            Point point = FootPrintCenter;
            // Square around the footprint center, used as a cheap prefilter before the exact
            // distance test.
            Rect attackRangeRect = new Rect(point.X - AttackRange, point.Y - AttackRange, 2 * AttackRange, 2 * AttackRange);
            // Cleared first, so an empty scan leaves no target and the per-frame check then skips
            // attacking.
            Target = null;

            switch (TargetPriority)
            {
                case TargetPriority.Closest:
                    double closestDistanceFound = double.MaxValue;

                    foreach (Sprite sprite in GameState.Enemies)
                    {
                        if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                            && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                        {
                            // Half the enemy's footprint width is added so that its body, not just
                            // its center, may reach the range: with range 100 and width 40,
                            // centers up to 120 away qualify.
                            if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                                AttackRange + sprite.FootPrint.Width / 2)
                            {
                                // The first qualifying enemy seeds the comparison; later ones
                                // replace it only when strictly closer, so ties keep the earlier
                                // one in enumeration order.
                                if (Target == null)
                                {
                                    Target = sprite;
                                    closestDistanceFound = MathUtils.DistanceBetweenSpriteCenters(this, sprite);
                                }
                                else
                                {
                                    double distance = MathUtils.DistanceBetweenSpriteCenters(this, sprite);

                                    if (distance < closestDistanceFound)
                                    {
                                        Target = sprite;
                                        closestDistanceFound = distance;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // First means furthest along the path: the highest PathIndex wins.
                case TargetPriority.First:
                    int first = 0;
                    
                    foreach (Sprite sprite in GameState.Enemies)
                    {
                        if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                            && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                        {
                            if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                                AttackRange + sprite.FootPrint.Width / 2)
                            {
                                if (Target == null)
                                {
                                    Target = sprite;
                                    // Every enemy in GameState.Enemies must be a PathFollower
                                    // here, or the cast throws InvalidCastException.
                                    first = ((PathFollower)sprite).PathIndex;
                                }
                                else
                                {
                                    // Strictly greater, so among enemies at the same waypoint
                                    // index the earliest enumerated one stays the target.
                                    if (((PathFollower)sprite).PathIndex > first)
                                    {
                                        Target = sprite;
                                        first = ((PathFollower)sprite).PathIndex;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Last picks the lowest PathIndex, the enemy with the least progress.
                case TargetPriority.Last:
                    int last = int.MaxValue;
                    
                    foreach (Sprite sprite in GameState.Enemies)
                    {
                        if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                            && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                        {
                            if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                                AttackRange + sprite.FootPrint.Width / 2)
                            {
                                if (Target == null)
                                {
                                    Target = sprite;
                                    last = ((PathFollower)sprite).PathIndex;
                                }
                                else
                                {
                                    if (((PathFollower)sprite).PathIndex < last)
                                    {
                                        Target = sprite;
                                        last = ((PathFollower)sprite).PathIndex;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Strongest picks the highest Health and Weakest the lowest; both casts require
                // Enemy instances.
                case TargetPriority.Strongest:
                    double strongest = double.MinValue;
           
                    foreach (Sprite sprite in GameState.Enemies)
                    {
                        if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                            && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                        {
                            if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                                AttackRange + sprite.FootPrint.Width / 2)
                            {
                                if (Target == null)
                                {
                                    Target = sprite;
                                    strongest = ((Enemy)sprite).Health;
                                }
                                else
                                {
                                    if (((Enemy)sprite).Health > strongest)
                                    {
                                        Target = sprite;
                                        strongest = ((Enemy)sprite).Health;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TargetPriority.Weakest:
                    double weakest = double.MaxValue;
                    
                    foreach (Sprite sprite in GameState.Enemies)
                    {
                        if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                            && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                        {
                            if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                                AttackRange + sprite.FootPrint.Width / 2)
                            {
                                if (Target == null)
                                {
                                    Target = sprite;
                                    weakest = ((Enemy)sprite).Health;
                                }
                                else
                                {
                                    if (((Enemy)sprite).Health < weakest)
                                    {
                                        Target = sprite;
                                        weakest = ((Enemy)sprite).Health;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    // Reached only for a value outside the defined priorities, such as a cast
                    // integer.
                    throw new ArgumentException("TargetPriority is invalid.");
            }
        }

        protected override void Attack()
        {
            base.Attack();

            // The shot time is stamped after the base plays the sound, restarting the interval
            // that is checked each frame.
            this.TimeOfLastShot = GameClock.GetTime();
        }
    }
}
