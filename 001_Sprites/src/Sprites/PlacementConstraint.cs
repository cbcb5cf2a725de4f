/*
 * Lists where a sprite may be placed: only on the path, or off it.
 */
using System.Windows;

namespace MedievalTowerDefense.Sprites
{
    public enum PlacementConstraint
    {
        PathOnly,
        NotOnPath
    }
}
