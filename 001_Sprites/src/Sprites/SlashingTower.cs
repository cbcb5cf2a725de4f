/*
 * Tower whose attack is a swung animation. It faces its target with a fixed angle offset. When the
 * attack animation reports a frame, it hits the target plus up to PeircingStrength minus one other
 * enemies inside an arc around that direction. It then waits for the animation to end before it
 * can hit again.
 */
using System;
using System.Windows;
using SpriteLibrary;
using System.Collections.Generic;

namespace MedievalTowerDefense.Sprites
{
    public class SlashingTower : TrackingTower
    {
        protected List<Enemy> CollateralDamage { get; set; }

        public double SlashingArcDegrees { get; protected set; }
        public double SlashCenterAngle { get; protected set; }
        
        public SlashingTower(double slashingArcDegrees, double slashingCenterAngle)
            : base()
        {
            this.SlashingArcDegrees = slashingArcDegrees;
            this.SlashCenterAngle = slashingCenterAngle;

            CollateralDamage = new List<Enemy>();
        }

        protected override void FaceTarget()
        {
            if (Target == null)
                return;

            double angle = MathUtils.FindAngleToCenterOfSprite(this, Target);
            // The offset is added here and subtracted again in FindValidNearbyTarges to recover
            // the true direction to the target.
            this.Angle = angle + SlashCenterAngle;
        }

        protected virtual void DestroyCollateralDamage()
        {
            foreach (Enemy enemy in CollateralDamage)
            {
                enemy.RegisterCollision(this);
            }
            CollateralDamage.Clear();
        }

        protected virtual void OnAttackingFrameNotification()
        {
            // Attacking limits damage to the first notification after the animation-end handler
            // clears the flag, so each swing damages only once.
            if (Attacking == false && Target != null)
            {
                Target.RegisterCollision(this);

                FindValidNearbyTarges();
                DestroyCollateralDamage();
            }
            Attacking = true;
        }

        protected virtual void FindValidNearbyTarges()
        {
            CollateralDamage.Clear();

            Point point = FootPrintCenter;
            Rect attackRangeRect = new Rect(point.X - AttackRange, point.Y - AttackRange, 2 * AttackRange, 2 * AttackRange);
            int targetsAdded = 0;

            // Worked case for offset 290 and arc 30 with the target at 350 degrees: Angle 640
            // gives min 335 and max 365. The loops below turn 365 into 5 and back into 365, so an
            // enemy at 2 degrees becomes 362 and is hit, while one at 10 becomes 370 and is not.
            double minAngle = Angle - SlashCenterAngle - (SlashingArcDegrees / 2.0);
            double maxAngle = Angle - SlashCenterAngle + (SlashingArcDegrees / 2.0);

            while (minAngle > 360) minAngle -= 360;
            while (minAngle < 0) minAngle += 360;
            while (maxAngle > 360) maxAngle -= 360;
            while (maxAngle < minAngle) maxAngle += 360;                

            // The main target uses one pierce, so a strength of 3 allows two collateral enemies
            // and a strength of 1 or less allows none.
            if (targetsAdded >= PeircingStrength - 1) // is equal to peircing
                return;

            foreach (Sprite sprite in GameState.Enemies)
            {
                if (MathUtils.SpriteIsWithinRect(sprite, attackRangeRect)//is within attack rect
                    && sprite.Interaction == SpriteInteractionState.Active)//sprit can be attacked
                {
                    if (MathUtils.DistanceBetweenSpriteCenters(this, sprite) <=
                        AttackRange + sprite.FootPrint.Width / 2)
                    {
                        double angle = MathUtils.FindAngleToCenterOfSprite(this, sprite);
                        while (angle > 360) angle -= 360;
                        while (angle < minAngle) angle += 360;

                        if (angle >= minAngle && angle <= maxAngle && sprite != Target)
                        {
                            CollateralDamage.Add((Enemy)sprite);
                            targetsAdded++;
                            if (targetsAdded >= PeircingStrength - 1) // is equal to peircing
                                return;
                        }
                    }
                }
            }            
        }

        protected override void Attack()
        {
            base.Attack();

            // Switching the draw state selects the Attacking provider; only the animation-end
            // handler sets it back to Normal.
            if (this.DrawState != SpriteDrawState.Attacking)
            {
                this.DrawState = SpriteDrawState.Attacking;
            }
        }

        protected void AttackingVisualProvider_AnimationHasEnded(object sender, EventArgs e)
        {
            this.DrawState = SpriteDrawState.Normal;
            Attacking = false;
        }

        protected void AttackingVisualProvider_FrameNotification(object sender, EventArgs e)
        {
            OnAttackingFrameNotification();
        }
    }
}
