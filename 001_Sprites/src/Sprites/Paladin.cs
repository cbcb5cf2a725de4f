/*
 * Slashing tower with a 120 degree arc and a -45 degree facing offset. The constructor sets
 * footprint and rotation pivot, registers idle and attacking animations, and hooks the attack
 * animation to the shared slashing handlers. It also adds white and blue overlays, hidden at
 * first, that Upgrade shows by level.
 */
using System;
using System.Windows.Media;
using System.Windows;
using SpriteLibrary;
using System.Windows.Controls;

namespace MedievalTowerDefense.Sprites
{
    public class Paladin : SlashingTower
    {
        private Adornment WhiteAdornment;
        private Adornment BlueAdornment;

        public Paladin()
            : base(120, -45)
        {
            AttackSoundName = @"../Sounds/sword.mp3";

            SetFootprint(41, 87, 45, 25);
            SetRotationFocalPoint();

            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, new ImageSource[]
            {
                ImageSourceCache.GetImageSource("PaladinFrame1")
            }));

            // The attack cycle steps through the odd-numbered frames up to frame 11 and then back
            // down to frame 3, so the swing returns toward its starting pose.
            this.AttackingVisualProvider = 
                new VisualProvider(24, new ImageSource[]
                {
                    ImageSourceCache.GetImageSource("PaladinFrame1"),
                    ImageSourceCache.GetImageSource("PaladinFrame3"),
                    ImageSourceCache.GetImageSource("PaladinFrame5"),
                    ImageSourceCache.GetImageSource("PaladinFrame7"),
                    ImageSourceCache.GetImageSource("PaladinFrame9"),
                    ImageSourceCache.GetImageSource("PaladinFrame11"),
                    ImageSourceCache.GetImageSource("PaladinFrame9"),
                    ImageSourceCache.GetImageSource("PaladinFrame7"),
                    ImageSourceCache.GetImageSource("PaladinFrame5"),
                    ImageSourceCache.GetImageSource("PaladinFrame3"),
                }, 4);
            StateVisualProviders.Add(SpriteDrawState.Attacking, AttackingVisualProvider);


            // The frame notification deals the target and collateral hits; the end event restores
            // Normal and clears Attacking for the next swing.
            this.AttackingVisualProvider.FrameNotification += new EventHandler<EventArgs>(AttackingVisualProvider_FrameNotification);
            this.AttackingVisualProvider.AnimationHasEnded += new EventHandler<EventArgs>(AttackingVisualProvider_AnimationHasEnded);

            WhiteAdornment = new Adornment(
                new Image{Source = ImageSourceCache.GetImageSource("PaladinWhiteAdornment")}
            , GameState.Surface);
            WhiteAdornment.SetFootprint(41, 87, 45, 25);

            // Each overlay copies the paladin's footprint, scale and rotation focal point so it
            // stays aligned with the body.
            this.AddAdornment(WhiteAdornment);
            WhiteAdornment.SetScale(Defaults.Scale);
            WhiteAdornment.SetRotationFocalPoint();
            WhiteAdornment.Hide();

            BlueAdornment = new Adornment(
                new Image { Source = ImageSourceCache.GetImageSource("PaladinBlueAdornment") }
            , GameState.Surface);
            BlueAdornment.SetFootprint(41, 87, 45, 25);
            BlueAdornment.SetScale(Defaults.Scale);
            this.AddAdornment(BlueAdornment);
            BlueAdornment.SetRotationFocalPoint();
            BlueAdornment.Hide();

            this.SetScale(Defaults.Scale);
            ZIndex = 100;
        }

        public override void Upgrade()
        {
            base.Upgrade();

            // Each check reads the level after the base increment: 0 hides both overlays, 1 shows
            // blue and 2 shows white.
            if (this.Level == 0)
            {
                this.BlueAdornment.Hide();
                this.WhiteAdornment.Hide();
            }
            if (this.Level == 1)
            {
                this.BlueAdornment.Show();
                this.WhiteAdornment.Hide();
            }
            if (this.Level == 2)
            {
                this.BlueAdornment.Hide();
                this.WhiteAdornment.Show();
            }
        }
    }
}
