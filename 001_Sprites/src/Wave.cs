/*
 * Describes one wave of enemies, parsed from a line of text. Once started, it creates monsters of
 * one type along the current path at a set rate until the count is reached. Start subscribes to
 * GameClock.NextFrame, which then spawns monsters. The handler removes itself when the wave
 * finishes or is canceled, and IsOver is raised only when every monster has been created.
 */
using System;
using MedievalTowerDefense.PathsAndZones;
using SpriteLibrary;

namespace MedievalTowerDefense
{
    public class Wave
    {
        public bool HasStarted { get; private set; }
        public bool HasFinished { get; private set; }
        public bool HasBeenCanceled { get; private set; }

        private DateTime NextMonsterDue;

        private int MonstersCreatedSoFar;

        public event EventHandler<EventArgs> IsOver;



        public double WaveDelayInSecondsFromStart { get; set; }
        public Type MonsterType { get; set; }
        public double MonstersPerSecond { get; set; }
        public int NumberOfMonsters { get; set; }

        /// <summary>
        /// Splits on spaces, dropping empty entries, and reads only tokens 1, 3, 4 and 6: delay,
        /// count, type name and rate. The type name is looked up in the
        /// MedievalTowerDefense.Sprites namespace.
        /// </summary>
        public static Wave Parse(string waveDescription)
        {
            Wave wave = new Wave();
            wave.HasStarted = false;
            string[] splitWaveDescription = waveDescription.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            wave.WaveDelayInSecondsFromStart = double.Parse(splitWaveDescription[1]);
            wave.NumberOfMonsters = int.Parse(splitWaveDescription[3]);
            wave.MonsterType = Type.GetType("MedievalTowerDefense.Sprites." + splitWaveDescription[4]);
            wave.MonstersPerSecond = double.Parse(splitWaveDescription[6]);
            return wave;
        }

        public void Start()
        {
            if (HasStarted) { return; }
            HasStarted = true;
            GameClock.NextFrame += new NextFrameDelegate(GameClock_NextFrame);
            // The first monster is due one interval after starting: at 2 monsters per second, that
            // is 0.5 s.
            NextMonsterDue = GameClock.GetTime() + TimeSpan.FromSeconds(1 / MonstersPerSecond);
            MonstersCreatedSoFar = 0;
        }

        private void GameClock_NextFrame(double secondsSinceLastFrame)
        {
            if (HasBeenCanceled)
            {
                GameClock.NextFrame -= new NextFrameDelegate(GameClock_NextFrame);
                return;
                
            }
            DateTime now = GameClock.GetTime();
            // At most one monster appears per frame. The next due time is measured from this
            // frame, not from the previous due time, so slow frames stretch the spacing.
            if (NextMonsterDue <= now)
            {
                Activator.CreateInstance(MonsterType, PathAndZoneFactory.CurrentPath);
                NextMonsterDue = now + TimeSpan.FromSeconds((1 / MonstersPerSecond));
                MonstersCreatedSoFar++;
                if (MonstersCreatedSoFar >= NumberOfMonsters)
                {
                    HasFinished = true;
                    // A new delegate instance still unsubscribes, because delegates compare equal
                    // by target and method.
                    GameClock.NextFrame -= new NextFrameDelegate(GameClock_NextFrame);
                    if (IsOver != null)
                    {
                        IsOver(this, new EventArgs());
                    }
                }

            }
        }

        /// <summary>
        /// The flag also makes any handler call already under way unsubscribe and return without
        /// spawning.
        /// </summary>
        public void Cancel()
        {
            HasBeenCanceled = true;
            GameClock.NextFrame -= new NextFrameDelegate(GameClock_NextFrame);
        }

    }
}
