using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using MedievalTowerDefense.PathsAndZones;
using MedievalTowerDefense.Sprites.Adornments;
using SpriteLibrary;

namespace MedievalTowerDefense.Sprites
{
    /// <summary>
    /// Walks its path, loses Health when hit, shrinks as Health drops, is slowed by bolas hits and
    /// costs lives if it reaches the end.
    /// </summary>
    public class Enemy : PathFollower
    {
        #region Public Properties

        /// <summary>
        /// Number of hit points remaining.  Once zero, the enemy should die.
        /// </summary>
        public double Health
        {
            get;
            protected set;
        }

        /// <summary>
        /// How many seconds will it take to recover from a inteference (there are many) 
        /// </summary>
        public double SlowDownSeconds
        {
            get;
            set;
        }

        /// <summary>
        /// Once recovered, how much faster / slower should the enemy move
        /// </summary>
        public double SlowDownFactor
        {
            get;
            set;
        }

        /// <summary>
        /// How long remaining until normal speed fully restored
        /// </summary>
        public double TimeLeftForSlowDown
        {
            get;
            set;
        }

        /// <summary>
        /// When an enemy is struck by a bomb, it explodes...
        /// </summary>
        protected Adornment Explosion
        {
            get;
            set;
        }

        /// <summary>
        /// Adornment to display shooting stars around the enemy
        /// </summary>
        protected Adornment Stars { get; set; }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Creates an enemy that follows the given path
        /// </summary>
        /// <param name="path">Points the enemy walks along</param>
        public Enemy(List<Point3d> path)
            : base(path)
        {
            // Defaults
            MaxVelocity = Defaults.Enemies[GetType()].Velocity;
            // The defaults are looked up by runtime type, so every subclass needs its own entry in
            // Defaults.Enemies.
            Health = Defaults.Enemies[GetType()].Health;
            VelocityInPixelsPerSecond = Defaults.Enemies[GetType()].Velocity;
            
            // Joins GameState.Enemies on construction, and Remove takes it out again.
            GameState.Enemies.Add(this);

            // This subscription is undone in Remove.
            Explosion = new BoogerExplosionAdornment();
            (Explosion as BoogerExplosionAdornment).ExplosionIsOver += Explosion_ExplosionIsOver;
            Explosion.SetScale(Defaults.Scale);
            AddAdornment(Explosion);

            Stars = new StarsAdornment();
            Stars.SetScale(Defaults.Scale);
            AddAdornment(Stars);

            SlowDownFactor = Defaults.Enemies[GetType()].SlowDownFactor;
            SlowDownSeconds = Defaults.Enemies[GetType()].SlowDownSeconds;

            // Starts with no slow-down pending.
            TimeLeftForSlowDown = 0.0;
        }

        /// <summary>
        /// Properties that must be recalculated given our new Health
        /// </summary>
        /// <param name="secondsSinceLastFrame">How many seconds have elapsed since we last updated</param>
        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            // Any Boost other than 1.0 means the enemy is slowed. The timer runs down only then.
            // For example, SlowDownSeconds of 2 at 0.5 s per frame restores speed after four
            // frames.
            if(Boost!=1.0) // 1.0 means operating at normal speed
            {
                TimeLeftForSlowDown -= secondsSinceLastFrame;
                if(TimeLeftForSlowDown <= 0.0)
                {
                    Boost=1.0;
                    Stars.Hide();
                }
            }
            // Boost is settled before the base update for this frame runs.
            base.PrepareForNextFrame(secondsSinceLastFrame);
        }

        /// <summary>
        /// Removes the enemy from the world and from the list of tracked enemies.
        /// </summary>
        public override void Remove()
        {
            base.Remove();

            (Explosion as BoogerExplosionAdornment).ExplosionIsOver -= Explosion_ExplosionIsOver;

            GameState.Enemies.Remove(this);
        }

        /// <summary>
        /// Called when the animation of our enemy being struct by a shot has completed
        /// </summary>
        /// <param name="sender">Animation</param>
        /// <param name="e">Not used</param>
        protected virtual void Explosion_ExplosionIsOver(object sender, EventArgs e)
        {
            // A killed enemy stays in the world until its explosion finishes, and only then is
            // counted and removed.
            if(Health <= 0.0)
            {
                GameState.RegisterKill(this);
                Remove();
            }
        }

