/*
 * An enemy that follows the given path with one static image, turns at 400 degrees per second and
 * is scaled to the game default.
 */
using System.Collections.Generic;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;


namespace MedievalTowerDefense.Sprites
{
    public class Sharpy:Enemy
    {
        public Sharpy(List<Point3d> path)
            : base(path)
        {
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(VisualRange, ImageSourceCache.GetImageSource("Sharpy")));

            SetFootprint(6, 10, 50, 50);
            SetScale(Defaults.Scale);

            RotationalVelocityDegreesPerSecond = 400;
         
            ReScale();
        }
    }
}
