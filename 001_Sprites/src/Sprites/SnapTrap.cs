/*
 * Implements a one-shot trap that may be placed only on the path. Its attack plays a five-frame
 * animation and hits its target once on a frame notification. When the animation ends, the trap
 * hides and removes itself. It is drawn below other visuals, shows no selection adornment and
 * never turns toward its target.
 */
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MedievalTowerDefense.Sprites
{
    public class SnapTrap : TrackingTower
    {
        public SnapTrap()
        {
            AttackSoundName = "../Sounds/trap.mp3";

            // A ZIndex of -1000 keeps the trap beneath enemies crossing it.
            Canvas.SetZIndex(Visual, -1000);
            RemoveAdornment(SelectionAdornment);

            PlacementConstraint = PlacementConstraint.PathOnly;

            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(
                     0, ImageSourceCache.GetImageSource("TrapFrame1")));

            AttackingVisualProvider = new VisualProvider(
               30,
               new ImageSource[]
               {
                   ImageSourceCache.GetImageSource("TrapFrame2"),
                   ImageSourceCache.GetImageSource("TrapFrame3"),
                   ImageSourceCache.GetImageSource("TrapFrame4"),
                   ImageSourceCache.GetImageSource("TrapFrame5"),
                   ImageSourceCache.GetImageSource("TrapFrame6")
               },
               1);

            StateVisualProviders.Add(SpriteDrawState.Attacking, AttackingVisualProvider);

            AttackingVisualProvider.FrameNotification += new System.EventHandler<System.EventArgs>(AttackingVisualProvider_FrameNotification);
            AttackingVisualProvider.AnimationHasEnded += new System.EventHandler<System.EventArgs>(AttackingVisualProvider_AnimationHasEnded);

            SetFootprint(4, 5, 20, 18);
            // Rotation is centred on the footprint centre, measured relative to the sprite's
            // position.
            RotateTransform.CenterX = FootPrintCenter.X - X;
            RotateTransform.CenterY = FootPrintCenter.Y - Y;
        }

        /// <summary>
        /// Hides the trap, clears Attacking and removes it, so each trap strikes only once.
        /// </summary>
        void AttackingVisualProvider_AnimationHasEnded(object sender, System.EventArgs e)
        {
            Visual.Visibility = Visibility.Collapsed;
            Attacking = false;
            Remove();
        }

        protected override void FaceTarget()
        {
            //don't rotate
        }

        /// <summary>
        /// Only the first notification while not yet attacking registers a collision; later frames
        /// just keep Attacking true, so the target is hit once.
        /// </summary>
        void AttackingVisualProvider_FrameNotification(object sender, System.EventArgs e)
        {
            if (!Attacking && Target != null)
                Target.RegisterCollision(this);

            Attacking = true;
        }

        /// <summary>
        /// Switches to the attacking visuals only when the state differs, leaving an animation
        /// already running alone.
        /// </summary>
        protected override void Attack()
        {
            base.Attack();
            if (DrawState != SpriteDrawState.Attacking)
                DrawState = SpriteDrawState.Attacking;
        }
    }
}