        protected override void MoveSprite(double secondsSinceLastFrame)
        {
            base.MoveSprite(secondsSinceLastFrame);
        }

        /// <summary>
        /// Derived classes do further checking to see what collision we are experiencing.
        /// </summary>
        /// <param name="otherSprite">Other guy we collided with</param>
        public override void RegisterCollision(Sprite otherSprite)
        {
            base.RegisterCollision(otherSprite);

            // Are we being pelted?
            if (otherSprite is DamageInflictor)
            {
                // Damage duly noted.
                var damageSprite = otherSprite as DamageInflictor;
                // Clamped at zero so Health never goes negative. That keeps ReScale at half scale
                // or more and keeps the lives deduction non-negative.
                Health = Math.Max(Health - damageSprite.Damage, 0.0);

                if(Health <= 0.0)
                {
                    // Our projectiles have some thickness and keep coming, so only the killing hit plays the death sound.
                    if (Interaction != SpriteInteractionState.Ignore)
                        PlayDeathSound();

                    // Should be removed from the world, so no longer tracked or rendered.
                    Visual.Visibility = Visibility.Collapsed;
                    // Set after the sound check, so further hits on a dying enemy do not replay
                    // the death sound.
                    Interaction = SpriteInteractionState.Ignore;
                    if (Boost!=1.0) // If we had a knock back, but we are killed, oh well...
                    {
                        Boost = 1.0;
                        Stars.Hide();
                    }
                }
                // A knock back from a bolas
                if(otherSprite is Bolas) // Did we get a big knockback
                {
                    PlayKnockOutSound();
                    // Every bolas hit restarts the full slow-down timer rather than adding to it.
                    Boost = SlowDownFactor;
                    TimeLeftForSlowDown = SlowDownSeconds;
                    Stars.Show();
                }
                else if(Explosion != null)// Otherwise show our little explosion explosion.
                {
                    // Every non-bolas damaging hit plays the explosion, and
                    // Explosion_ExplosionIsOver later removes the enemy if Health is zero.
                    Explosion.Show();
                }
            }
            // We must adjust our size to reflect a change in Health
            ReScale();
        }

        /// <summary>
        /// Plays the special bolas hit
        /// </summary>
        protected virtual void PlayKnockOutSound()
        {
            GameState.PlaySound("../Sounds/bolas hit.mp3");
        }
        
        /// <summary>
        /// Plays the generic enemy has been killed sound
        /// </summary>
        protected virtual void PlayDeathSound()
        {
            GameState.PlaySound("../Sounds/kill.mp3");
        }

        /// <summary>
        /// We're no longer the same size as our footprint...  We must compensate
        /// </summary>
        protected virtual void ReScale()
        {
            // Old size
            var oldWidth = FootPrint.Width;
            var oldHeight = FootPrint.Height;
            
            // We want to shrink from full to half scale based on our remaining health percentage
            var scale = 0.5 * Defaults.Scale + Health / Defaults.Enemies[GetType()].Health * (0.5 * Defaults.Scale);
            // The scale runs from full at full Health to half at zero. For example, with
            // Defaults.Scale 1.0 and 30 of 60 Health, 0.5 + 0.5 × 0.5 = 0.75.
            ScaleTransform.ScaleX = scale;
            ScaleTransform.ScaleY = scale;

            // New size difference
            var deltaWidth = oldWidth - FootPrint.Width;
            var deltaHeight = oldHeight - FootPrint.Height;

            // Since our center changed, we need to move up and to the left...
            X += deltaWidth / 2;
            // Shifting by half the size change keeps the centre in place. For example, a width
            // going from 40 to 30 moves X by 5.
            Y += deltaHeight / 2;
        }

        #endregion // Public Methods

        /// <summary>
        /// Lives drop by the enemy's remaining Health, so a damaged enemy costs less than a fresh
        /// one.
        /// </summary>
        protected override void HasReachedEndOfPath()
        {
            // Play castle hit sound -- call this before the because the enemy may be removed to indicate that base was hit.
            GameState.PlaySound("../Sounds/castle.mp3");

            // Call overridden method to remove the enemy from the game.
            base.HasReachedEndOfPath();

            // Damage the lives left...
            GameState.Lives -= Health;
        }
    }
}
