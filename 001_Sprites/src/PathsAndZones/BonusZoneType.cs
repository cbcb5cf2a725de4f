/*
 * Names how a bonus zone changes points: multiply them or add to them.
 */
using System.Windows;
using SpriteLibrary;

namespace MedievalTowerDefense.PathsAndZones
{
    public enum BonusZoneType
    {
        Multiply,
        Add
    }
}
