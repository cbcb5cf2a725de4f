/*
 * Schedules a level's waves against SpriteLibrary.GameClock. Start records the start time, then
 * Operate is polled and starts each wave once its delay has passed. The level ends when every
 * started wave has reported IsOver and no wave is still pending. End cuts this short by cancelling
 * the running waves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MedievalTowerDefense
{
    public class Level
    {
        #region Constructors (1) 

        public Level(List<Wave> waves)
        {
            // Sorting puts the next due wave at index 0, which is the only wave Operate looks at.
            // ToList makes a new list, so removals here do not touch the caller's list.
            Waves = waves.OrderBy(w => w.WaveDelayInSecondsFromStart).ToList();
          
        }

        #endregion Constructors 

        #region Event *

        public event EventHandler<EventArgs> LevelIsOver;

        #endregion Event 

        #region Properties (7) 

        private readonly List<Wave> StartedWaves = new List<Wave>();
        public string Name { get; set; }
        public bool HasStarted { get; private set; }
        public DateTime StartTime { get; private set; }
        public int Number { get; set; }
        public List<Wave> Waves { get; private set; }
        public bool HasEnded { get; private set; }
        public string Text { get; set; }

        #endregion Properties 

        #region Methods (4) 

        public void Start()
        {
            StartTime = SpriteLibrary.GameClock.GetTime();
            HasStarted = true;
            HasEnded = false;
            
        }

        public void Operate()
        {
            if (!HasStarted) return;
            if (Waves.Count > 0)
            {
                var now = (SpriteLibrary.GameClock.GetTime() - StartTime).TotalSeconds;
                // At most one wave starts per call, so waves due at the same moment start on
                // successive calls. With delays 0, 0 and 5, the first two waves start on the first
                // two calls after Start.
                if (Waves[0].WaveDelayInSecondsFromStart <= now)
                {
                    Waves[0].Start();  
                    Waves[0].IsOver += Level_IsOver;
                    StartedWaves.Add(Waves[0]);
                    Waves.RemoveAt(0);
                }
            }
        }


        private void Level_IsOver(object sender, EventArgs e)
        {
            var wave = sender as Wave;
            StartedWaves.Remove(wave);
            wave.IsOver -= Level_IsOver;
            // The level ends only when no wave is pending and none is still running.
            if (Waves.Count == 0 && StartedWaves.Count == 0)
            {
                HasEnded = true;
                if (LevelIsOver != null)
                    LevelIsOver(this, new EventArgs());
            }
        }


        public void End()
        {
            foreach (var wave in StartedWaves)
            {
                wave.Cancel();
            }
            StartedWaves.Clear();
            Waves.Clear();
            HasEnded = true;
            if (LevelIsOver != null)
                LevelIsOver(this, new EventArgs());
        }

        #endregion Methods 
    }
}
