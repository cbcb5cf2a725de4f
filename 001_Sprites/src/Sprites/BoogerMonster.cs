/*
 * An Enemy that follows the given path, drawn from the cached BoogerMonster image in its normal
 * state. It is scaled by Defaults.Scale and has a rotational velocity of 400 degrees per second.
 */
using System.Collections.Generic;
using System.Windows;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    public class BoogerMonster : Enemy
    {
        public BoogerMonster(List<Point3d> path) : base(path)
        {
            StateVisualProviders.Add(SpriteDrawState.Normal, new VisualProvider(0, ImageSourceCache.GetImageSource("BoogerMonster")));
            SetFootprint(7, 8, 47, 42);
            SetScale(Defaults.Scale);
            RotationalVelocityDegreesPerSecond = 400;
            ZIndex = 0;
            ReScale();
        }
    }
}
