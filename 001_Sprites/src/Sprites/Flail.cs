/*
 * A slashing tower that swings a flail, plays an 11-frame attack animation and a chain sound.
 * Colored overlay images show its upgrade level. Three adornments are layered just beneath the
 * flail, and Upgrade keeps exactly one of them visible for levels 0, 1 and 2.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class Flail : SlashingTower
    {
        private Adornment Red;
        private Adornment Blue;
        private Adornment Green;
        private List<Enemy> CollateralDamage = new List<Enemy>();

        public Flail()
            : base(350, -45)
        {
            // The sound path is relative to the game's working location.
            AttackSoundName = "../Sounds/chain.mp3";

            SetFootprint(38, 98, 44, 26);

            SetRotationFocalPoint();
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("FlailFrame1")));

            // Eleven swing frames run in order. The 28 and 7 are passed to the provider along with
            // them.
            AttackingVisualProvider = new VisualProvider(28, new ImageSource[] {
                ImageSourceCache.GetImageSource("FlailFrame2"),
                ImageSourceCache.GetImageSource("FlailFrame3"),
                ImageSourceCache.GetImageSource("FlailFrame4"),
                ImageSourceCache.GetImageSource("FlailFrame5"),
                ImageSourceCache.GetImageSource("FlailFrame6"),
                ImageSourceCache.GetImageSource("FlailFrame7"),
                ImageSourceCache.GetImageSource("FlailFrame8"),
                ImageSourceCache.GetImageSource("FlailFrame9"),
                ImageSourceCache.GetImageSource("FlailFrame10"),
                ImageSourceCache.GetImageSource("FlailFrame11"),
                ImageSourceCache.GetImageSource("FlailFrame12")
                }, 7);

            StateVisualProviders.Add(SpriteDrawState.Attacking, AttackingVisualProvider);
            // These handlers drive the swing's per-frame and end-of-animation behavior through the
            // attacking provider.
            AttackingVisualProvider.FrameNotification += AttackingVisualProvider_FrameNotification;
            AttackingVisualProvider.AnimationHasEnded += AttackingVisualProvider_AnimationHasEnded;
            
            // The flail is drawn above its color adornments, which use ZIndex 99.
            ZIndex = 100;
            
            SetScale(Defaults.Scale);

            // The red overlay is shown at once because a new tower starts at level 0. It uses the
            // same footprint and scale as the flail so the two line up.
            Red = new Adornment(new Image { Source = ImageSourceCache.GetImageSource("FlailRed") }, GameState.Surface);
            Red.SetFootprint(38, 98, 44, 26);
            Red.SetScale(Defaults.Scale);
            Red.Show();
            Red.ZIndex = 99;
            AddAdornment(Red);

            // The blue and green overlays start hidden until Upgrade reaches their level.
            Blue = new Adornment(new Image { Source = ImageSourceCache.GetImageSource("FlailBlue") }, GameState.Surface);
            Blue.SetFootprint(38, 98, 44, 26);
            Blue.Hide();
            Blue.SetScale(Defaults.Scale);
            Blue.ZIndex = 99;
            AddAdornment(Blue);

            Green = new Adornment(new Image { Source = ImageSourceCache.GetImageSource("FlailGreen") }, GameState.Surface);
            Green.SetFootprint(38, 98, 44, 26);
            Green.Hide();
            Green.SetScale(Defaults.Scale);
            Green.ZIndex = 99;
            AddAdornment(Green);
        }

        /// <summary>
        /// Runs after base.Upgrade has changed Level: red at 0, green at 1, blue at 2. For any
        /// other level the overlays stay as they were.
        /// </summary>
        public override void Upgrade()
        {
            base.Upgrade();
            if (Level == 0)
            {
                Red.Show();
                Green.Hide();
                Blue.Hide();
            }
            if (Level == 1)
            {
                Red.Hide();
                Green.Show();
                Blue.Hide();
            }
            if (Level == 2)
            {
                Red.Hide();
                Green.Hide();
                Blue.Show();
            }
        }
    }
}
