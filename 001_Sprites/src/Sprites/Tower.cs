/*
 * Base for every tower. Construction adds the tower to GameState.Towers, starts its shot timer at
 * the current game time, and attaches a hidden selection ring. It then loads range, rate, damage
 * and piercing for its concrete type and level. Remove undoes both the registration and any
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SpriteLibrary;
using System.Windows.Resources;
using MedievalTowerDefense.Sprites.Adornments;

namespace MedievalTowerDefense.Sprites
{
    public class Tower : DamageInflictor
    {
        protected SelectionAdornment SelectionAdornment;
        protected string AttackSoundName;

        public int Level { get; set; }
        public PlacementConstraint PlacementConstraint { get; protected set; }

        public DateTime TimeOfLastShot { get; protected set; }
        public double AttacksPerSecond { get; protected set; }
        public double AttackRange { get; protected set; }

        /// <summary>
        /// Selection is stored only as the ring's visibility.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.SelectionAdornment.IsVisible;
            }
            set
            {
                this.SelectionAdornment.IsVisible = value;
            }
        }

        public Tower()
            : base(GameState.Surface)
        {
            AttackSoundName = @"../Sounds/arrow.mp3";

            PlacementConstraint = PlacementConstraint.NotOnPath;

            GameState.Towers.Add(this);

            this.TimeOfLastShot = GameClock.GetTime();

            SelectionAdornment = new SelectionAdornment();
            AddAdornment(SelectionAdornment);

            Canvas.SetZIndex(this.Visual, 2);

            // SetDefaults is virtual and called from this constructor, so an override runs before
            // the subclass constructor body, with Level still 0.
            this.SetDefaults();
        }

        public virtual void SetDefaults()
        {
            // Looked up by runtime type, so each subclass gets its own defaults for the current
            // level.
            this.AttacksPerSecond = Defaults.GetTower(this.GetType(), this.Level).AttackRate;
            this.AttackRange = Defaults.GetTower(this.GetType(), this.Level).Range;
            this.Damage = Defaults.GetTower(this.GetType(), this.Level).Damage;
            this.PeircingStrength = Defaults.GetTower(this.GetType(), this.Level).Peircing;
        }

        public virtual void Upgrade()
        {
            this.Level += 1;
            this.SetDefaults();
        }

        protected virtual void Attack()
        {
            GameState.PlaySound(AttackSoundName);
        }

        public override void Remove()
        {
            base.Remove();
            GameState.Towers.Remove(this);

            // Clearing the selection keeps GameState from holding a removed tower as selected.
            if (GameState.SelectedTower == this)
            {
                GameState.Select(null);
            }
        }
    }
}
