/*
 * A tower that throws one rock at its target per shooting animation. Normal shows a single
 * reloading frame and Attacking a five-frame shooting animation. Attack switches to the shooting
 * state, and the first frame notification spawns a Rock at the arm's rotated position and sets
 * Attacking so later frames add none. When the animation ends the tower returns to Normal and
 * clears Attacking, ready for the next shot. Upgrading to level 1 swaps both visuals for metal
 * ones with the same wiring.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class Catapult : TrackingTower
    {
        /// <summary>
        /// Where the rock appears relative to the footprint center before it is rotated by Angle;
        /// the constructor scales it once.
        /// </summary>
        private Point RockOffsetFromCenter;
        //frames per second of the shooting animation
        private const double PermanentVisualRange = 10;
        
        public Catapult()
        {
            AttackSoundName = "../Sounds/catapult.mp3";

            VisualProvider reloading = new VisualProvider(VisualRange, ImageSourceCache.GetImageSource("CatapultFrame1"));

            VisualProvider shooting = new VisualProvider(PermanentVisualRange, new ImageSource[] { ImageSourceCache.GetImageSource("CatapultFrame1"),
                                                                               ImageSourceCache.GetImageSource("CatapultFrame2"),
                                                                               ImageSourceCache.GetImageSource("CatapultFrame3"),
                                                                               ImageSourceCache.GetImageSource("CatapultFrame4"),
                                                                               ImageSourceCache.GetImageSource("CatapultFrame5") }, 3);
            shooting.FrameNotification += new EventHandler<EventArgs>(ShootingFrameNotification);
            shooting.AnimationHasEnded += new EventHandler<EventArgs>(shootingProvider_StateHasEnded);
            

            StateVisualProviders.Add( SpriteDrawState.Attacking,shooting);
            StateVisualProviders.Add(SpriteDrawState.Normal, reloading);


            DrawState = SpriteDrawState.Normal;
            // Plays once, so AnimationHasEnded fires and resets the tower after each throw.
            shooting.AutoRepeat = false;

            SetScale(Defaults.Scale);
            SetFootprint(45, 14, 68, 32);

            // The pivot for turning is the footprint center, expressed relative to the sprite's
            // own origin.
            RotateTransform.CenterX = FootPrintCenter.X - X;
            RotateTransform.CenterY = FootPrintCenter.Y - Y;

            // With scale 1 and Angle 0 the rock starts 66 pixels right of the footprint center; at
            // scale 0.5 it starts 33 pixels right.
            RockOffsetFromCenter = new Point(66 * ScaleTransform.ScaleX, 0 * ScaleTransform.ScaleY);

            Attacking = false;

            

        }

        public override void Upgrade()
        {
            base.Upgrade();

            if (Level == 1)
            {
                // Handlers are detached from the old shooting provider before the dictionary is
                // cleared, so the discarded provider no longer calls into this tower.
                StateVisualProviders[ SpriteDrawState.Attacking].FrameNotification -= new EventHandler<EventArgs>(ShootingFrameNotification);
                StateVisualProviders[SpriteDrawState.Attacking].AnimationHasEnded -= new EventHandler<EventArgs>(shootingProvider_StateHasEnded);

                StateVisualProviders.Clear();


                VisualProvider reloading = new VisualProvider(VisualRange, ImageSourceCache.GetImageSource("MetalCatapultFrame1"));

                VisualProvider shooting = new VisualProvider(PermanentVisualRange, new ImageSource[] { ImageSourceCache.GetImageSource("MetalCatapultFrame1"),
                                                                                   ImageSourceCache.GetImageSource("MetalCatapultFrame2"),
                                                                                   ImageSourceCache.GetImageSource("MetalCatapultFrame3"),
                                                                                   ImageSourceCache.GetImageSource("MetalCatapultFrame4"),
                                                                                   ImageSourceCache.GetImageSource("MetalCatapultFrame5") }, 3);
                shooting.FrameNotification += new EventHandler<EventArgs>(ShootingFrameNotification);
                shooting.AnimationHasEnded += new EventHandler<EventArgs>(shootingProvider_StateHasEnded);


                StateVisualProviders.Add(SpriteDrawState.Attacking, shooting);
                StateVisualProviders.Add(SpriteDrawState.Normal, reloading);
            }
        }

        void shootingProvider_StateHasEnded(object sender, EventArgs e)
        {
            DrawState = SpriteDrawState.Normal;
            Attacking = false;
        }

        protected override void Attack()
        {
            base.Attack();
            // Only assigns DrawState when it is not already Attacking, so repeated Attack calls
            // during a throw leave the state untouched.
            if (DrawState != SpriteDrawState.Attacking)
            {
                DrawState = SpriteDrawState.Attacking;
            }
        }

        void ShootingFrameNotification(object sender, EventArgs e)
        {
            // Attacking is false only between the end of one animation and the first frame
            // notification of the next, so one rock is thrown per animation. With no target, the
            // handler returns before Attacking is set, so a later frame of the same animation can
            // still throw.
            if (!Attacking)
            {
                if (Target == null)
                    return;
                
                Point towerCenter = FootPrintCenter;
                Point rockPos = new Point(towerCenter.X + RockOffsetFromCenter.X, towerCenter.Y + RockOffsetFromCenter.Y);
                Point finalRockPos = MathUtils.RotatePoint(rockPos, towerCenter, Angle);
                // A range of double.MaxValue gives the rock no range limit; the tower's level
                // picks the rock's image.
                Rock rock = new Rock(finalRockPos, double.MaxValue, Damage,Target as Enemy,Level);
                rock.PeircingStrength = PeircingStrength;
            }

            Attacking = true;
        }

      
    }
}
