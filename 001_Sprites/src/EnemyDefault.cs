/*
 * Holds an enemy's default stats: speed, health, kill reward and slow-down factor and duration.
 * Clone copies every property into a new instance, so changing the copy leaves the defaults
 * untouched.
 */
namespace MedievalTowerDefense
{
    public class EnemyDefault
    {
        public double Velocity { get; set; }
        public double Health { get; set; }
        public double PointsForKill { get; set; }

        public double SlowDownFactor { get; set; }
        public double SlowDownSeconds { get; set; }

        public EnemyDefault Clone()
        {
            return new EnemyDefault() { Velocity = Velocity, Health = Health, PointsForKill = PointsForKill, SlowDownFactor = SlowDownFactor, SlowDownSeconds = SlowDownSeconds };
        }
    }
}
