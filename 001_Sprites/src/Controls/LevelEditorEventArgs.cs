/*
 * Carries whether the level editor was closed by cancelling; the flag is fixed at construction.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace MedievalTowerDefense.Controls
{
    public class LevelEditorEventArgs : EventArgs
    {
        public bool Canceled { get; private set; }
        public LevelEditorEventArgs(bool canceled)
        {
            Canceled = canceled;
        }
    }
}
