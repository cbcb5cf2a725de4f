/*
 * A bolas-throwing tower that picks an enemy by its TargetPriority, turns toward it and plays a
 * one-shot throw animation. While that animation runs, a frame notification launches one Bolas
 * from the tower's rotated hand position and aims it at Target. The Attacking flag links the
 * steps: ShootingFrameNotification sets it after a throw, and the animation-ended handler clears
 * it and returns the tower to Normal. Upgrade swaps in red or blue animation sets. Every set
 * shares the same handlers, so the throw cycle stays the same at each level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class BolasThrower : TrackingTower
    {
        /// <summary>
        /// Default animation pair. The red and blue pairs below replace it at levels 1 and 2.
        /// </summary>
        VisualProvider normalProvider;
        VisualProvider shootingProvider;


        VisualProvider normalProviderRed;
        VisualProvider shootingProviderRed;
        VisualProvider normalProviderBlue;
        VisualProvider shootingProviderBlue;

        /// <summary>
        /// Offset from the footprint center to the point where a bolas is released, before
        /// rotation. It is set once in the constructor.
        /// </summary>
        Point WeaponOffsetFromCenter;

        public BolasThrower()
        {

            normalProvider = new VisualProvider(6 * 4,
                    ImageSourceCache.GetImageSource("BolasThrowerFrame1"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame2"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame3"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame4")
                    );

            // The throw sequence shows frame 1, then frame 5 three times. The trailing 1 goes to
            // the provider together with the frames that drive FrameNotification.
            shootingProvider = new VisualProvider(4 * 4, new ImageSource[] {
                   ImageSourceCache.GetImageSource("BolasThrowerFrame1"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5")
                    }, 1);
            normalProviderRed = new VisualProvider(6 * 4,
                    ImageSourceCache.GetImageSource("BolasThrowerFrame1Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame2Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame3Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame4Red")
                    );

            shootingProviderRed = new VisualProvider(4 * 4, new ImageSource[] {
                   ImageSourceCache.GetImageSource("BolasThrowerFrame1Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Red"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Red")
                    }, 1);
            normalProviderBlue = new VisualProvider(6 * 4,
                    ImageSourceCache.GetImageSource("BolasThrowerFrame1Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame2Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame3Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame4Blue")
                    );

            shootingProviderBlue = new VisualProvider(4 * 4, new ImageSource[] {
                   ImageSourceCache.GetImageSource("BolasThrowerFrame1Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Blue"),
                    ImageSourceCache.GetImageSource("BolasThrowerFrame5Blue")
                    }, 1);

            // Only the default pair is registered at first. Upgrade clears the providers and
            // registers the colored pairs.
            StateVisualProviders.Add(SpriteDrawState.Attacking, shootingProvider);
            StateVisualProviders.Add(SpriteDrawState.Normal, normalProvider);
            DrawState = SpriteDrawState.Normal;

            shootingProvider.AutoRepeat = false;

            ScaleTransform.ScaleX = 1;
            ScaleTransform.ScaleY = 1;

            // The red and blue throw providers also get these handlers, so a throw after an
            // upgrade still spawns a bolas and resets the state.
            shootingProvider.FrameNotification += ShootingFrameNotification;
            shootingProvider.AnimationHasEnded += shootingProvider_StateHasEnded;

            shootingProviderRed.FrameNotification += ShootingFrameNotification;
            shootingProviderRed.AnimationHasEnded += shootingProvider_StateHasEnded;

            shootingProviderBlue.FrameNotification += ShootingFrameNotification;
            shootingProviderBlue.AnimationHasEnded += shootingProvider_StateHasEnded;

            base.SetFootprint(14, 42, 32, 38);

            // Puts the rotation center at the footprint center, measured from the sprite's
            // position. The tower then turns about its footprint instead of its top-left corner.
            RotateTransform.CenterX = FootPrintCenter.X - X;
            RotateTransform.CenterY = FootPrintCenter.Y - Y;
            SetScale(Defaults.Scale);

            // Computed after SetScale, so the offset follows the current scale. At scale 0.5 it is
            // (15, -25): right of and above the center.
            WeaponOffsetFromCenter = new Point(30 * ScaleTransform.ScaleX, -50 * ScaleTransform.ScaleY);


        }

        /// <summary>
        /// After base.Upgrade, level 1 switches to the red animations and level 2 to the blue ones.
        /// Any other level keeps the current providers.
        /// </summary>
        public override void Upgrade()
        {
            base.Upgrade();
            if (Level == 1)
            {
                StateVisualProviders.Clear();
                StateVisualProviders.Add(SpriteDrawState.Attacking, shootingProviderRed);
                StateVisualProviders.Add(SpriteDrawState.Normal, normalProviderRed);

            }
            if (Level == 2)
            {
                StateVisualProviders.Clear();
                StateVisualProviders.Add(SpriteDrawState.Attacking, shootingProviderBlue);
                StateVisualProviders.Add(SpriteDrawState.Normal, normalProviderBlue);

            }
        }

        /// <summary>
        /// Runs when a throw animation ends. Clearing Attacking lets the next throw's frame
        /// notification launch a new bolas.
        /// </summary>
        void shootingProvider_StateHasEnded(object sender, EventArgs e)
        {
            DrawState = SpriteDrawState.Normal;
            Attacking = false;
        }
        
        /// <summary>
        /// Switches to the throw animation only when it is not already showing.
        /// </summary>
        protected override void Attack()
        {
            base.Attack();
            if (DrawState != SpriteDrawState.Attacking)
            {
                DrawState = SpriteDrawState.Attacking;
             
             }
        }

        /// <summary>
        /// With no target the angle stays as it is. Otherwise the angle toward the target is offset
        /// by 300 degrees; a target at 60 degrees gives an Angle of 360.
        /// </summary>
        protected override void FaceTarget()
        {
            if (Target == null) {return;}
            double angleToTarget = SpriteLibrary.MathUtils.FindAngleToCenterOfSprite(this, Target);
            this.Angle = angleToTarget + 300;
        }

        /// <summary>
        /// Target is reset to null first, so no enemy in range leaves the tower with no target. An
        /// enemy qualifies if it lies inside a square of side 2*AttackRange around the footprint
        /// center, is Active, and has a Boost of at least 1, so slowed enemies are skipped. It must
        /// also be no farther than AttackRange plus half its footprint width. With AttackRange 100
        /// and width 40, centers up to 120 apart count.
        /// </summary>
        protected override void SelectTarget()
        {
            Point center = FootPrintCenter;
            Rect range = new Rect(center.X - AttackRange, center.Y - AttackRange, 2 * AttackRange, 2 * AttackRange);
            Target = null;

            double distanceToBeat;
            double distance;
            int pathIndexToBeat;
            double healthToBeat;

            switch (TargetPriority)
            {
                // Picks the nearest enemy. The strict less-than keeps the earlier enemy in
                // GameState.Enemies when two are the same distance away.
                case TargetPriority.Closest:
                    distanceToBeat = double.MaxValue;
                    foreach (Sprite s in GameState.Enemies)
                    {
                        if (SpriteLibrary.MathUtils.SpriteIsWithinRect(s, range)
                            && s.Interaction == SpriteInteractionState.Active && s.Boost >= 1)
                        {
                            if (!(MathUtils.DistanceBetweenSpriteCenters(this, s) > 
                                AttackRange + s.FootPrint.Width / 2)                                )
                            {
                                if (Target == null)
                                {
                                    Target = s;
                                    distanceToBeat = MathUtils.DistanceBetweenSpriteCenters(this, s);
                                }
                                else
                                {
                                    distance = MathUtils.DistanceBetweenSpriteCenters(this, s);
                                    if (distance < distanceToBeat)
                                    {
                                        Target = s;
                                        distanceToBeat = distance;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Picks the highest PathIndex, the enemy farthest along its path. Each qualifying
                // enemy must be a PathFollower, or the cast gives null and reading PathIndex
                // throws. Ties keep the earlier enemy.
                case TargetPriority.First:
                    pathIndexToBeat = 0;
                    foreach (Sprite s in GameState.Enemies)
                    {
                        if (SpriteLibrary.MathUtils.SpriteIsWithinRect(s, range)
                            && s.Interaction == SpriteInteractionState.Active && s.Boost >= 1)
                        {
                            if (!(MathUtils.DistanceBetweenSpriteCenters(this, s) > 
                                AttackRange + s.FootPrint.Width / 2))
                            {
                                if (Target == null)
                                {
                                    Target = s;
                                    pathIndexToBeat = (s as PathFollower).PathIndex;
                                }
                                else
                                {
                                    if ((s as PathFollower).PathIndex > pathIndexToBeat)
                                    {
                                        Target = s;
                                        pathIndexToBeat = (s as PathFollower).PathIndex;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Picks the lowest PathIndex, the enemy least far along. It starts from
                // int.MaxValue so the first qualifying enemy always wins.
                case TargetPriority.Last:
                    pathIndexToBeat = int.MaxValue;
                    foreach (Sprite s in GameState.Enemies)
                    {
                        if (SpriteLibrary.MathUtils.SpriteIsWithinRect(s, range)
                            && s.Interaction == SpriteInteractionState.Active && s.Boost >= 1)
                        {
                            if (!(MathUtils.DistanceBetweenSpriteCenters(this, s) > 
                                AttackRange + s.FootPrint.Width / 2))
                            {
                                if (Target == null)
                                {
                                    Target = s;
                                    pathIndexToBeat = (s as PathFollower).PathIndex;
                                }
                                else
                                {
                                    if ((s as PathFollower).PathIndex < pathIndexToBeat)
                                    {
                                        Target = s;
                                        pathIndexToBeat = (s as PathFollower).PathIndex;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Picks the enemy with the most Health, which needs each qualifying enemy to be an
                // Enemy. Ties keep the earlier one.
                case TargetPriority.Strongest:
                    healthToBeat = double.MinValue;
                    foreach (Sprite s in GameState.Enemies)
                    {
                        if (SpriteLibrary.MathUtils.SpriteIsWithinRect(s, range)
                            && s.Interaction == SpriteInteractionState.Active && s.Boost >= 1)
                        {
                            if (!(MathUtils.DistanceBetweenSpriteCenters(this, s) > 
                                AttackRange + s.FootPrint.Width / 2))
                            {
                                if (Target == null)
                                {
                                    Target = s;
                                    healthToBeat = (s as Enemy).Health;
                                }
                                else
                                {
                                    if ((s as Enemy).Health > healthToBeat)
                                    {
                                        Target = s;
                                        healthToBeat = (s as Enemy).Health;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Picks the enemy with the least Health. Ties keep the earlier one.
                case TargetPriority.Weakest:
                    healthToBeat = double.MaxValue;
                    foreach (Sprite s in GameState.Enemies)
                    {
                        if (SpriteLibrary.MathUtils.SpriteIsWithinRect(s, range)
                            && s.Interaction == SpriteInteractionState.Active && s.Boost >= 1)
                        {
                            if (!(MathUtils.DistanceBetweenSpriteCenters(this, s) > 
                                AttackRange + s.FootPrint.Width / 2))
                            {
                                if (Target == null)
                                {
                                    Target = s;
                                    healthToBeat = (s as Enemy).Health;
                                }
                                else
                                {
                                    if ((s as Enemy).Health < healthToBeat)
                                    {
                                        Target = s;
                                        healthToBeat = (s as Enemy).Health;
                                    }
                                }
                            }
                        }
                    }
                    return;
                // Reached only if TargetPriority holds a value that none of the cases above
                // handles.
                default:
                    throw new ArgumentException("TargetPriority is invalid.");
            }
        }

        /// <summary>
        /// Launches at most one bolas per throw animation. Attacking stays true after the first
        /// notification, so later notifications in the same animation do nothing until the ended
        /// handler clears it.
        /// </summary>
        private void ShootingFrameNotification(object sender, EventArgs e)
        {
            if (!Attacking)
            {
                if (Target == null) {return;}
                Point center = this.FootPrintCenter;
                // Adds the unrotated hand offset to the center, then rotates that point about the
                // center by the tower's Angle, so the bolas starts at the hand whatever way the
                // tower faces.
                Point weaponCenterBeforeRotation =
                    new Point(center.X + WeaponOffsetFromCenter.X, center.Y + WeaponOffsetFromCenter.Y);
                Point weaponCenter = MathUtils.RotatePoint(weaponCenterBeforeRotation, center, Angle);

                // The bolas gets unlimited range and the tower's Damage, and it homes on the
                // target chosen at this moment.
                Bolas bolas = new Bolas(weaponCenter, double.MaxValue, Damage);

                bolas.SetTarget(Target);
            }
            Attacking = true;

        }
 
    }
}
