using System;
using System.Windows;
using System.Windows.Controls;
using MedievalTowerDefense.Sprites.Adornments;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    /// <summary>
    /// Represents an Archer, who is good at ranged attacks
    /// </summary>
    public class Archer : TrackingTower
    {
        /// <summary>
        /// Draws a highlight around a player's archers
        /// </summary>
        private Adornment BlueAdornment;

        /// <summary>
        /// Draws a highlight around a computer's archers
        /// </summary>
        private Adornment RedAdornment;

        /// <summary>
        /// Graphic of a fire behind an archer
        /// </summary>
        private ArcherFireAdornment FireAdornment;

        /// <summary>
        /// Graphic of fire in front of an archer
        /// </summary>
        private ArcherFireShotAdornment FireShotAdornment;

        /// <summary>
        /// Used when aligning a shooting arrow.
        /// </summary>
        private Point ArrowOffsetFromCenter;

        public Archer()
        {
            AttackSoundName = "../Sounds/arrow.mp3";

            // Set scale
            var scaleFactor = Defaults.Scale;
            SetScale(scaleFactor);

            // For our rendering
            var standingImageProvider = new VisualProvider(0.0, new[] { ImageSourceCache.GetImageSource("ArcherFrame1") });
            // Standing uses one still frame. Shooting plays eight frames once (AutoRepeat is
            // turned off below), and its end handler returns the archer to Normal.
            var shootingProvider = new VisualProvider(16.0, new[] { ImageSourceCache.GetImageSource("ArcherFrame1"), ImageSourceCache.GetImageSource("ArcherFrame2"), ImageSourceCache.GetImageSource("ArcherFrame3"), ImageSourceCache.GetImageSource("ArcherFrame4"), 
                                                                   ImageSourceCache.GetImageSource("ArcherFrame5"), ImageSourceCache.GetImageSource("ArcherFrame6"), ImageSourceCache.GetImageSource("ArcherFrame7"), ImageSourceCache.GetImageSource("ArcherFrame8") }, 3);
            StateVisualProviders.Add(SpriteDrawState.Attacking, shootingProvider);
            StateVisualProviders.Add(SpriteDrawState.Normal, standingImageProvider);
            // Set only after both providers are registered, so the Normal state has a provider.
            DrawState = SpriteDrawState.Normal;
            shootingProvider.AutoRepeat = false;

            // For our nerd logic -- we need to know when the bow fires an arrow.
            shootingProvider.FrameNotification += ShootingFrameNotification;
            shootingProvider.AnimationHasEnded += shootingProvider_StateHasEnded;

            // Set up our footprint
            SetFootprint(28.0, 33.0, 39.0, 29.0);
            // Must follow SetFootprint. It makes the archer rotate about its footprint centre,
            // measured from the sprite's own X and Y.
            RotateTransform.CenterX = FootPrintCenter.X - X;
            RotateTransform.CenterY = FootPrintCenter.Y - Y;

            // Used when aligning bow and arrow
            ArrowOffsetFromCenter = new Point(85.0 * scaleFactor, 17.0 * scaleFactor);

            // Create our base adornment
            BlueAdornment = new Adornment(new Image {Source = ImageSourceCache.GetImageSource("ArcherBlueAdornment")}, GameState.Surface);
            BlueAdornment.SetScale(scaleFactor);
            BlueAdornment.SetFootprint(28.0, 33.0, 39.0, 29.0);    // 1 + its original width/depth.  Gives a nice "shadow"
            // Add and hide
            AddAdornment(BlueAdornment);
            // All four adornments stay hidden until Upgrade or Attack decides which to show.
            BlueAdornment.Hide();

            // Create our base adornment
            RedAdornment = new Adornment(new Image { Source = ImageSourceCache.GetImageSource("ArcherRedAdornment") }, GameState.Surface);
            RedAdornment.SetScale(scaleFactor);
            RedAdornment.SetFootprint(28.0, 33.0, 39.0, 29.0);    // 1 + its original width/depth.  Gives a nice "shadow"
            // Add and hide
            AddAdornment(RedAdornment);
            RedAdornment.Hide();

            // Our fire adornment
            FireAdornment = new ArcherFireAdornment();
            FireAdornment.SetScale(scaleFactor);
            FireAdornment.SetFootprint(30.0, 36.0, 39.0, 29.0);    // 1 + its original width/depth.  Gives a nice "shadow"
            // Add and hide
            AddAdornment(FireAdornment);
            FireAdornment.Hide();

            // Our fire shot adornment
            FireShotAdornment = new ArcherFireShotAdornment();
            FireShotAdornment.SetScale(scaleFactor);
            FireShotAdornment.SetFootprint(28.0, 33.0, 39.0, 29.0);    // 1 + its original width/depth.  Gives a nice "shadow"
            // Add and hide
            AddAdornment(FireShotAdornment);
            FireShotAdornment.Hide();

            ZIndex = 100;
        }

        public override void Upgrade()
        {
            base.Upgrade();

            // Level 1 lights the fire and the red highlight, level 2 switches to blue, and any
            // other level shows no highlight. Nothing here hides the fire again once it is shown.
            if(Level == 1)
            {
                FireAdornment.Show();
                RedAdornment.Show();
                BlueAdornment.Hide();
            }
            else if(Level == 2)
            {
                RedAdornment.Hide();
                BlueAdornment.Show();
            }
            else
            {
                 RedAdornment.Hide();
                BlueAdornment.Hide();   
            }
        }

        /// <summary>
        /// Called whenever the archer's bow has finished shooting an arrow
        /// </summary>
        /// <param name="sender">Bow's visual provider</param>
        /// <param name="e">Not used</param>
        private void shootingProvider_StateHasEnded(object sender, EventArgs e)
        {
            DrawState = SpriteDrawState.Normal;
            Attacking = false;
            // Attack hid the fire, so it comes back only for archers above level 0.
            if(Level > 0)
            {
                FireAdornment.Show();
            }
        }

        protected override void Attack()
        {
            base.Attack();

            // Start the shooting animation.  Which will in turn fire the arrow.
            if (DrawState != SpriteDrawState.Attacking)
            {
                DrawState = SpriteDrawState.Attacking;
            }

            // A level 0 archer shows neither fire nor blast. Higher levels swap the fire for the
            // blast until the arrow leaves.
            FireAdornment.Hide();
            if(Level > 0)
            {
                FireShotAdornment.Show();
            }
        }

        /// <summary>
        /// Called whenever the archer's bow arm changes its frame -- which could trigger an arrow to be fired.
        /// </summary>
        /// <remarks>The archer bow is equipped with a framenotification triggered whenever the bow arm frame exceeds a threshhold of frames.</remarks>
        /// <param name="sender">Bow arm image provider</param>
        /// <param name="e">Not used</param>
        private void ShootingFrameNotification(object sender, EventArgs e)
        {
            // Attacking is set true at the end of this handler and cleared when the animation
            // ends, so only the first notification in a shot releases an arrow.
            if(!Attacking)
            {
                if(Target==null)
                {
                    // Returns before Attacking is set, so a later notification in the same
                    // animation can still fire if a target appears.
                    return;
                }
                // Find the center of our archer
                var center = FootPrintCenter;
                // Next offset from there
                var offsetFromCenter = new Point(center.X + ArrowOffsetFromCenter.X, center.Y + ArrowOffsetFromCenter.Y);

                // Make sure the node is rotated to our orientation
                var locationInWorldSpace = MathUtils.RotatePoint(offsetFromCenter, center, Angle);

                // Add a new arrow into the world
                var arrow = new Arrow(locationInWorldSpace, double.MaxValue, Damage, Level > 0, Angle);
                arrow.SetTarget(Target);
            }

            FireShotAdornment.Hide();
            Attacking = true;
        }
    }
}
