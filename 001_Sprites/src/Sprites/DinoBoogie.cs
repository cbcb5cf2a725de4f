using System.Collections.Generic;
using System.Windows.Controls;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    /// <summary> A logo on a platform with a goofy dino in the middle. Easily youtube worthy...</summary>
    public class DinoBoogie : Enemy
    {
        public DinoBoogie(List<Point3d> path) : base(path)
        {
            // Enemy logo image.
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0.0, new[] { ImageSourceCache.GetImageSource("DinoBoogie") }));

            // Construct a footprint (calibrated to "full scale")
            SetFootprint(3.0, 4.0, 43.0, 39.0);

            // Adjust for scale
            SetScale(Defaults.Scale);

            RotationalVelocityDegreesPerSecond = 400.0;

            // Get drawn on top of towers
            ZIndex = 1;

            // Adjust for scale...
            ReScale();
        }
    }
}
