/*
 * Slashing tower with a 30 degree arc and a 290 degree facing offset. The constructor registers
 * idle and attacking animations, hooks the attack animation's events to the shared slashing
 * handlers, and sets footprint, scale and rotation pivot. It also stacks two hidden colour
 * overlays that Upgrade swaps by level.
 */
using System;
using System.Windows.Media;
using SpriteLibrary;
using System.Windows.Controls;

namespace MedievalTowerDefense.Sprites
{
    public class Knight : SlashingTower
    {
        private Adornment BlueAdornment;
        private Adornment GreenAdornment;

        public Knight()
            : base(30, 290)
        {
            AttackSoundName = @"../Sounds/spear.mp3";

            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, new ImageSource[]
            {
                ImageSourceCache.GetImageSource("KnightFrame1")
            }));

            this.AttackingVisualProvider = 
                new VisualProvider(8, new ImageSource[]
                {
                    ImageSourceCache.GetImageSource("KnightFrame1"),
                    ImageSourceCache.GetImageSource("KnightFrame2"),
                    ImageSourceCache.GetImageSource("KnightFrame3"),
                    ImageSourceCache.GetImageSource("KnightFrame2"),
                }, 1);
            StateVisualProviders.Add(SpriteDrawState.Attacking, AttackingVisualProvider);
                        
            // The frame notification deals the hits, and the end event returns the knight to
            // Normal so it can retarget.
            this.AttackingVisualProvider.FrameNotification += new EventHandler<EventArgs>(AttackingVisualProvider_FrameNotification);
            this.AttackingVisualProvider.AnimationHasEnded += new EventHandler<EventArgs>(AttackingVisualProvider_AnimationHasEnded);

            SetFootprint(24, 90, 47, 29);
            SetScale(Defaults.Scale);

            // The pivot is the footprint center made relative to the sprite's X and Y, because a
            // RotateTransform center is measured in the element's own coordinates.
            this.RotateTransform.CenterX = this.FootPrintCenter.X - this.X;
            this.RotateTransform.CenterY = this.FootPrintCenter.Y - this.Y;

            BlueAdornment = new Adornment(
                 new Image{Source = ImageSourceCache.GetImageSource("SpearKnightBlueAdornment")}
            , GameState.Surface);
            // Each overlay reuses the knight's footprint and scale so it lines up with its image.
            BlueAdornment.SetFootprint(24, 90, 47, 29);
            BlueAdornment.SetScale(Defaults.Scale);
            this.AddAdornment(BlueAdornment);
            BlueAdornment.Hide();

            GreenAdornment = new Adornment(
                new Image { Source = ImageSourceCache.GetImageSource("SpearKnightGreenAdornment") }
            , GameState.Surface);
            GreenAdornment.SetFootprint(24, 90, 47, 29);
            GreenAdornment.SetScale(Defaults.Scale);
            this.AddAdornment(GreenAdornment);
            GreenAdornment.Hide();
            
            ZIndex = 100;
        }

        public override void Upgrade()
        {
            base.Upgrade();

            // Level has already been incremented by the base call: level 1 shows green, level 2
            // shows blue, and any other level shows neither.
            if (this.Level == 1)
            {
                GreenAdornment.Show();
                BlueAdornment.Hide();
            }
            else if (this.Level == 2)
            {
                GreenAdornment.Hide();
                BlueAdornment.Show();
            }
            else
            {
                GreenAdornment.Hide();
                BlueAdornment.Hide();
            }
        }
    }
}
