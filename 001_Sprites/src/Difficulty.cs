/*
 * Lists four game difficulty levels, ordered from Easy up to Insane.
 */
using System.Windows;
using System.Windows.Controls;
using SpriteLibrary;

namespace MedievalTowerDefense
{
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Insane
    }
}
