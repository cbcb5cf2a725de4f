/*
 * A projectile that homes on one enemy's footprint center at 700 pixels per second while spinning.
 * When it touches the target, both sides register the collision and the rock switches to a
 * four-frame explosion. The first explosion frame damages other active enemies overlapping the
 * rock, and the end of the animation removes it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class Rock : TrackingWeapon
    {
        public Rock(Point center, double range, double damage, Enemy target, int level)
            : base(center, range, damage)
        {
            SetScale(Defaults.Scale);
            SetFootprint(30, 31, 27, 29);

            // Moves the origin back by the origin-to-footprint-center offset, so the footprint
            // center, not the corner, lands where the origin started.
            X = X + (X - FootPrintCenter.X);
            Y = Y + (Y - FootPrintCenter.Y); 

            DrawState = SpriteDrawState.Normal;

            // Level 0 uses the plain rock image and any higher level the metal ball; the explosion
            // frames are the same for both.
            if (level==0)
            {
                StateVisualProviders.Add(DrawState, new VisualProvider(VisualRange, ImageSourceCache.GetImageSource("RockFrame1")));
            }
            else
            {
                StateVisualProviders.Add(DrawState, new VisualProvider(VisualRange, ImageSourceCache.GetImageSource("MetalBall")));
            }
            

            VisualProvider explosion = new VisualProvider(24, new ImageSource[] { ImageSourceCache.GetImageSource("RockFrame2"),
                                                                       ImageSourceCache.GetImageSource("RockFrame3"),
                                                                       ImageSourceCache.GetImageSource("RockFrame4"),
                                                                       ImageSourceCache.GetImageSource("RockFrame5") }, 1);
            

            StateVisualProviders.Add(SpriteDrawState.Exploding, explosion);
            explosion.AnimationHasEnded+=new EventHandler<EventArgs>(explosion_AnimationHasEnded);
            explosion.FrameNotification += new EventHandler<EventArgs>(explosion_FrameNotification);
            

            VelocityInPixelsPerSecond = 700;
            RotationalVelocityDegreesPerSecond = 18000;
            MaxVelocity = 700;

            SetTarget(target);

            (Visual as System.Windows.Controls.Image).Source = StateVisualProviders[DrawState].GetImageSource();

            SetRotationFocalPoint();

            MoveSprite(0.0000001);
            MoveCenterToDestination(Target.FootPrintCenter.X, Target.FootPrintCenter.Y);
           
        }

       
        void explosion_FrameNotification(object sender, EventArgs e)
        {

            VisualProvider explosion = sender as VisualProvider;
            // The handler unsubscribes itself on the first frame, so the splash damage runs once
            // per explosion.
            explosion.FrameNotification -= new EventHandler<EventArgs>(explosion_FrameNotification);

            KillSurroundingEnemies();
        }

        void explosion_AnimationHasEnded(object sender, EventArgs e)
        {
          
            VisualProvider explosion = sender as VisualProvider;
            
            explosion.AnimationHasEnded -= new EventHandler<EventArgs>(explosion_AnimationHasEnded);
            Remove();
            
        }

        /// <summary>
        /// The blast area is just the rock's own bounds, and only Active enemies count. Scanning
        /// stops once hits reaches PeircingStrength minus one: a strength of 3 lets two enemies be
        /// hit here, and a strength of 1 lets none.
        /// </summary>
        private void KillSurroundingEnemies()
        {

            //first find all surrounding enemies
            Rect blastRadius = new Rect(X,Y,Width,Height);

            
            int hits = 0;
            foreach (Enemy enemy in GameState.Enemies)
            {
                if (hits >= (PeircingStrength - 1))
                    return;
                
                if (enemy.SpriteIsWithinRect(blastRadius) && enemy.Interaction == SpriteInteractionState.Active)
                {
                    enemy.RegisterCollision(this); 
                    hits++;
                }
            } 
            
        }

        public override void RegisterCollision(Sprite otherSprite)
        {
            // Switching to Ignore makes DoHitTest return early from now on, so the rock cannot
            // collide again while exploding.
            DrawState = SpriteDrawState.Exploding;
            Interaction = SpriteInteractionState.Ignore;
        }

        protected override void DoHitTest()
        {
            if (Interaction != SpriteInteractionState.Active)
                return;
            
            
            // Only the assigned target is tested, so other enemies along the way are passed
            // through.
            if (Target !=null && IntersectsWith(Target))
            {
                RegisterCollision(Target);
                Target.RegisterCollision(this);
            }
        }
    }
}
