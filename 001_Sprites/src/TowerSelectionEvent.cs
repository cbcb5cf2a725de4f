/*
 * Carries the chosen tower type; a null type makes SetTowerSelection remove the ghost tower.
 */
using System;

namespace MedievalTowerDefense
{
    public class TowerSelectionEventArgs : EventArgs
    {
        public Type TowerType { get; private set; }

        public TowerSelectionEventArgs(Type towerType)
        {
            TowerType = towerType;
        }
    }
}
