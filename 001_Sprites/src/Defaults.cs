/*
 * Builds fixed per-difficulty tables of tower upgrade levels and enemy stats once, in the static
 * constructor, and answers lookups against whichever Difficulty is set at the moment of the call.
 * Only the Easy tables are written out by hand. Medium, Hard and Insane towers come from the Easy
 * towers through CloneTowersMultiplyCost, which scales Cost. Their enemies come from the Easy
 * enemies through CloneEnemiesMultiplyFactors, which scales Velocity. Ranges are computed from
 * Scale while the tables are built, so Scale has to be assigned before any tower list is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MedievalTowerDefense.Sprites;

namespace MedievalTowerDefense
{
    public static class Defaults
    {
        /// <summary>
        /// Difficulty to tower type to that tower's upgrade entries, one entry per Level; lookups
        /// select entries by their Level value, not by list position.
        /// </summary>
        private static Dictionary<Difficulty, Dictionary<Type, List<TowerDefault>>> TowerLookup = new Dictionary<Difficulty, Dictionary<Type, List<TowerDefault>>>();
        /// <summary>
        /// Difficulty to enemy type to a single stats entry; the Enemies property reads the current
        /// difficulty's table from here.
        /// </summary>
        private static Dictionary<Difficulty, Dictionary<Type, EnemyDefault>> EnemyLookup = new Dictionary<Difficulty, Dictionary<Type, EnemyDefault>>();
        private static Dictionary<Type, List<TowerDefault>> Towers { get { return TowerLookup[Difficulty]; } }
        /// <summary>
        /// Resolved on every access from the current Difficulty, so changing Difficulty takes
        /// effect on the next read; an unregistered difficulty throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<Type, EnemyDefault> Enemies { get { return EnemyLookup[Difficulty]; } }
        /// <summary>
        /// Every difficulty starts with the same 700 points here.
        /// </summary>
        public static Dictionary<Difficulty, double> StartPoints { get; set; }
        public static Dictionary<Difficulty, double> Lives { get; set; }
        /// <summary>
        /// Key into every table in this class; it is read at each lookup and never cached.
        /// </summary>
        public static Difficulty Difficulty { get; set; }
        /// <summary>
        /// Only read by the range expressions in the static constructor, so assigning it afterwards
        /// leaves already built ranges unchanged.
        /// </summary>
        public static double Scale { get; set; }

        static Defaults()
        {
            // Set first because each Range below reads it, for example Archer level 0 gets 200 ×
            // .75 = 150.
            Scale = .75d;

            StartPoints = new Dictionary<Difficulty, double>();
            StartPoints.Add(Difficulty.Easy, 700);
            StartPoints.Add(Difficulty.Medium, 700);
            StartPoints.Add(Difficulty.Hard, 700);
            StartPoints.Add(Difficulty.Insane, 700);

            // Lives fall as difficulty rises, from 200 on Easy to 150 on Insane.
            Lives = new Dictionary<Difficulty, double>();
            Lives.Add(Difficulty.Easy, 200);
            Lives.Add(Difficulty.Medium, 175);
            Lives.Add(Difficulty.Hard, 160);
            Lives.Add(Difficulty.Insane, 150);

            #region Archer
            // CalculateTowerWorth adds the Cost of every entry up to a tower's level, so on Easy
            // an Archer at level 2 is worth 280 + 130 + 150 = 560.
            List<TowerDefault> archers = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 280,
                    Range = 200d * Scale,
                    AttackRate = 1.2,
                    Damage= 1,
                    Peircing = 1,
                    Name = "Archer",
                    Description = "An Archer is capable of long range, rapid attacks."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 130,
                    Range = 250d * Scale,
                    AttackRate = 1.2,
                    Damage= 2,
                    Peircing = 1,
                    Name = "Archer",
                    Description = "An Archer is capable of long range, rapid attacks."
                },
                new TowerDefault()
                {
                    Level = 2,
                    Cost = 150,
                    Range = 300d * Scale,
                    AttackRate = 1.2,
                    Damage = 3,
                    Peircing = 1,
                    Name = "Archer",
                    Description = "An Archer is capable of long range, rapid attacks."
                }
            };
            #endregion

            #region Knight
            // Knight upgrades keep Damage at 1 and raise Peircing from 1 to 3 while range grows
            // from 75 to 112.5 after scaling.
            List<TowerDefault> knights = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 180,
                    Range = 100d * Scale,
                    AttackRate = 1.2,
                    Damage= 1,
                    Peircing = 1,
                    Name = "Knight",
                    Description = "A Knight is capable of short range, rapid attacks."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 80,
                    Range = 125d * Scale,
                    AttackRate = 1.2,
                    Damage= 1,
                    Peircing = 2,
                    Name = "Knight",
                    Description = "A Knight is capable of short range, rapid attacks."
                },
                new TowerDefault()
                {
                    Level = 2,
                    Cost = 150,
                    Range = 150d * Scale,
                    AttackRate = 1.2,
                    Damage = 1,
                    Peircing = 3,
                    Name = "Knight",
                    Description = "A Knight is capable of short range, rapid attacks."
                }
            };
            #endregion

            #region Paladin
            // Paladin upgrades raise AttackRate from 0.8 to 1.2 as well as range, damage and
            // piercing.
            List<TowerDefault> paladins = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 1000,
                    Range = 100 * Scale,
                    AttackRate = 0.8,
                    Damage= 3,
                    Peircing = 3,
                    Name = "Paladin",
                    Description = "A Paladin is capable of short range, slower, but very powerful attacks."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 550,
                    Range = 125 * Scale,
                    AttackRate = 1,
                    Damage= 3,
                    Peircing = 4,
                    Name = "Paladin",
                    Description = "A Paladin is capable of short range, slower, but very powerful attacks."
                },
                new TowerDefault()
                {
                    Level = 2,
                    Cost = 850,
                    Range = 150 * Scale,
                    AttackRate = 1.2,
                    Damage = 4,
                    Peircing = 4,
                    Name = "Paladin",
                    Description = "A Paladin is capable of short range, slower, but very powerful attacks."
                }
            };
            #endregion

            #region Flail Knight
            List<TowerDefault> flails = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 530,
                    Range = 100 * Scale,
                    AttackRate = 0.8,
                    Damage= 1,
                    Peircing = 4,
                    Name = "Flail Knight",
                    Description = "A Flail Knight is capable of 360 degree attack."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 100,
                    Range = 125 * Scale,
                    AttackRate = 1,
                    Damage= 1,
                    Peircing = 5,
                    Name = "Flail Knight",
                    Description = "A Flail Knight is capable of 360 degree attack."
                },
                new TowerDefault()
                {
                    Level = 2,
                    Cost = 500,
                    Range = 150 * Scale,
                    AttackRate = 1.2,
                    Damage = 2,
                    Peircing = 5,
                    Name = "Flail Knight",
                    Description = "A Flail Knight is capable of 360 degree attack."
                }
            };
            #endregion

            #region Catapult
            // Only levels 0 and 1 exist here, so GetMaxUpgradeLevel returns 1 for Catapult and
            // GetTower finds nothing at level 2.
            List<TowerDefault> catapults = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 1700,
                    Range = 400 * Scale,
                    AttackRate = 0.4,
                    Damage= 5,
                    Peircing = 3,
                    Name = "Catapult",
                    Description = "A Catapult has a long range and very powerful attacks."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 2000,
                    Range = 450 * Scale,
                    AttackRate = 0.3,
                    Damage= 20,
                    Peircing = 3,
                    Name = "Catapult",
                    Description = "A Catapult has a long range and very powerful attacks."
                }
            };
            #endregion;

            #region Bolas Thrower
            List<TowerDefault> bolasThrowers = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    // Damage and Peircing are zero at every Bolas Thrower level; only range and
                    // attack rate change with upgrades.
                    Level = 0,
                    Cost = 350,
                    Range = 150 * Scale,
                    AttackRate = 0.8,
                    Damage= 0,
                    Peircing = 0,
                    Name = "Bolas Thrower",
                    Description = "A Bolas Thrower causes no damage to the enemy, but instead slows them down for a period of time."
                },
                new TowerDefault()
                {
                    Level = 1,
                    Cost = 150,
                    Range = 250 * Scale,
                    AttackRate = 1,
                    Damage= 0,
                    Peircing = 0,
                    Name = "Bolas Thrower",
                    Description = "A Bolas Thrower causes no damage to the enemy, but instead slows them down for a period of time."
                },
                new TowerDefault()
                {
                    Level = 2,
                    Cost = 200,
                    Range = 350 * Scale,
                    AttackRate = 1.2,
                    Damage = 0,
                    Peircing = 0,
                    Name = "Bolas Thrower",
                    Description = "A Bolas Thrower causes no damage to the enemy, but instead slows them down for a period of time."
                }
            };
            #endregion;

            #region Snap Trap
            // A single level whose Range of 7 is not multiplied by Scale, so GetMaxUpgradeLevel
            // returns 0 and the range stays 7 whatever Scale is.
            List<TowerDefault> snapTraps = new List<TowerDefault>()
            {
                new TowerDefault()
                {
                    Level = 0,
                    Cost = 10,
                    Range = 7,
                    AttackRate = 1.2,
                    Damage= 5,
                    Peircing = 1,
                    Name = "Snap Trap",
                    Description = "A Snap Trap can be placed on the track and will injur the first enemy to cross it."
                }
            };
            #endregion

            // The hand-written lists become the Easy table directly; every other difficulty is
            // derived from this table.
            TowerLookup.Add(Difficulty.Easy, new Dictionary<Type, List<TowerDefault>>() 
            { 
                { typeof(Archer), archers },
                { typeof(Knight), knights },
                { typeof(Paladin), paladins },
                { typeof(Flail), flails },
                { typeof(Catapult), catapults },
                { typeof(BolasThrower), bolasThrowers },
                { typeof(SnapTrap), snapTraps}
            });
                    
            // Medium uses multiplier 1, so its costs equal Easy; Hard charges 1.2×, making Archer
            // level 0 cost 280 × 1.2 = 336, and Insane 1.5× makes it 420.
            TowerLookup.Add(Difficulty.Medium, CloneTowersMultiplyCost(TowerLookup[Difficulty.Easy], 1));               
            TowerLookup.Add(Difficulty.Hard, CloneTowersMultiplyCost(TowerLookup[Difficulty.Easy], 1.2));
            TowerLookup.Add(Difficulty.Insane, CloneTowersMultiplyCost(TowerLookup[Difficulty.Easy], 1.5));


            // All six enemies share SlowDownFactor .5 and SlowDownSeconds 3; only Health, Velocity
            // and PointsForKill differ between them.
            var BoogerMonster = new EnemyDefault()
            {
                Health = 3,
                Velocity = 70,
                PointsForKill = 1,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            var Sharpy = new EnemyDefault()
            {
                Health = 10,
                Velocity = 100,
                PointsForKill = 4,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            var SnotRocket = new EnemyDefault()
            {
                Health = 1,
                Velocity = 160,
                PointsForKill = 1,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            var Mummy = new EnemyDefault()
            {
                Health = 5,
                Velocity = 50,
                PointsForKill = 2,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            var DinoBoogie = new EnemyDefault()
            {
                Health = 25,
                Velocity = 60,
                PointsForKill = 7,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            var PhlegmGolem = new EnemyDefault()
            {
                Health = 50,
                Velocity = 60,
                PointsForKill = 30,
                SlowDownFactor = .5,
                SlowDownSeconds = 3,
            };

            EnemyLookup.Add(Difficulty.Easy, new Dictionary<Type, EnemyDefault>()
            {
                {typeof(BoogerMonster), BoogerMonster },
                {typeof(Sharpy), Sharpy },
                {typeof(SnotRocket), SnotRocket },
                {typeof(Mummy), Mummy },
                {typeof(DinoBoogie), DinoBoogie},
                {typeof(PhlegmGolem), PhlegmGolem}
            });

            // Medium and Hard both scale velocity by 1.2 and Insane by 1.4, so SnotRocket's 160
            // becomes 192 and 224; health and points stay as on Easy.
            EnemyLookup.Add(Difficulty.Medium, CloneEnemiesMultiplyFactors(EnemyLookup[Difficulty.Easy], 1.2));
            EnemyLookup.Add(Difficulty.Hard, CloneEnemiesMultiplyFactors(EnemyLookup[Difficulty.Easy], 1.2));
            EnemyLookup.Add(Difficulty.Insane, CloneEnemiesMultiplyFactors(EnemyLookup[Difficulty.Easy], 1.4));
        }

        /// <summary>
        /// Sums the Cost of every entry whose Level is at most the tower's level, using the tower's
        /// runtime type as key. For example, a level 1 Knight on Hard gives 216 + 96 = 312, and a
        /// type with no table throws KeyNotFoundException.
        /// </summary>
        public static double CalculateTowerWorth(Tower tower)
        {
            return TowerLookup[Difficulty][tower.GetType()].Where(t => t.Level <= tower.Level).Sum(t => t.Cost);
        }

        /// <summary>
        /// Returns the entry whose Level matches exactly; when none does, such as level 2 for
        /// Catapult or any negative level, FirstOrDefault yields the default of TowerDefault.
        /// </summary>
        public static TowerDefault GetTower(Type type, int level)
        {
            return TowerLookup[Difficulty][type].Where(d => d.Level == level).FirstOrDefault();
        }

        /// <summary>
        /// Highest Level present in the list for the current difficulty; every list built here has
        /// at least one entry, so Max has a value to return.
        /// </summary>
        public static int GetMaxUpgradeLevel(Type type)
        {
            return TowerLookup[Difficulty][type].Max(d => d.Level);
        }

        /// <summary>
        /// Gives each type a new dictionary entry and a new list, filled with clones of the source
        /// entries whose Cost is the source Cost times costMultiplicant.
        /// </summary>
        static Dictionary<Type, List<TowerDefault>> CloneTowersMultiplyCost(Dictionary<Type, List<TowerDefault>> towers, double costMultiplicant)
        {
            Dictionary<Type, List<TowerDefault>> clone = new Dictionary<Type, List<TowerDefault>>();

            foreach (var type in towers.Keys)
            {
                clone.Add(type, new List<TowerDefault>());
                foreach (var tower in towers[type])
                {
                    var cloneTower = tower.Clone();
                    // Multiplies the source entry's Cost rather than the clone's, so each
                    // difficulty built from Easy scales the Easy price once and multipliers never
                    // compound.
                    cloneTower.Cost = tower.Cost * costMultiplicant;
                    clone[type].Add(cloneTower);
                }                    
            }

            return clone;
        }

        /// <summary>
        /// Only Velocity is scaled; every other field keeps the value that Clone returns.
        /// </summary>
        static Dictionary<Type, EnemyDefault> CloneEnemiesMultiplyFactors(Dictionary<Type, EnemyDefault> enemies, double velocityMultiplicant)
        {
            Dictionary<Type, EnemyDefault> clone = new Dictionary<Type, EnemyDefault>();

            foreach (var type in enemies.Keys)
            {
                clone.Add(type, enemies[type].Clone());
                // Scales the entry already stored in the new dictionary, e.g. Mummy at 1.4 goes
                // from 50 to 70.
                clone[type].Velocity *= velocityMultiplicant;
            }

            return clone;
        }
    }
}
