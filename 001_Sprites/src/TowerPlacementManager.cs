/*
 * Places new towers with the mouse and picks existing ones. Choosing a type creates a ghost tower
 * that ignores interaction, becomes the selected tower and follows the cursor. The ghost is opaque
 * when affordable and on a free spot, and half transparent otherwise; this is rechecked on every
 * move and points change. A click builds the ghost if allowed, or, with no ghost, cycles the
 * selection through the towers under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MedievalTowerDefense.PathsAndZones;
using MedievalTowerDefense.Sprites;
using SpriteLibrary;

namespace MedievalTowerDefense
{
    public class TowerPlacementManager
    {
        public Type TowerSelectionType { get; private set; }
        private Tower Tower = null;
        private TowerSelectionControl Control;
        /// <summary>
        /// Last cursor position, kept so that a ghost made on a selection change appears under the
        /// cursor at once.
        /// </summary>
        private Point LastPosition;
        private int TowerSelectionCycleIndex = 0;

       

        public bool CursorIsTower
        {
            get{ return (Tower != null); }
        }

        public TowerPlacementManager(TowerSelectionControl control)
        {
            control.TowerSelectionChanged += new EventHandler<TowerSelectionEventArgs>(control_TowerSelectionChanged);
            Control = control;

            GameState.PointsChanged += new EventHandler<EventArgs>(GameState_PointsChanged);
        }

        void GameState_PointsChanged(object sender, EventArgs e)
        {
            if (Tower != null)
            {
                if (CanAfford() && CanBuild())
                    Tower.SetOpacity(1);
                else
                    Tower.SetOpacity(0.5);
            }
            
        }

        void control_TowerSelectionChanged(object sender, TowerSelectionEventArgs e)
        {
            
            SetTowerSelection(e.TowerType);
            UpdateMousePosition(LastPosition);
        }

        public void SetTowerSelection(Type type)
        {
            TowerSelectionType = type;
            UpdateTowerSelection();
        }

        private void UpdateTowerSelection()
        {
            if (TowerSelectionType == null)
            {
                if (Tower!=null)
                    Tower.Remove();

                Tower = null;
                return;
            }

            if (Tower != null)
                Tower.Remove();

            BuildTower();

        }

        private void BuildTower()
        {

            Tower = (Tower)Activator.CreateInstance(TowerSelectionType);
            Tower.Interaction = SpriteInteractionState.Ignore;
            // The ghost must be selected before UpdateMousePosition runs, because that call drops
            // any ghost that is not the selected tower.
            GameState.Select(Tower);

            UpdateMousePosition(LastPosition);
        }

        public void UpdateMousePosition(Point p)
        {
            LastPosition = p;
            if (Tower != null)
            {
                
                // Puts the footprint center on the cursor: if the footprint center lies 30 pixels
                // right of X and the cursor is at 200, X becomes 170.
                Tower.X = p.X -(Tower.FootPrintCenter.X - Tower.X);
                Tower.Y = p.Y - (Tower.FootPrintCenter.Y - Tower.Y);

                if (CanAfford() && CanBuild())
                    Tower.SetOpacity(1);
                else
                    Tower.SetOpacity(0.5);

                // Selecting some other tower ends placement: the selection type is cleared and the
                // ghost removed.
                if (GameState.SelectedTower != Tower)
                {
                    TowerSelectionType = null;
                    UpdateTowerSelection(); 
                }
                        
            }
        }

        private bool CanBuild()
        {
            if (Tower == null)
                return false;

            Rect towerRect = Tower.FootPrint;
            
            bool onPath = false;
            
            // NotOnPath towers are blocked when touching any no-build zone, PathOnly towers when
            // touching none, and other constraints ignore zones.
            if (Tower.PlacementConstraint == PlacementConstraint.NotOnPath)
                onPath = PathAndZoneFactory.CurrentNoBuildZones.Any(z => z.IntersectsWithSprite(Tower));
            else if (Tower.PlacementConstraint == PlacementConstraint.PathOnly)
                onPath = (!PathAndZoneFactory.CurrentNoBuildZones.Any(z => z.IntersectsWithSprite(Tower)));

            // The ghost itself is skipped, so it never blocks its own spot.
            bool intersectsWithExisting = GameState.Towers.Any(t=> (t !=Tower) && t.SpriteIsWithinRect(towerRect));

            return (!onPath) && (!intersectsWithExisting);
        }

        private bool CanAfford()
        {
            if (TowerSelectionType == null)
                return false;

            // Cost is the level 0 price; with 100 points and a cost of 120, the ghost stays half
            // transparent.
            TowerDefault towerDefault = Defaults.GetTower(TowerSelectionType, 0);

            return GameState.Points >= towerDefault.Cost;
        }

        public void ProcessClick(Point p)
        {
            if (Tower != null)
            {
                BuildTower(p);
            }
            else
            {
                //find out if we clicked on tower
                CheckTowerSelection(p);
                
            } 
        }

        private void CheckTowerSelection(Point p)
        {
            IEnumerable<Tower> towersUnderMouse = GameState.Towers.Cast<Tower>().Where(tower =>
                {
                    Point TowerCenter = tower.FootPrintCenter;
                    // A tower counts as clicked when the point lies within half its larger
                    // footprint side of its footprint center; a 40 by 20 footprint gives a radius
                    // of 20.
                    double radius = Math.Max(tower.FootPrint.Width / 2, tower.FootPrint.Height / 2);
                    double distance = MathUtils.CalculateDistance(p.X, p.Y, TowerCenter.X, TowerCenter.Y);

                    return distance <= radius;
                });

            int numberOfItems = towersUnderMouse.Count();

            if (numberOfItems == 0)
                return;
                  
            // The index advances before use and wraps past the last match, and it is shared across
            // clicks: with three towers under the cursor, 2 becomes 0, and from 0 a spot with two
            // towers selects the second.
            TowerSelectionCycleIndex++;
            if (TowerSelectionCycleIndex > numberOfItems-1)
                TowerSelectionCycleIndex = 0;

            GameState.Select(towersUnderMouse.ToArray()[TowerSelectionCycleIndex]);

            
        }

        private void BuildTower(Point p)
        {
            Tower.X = p.X - (Tower.FootPrintCenter.X - Tower.X);
            Tower.Y = p.Y - (Tower.FootPrintCenter.Y - Tower.Y);

            if (CanBuild() && CanAfford())
            {
                // Charges the level 0 price, then nulls Tower so the placed tower is no longer
                // moved or removed as the ghost.
                GameState.Points -= Defaults.GetTower(TowerSelectionType, 0).Cost;

                Tower.SetOpacity(1);
                Tower.Interaction = SpriteInteractionState.Active;

                Tower tempTower = Tower;
                Tower = null;

                // After any other tower, the control selection is cleared and the new tower is
                // selected; UpdateMousePosition then only records the point, since no ghost
                // remains. A SnapTrap instead keeps SnapTrap selected in the control.
                if (tempTower.GetType() != typeof(SnapTrap))
                {
                    Control.ClearSelection();
                    GameState.Select(tempTower);
                    UpdateMousePosition(p);
                }
                else
                {
                    Control.Select(typeof(SnapTrap));
                }
            }
        }


        
    }
}
