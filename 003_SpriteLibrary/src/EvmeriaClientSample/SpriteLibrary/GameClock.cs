/*
 * Drives the game loop from WPF's CompositionTarget.Rendering: the static constructor resets the
 * clock and subscribes, and each rendered frame, unless stopped, raises NextFrame with the game
 * seconds elapsed. Game time comes from GetTime, which scales real elapsed ticks by TimeFactor and
 * adds them to an accumulated reported time, so every call, including calls made by NextFrame
 * handlers, advances that state. Frame lengths are capped, long gaps are dropped, and Start shifts
 * the real-time baseline past the paused span.
 */
using System;
using System.Windows.Media;

namespace SpriteLibrary
{
    /// <summary>
    /// Class to abstract CompositionTarget.Rendering, this
    /// allows for someting to be easily done when multiple frames
    /// have passed.
    /// </summary>
    public static class GameClock
    {
        private const double MinimumFramesPerSecond = 15;
        
        /// <summary>
        /// With 15 frames per second this is 1/15, about 0.067 seconds, the longest step NextFrame
        /// ever reports.
        /// </summary>
        private static readonly double MaxFrameLengthInSeconds
            = GameClock.MinimumFramesPerSecond > 0 ? (1 / MinimumFramesPerSecond) : 0;

        public static event NextFrameDelegate NextFrame;

        private static DateTime LastTimeFetchActaulTime;
        private static DateTime LastTimeFetchReportedTime;

        public static bool IsStopped { get; private set; }

        public static event EventHandler<EventArgs> IsStoppedChanged;

        private static double TimeFactorPrivate;
        private static DateTime TimeOfStop;

        /// <summary>
        /// Multiplies real elapsed ticks in GetTime, so 2 makes game time run twice as fast; zero
        /// and negative values are rejected.
        /// </summary>
        public static double TimeFactor
        {
            get { return TimeFactorPrivate; }
            set
            {
                if (value > 0)
                {
                    TimeFactorPrivate = value;
                }
                else
                {
                    throw new ArgumentException("TimeFactor must be > 0");
                }
            }
        }

        static GameClock()
        {
            Reset();
            CompositionTarget.Rendering+=new EventHandler(CompositionTarget_Rendering);
        }

        private static DateTime LastFrameTime;

        private static void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (!IsStopped)
            {
                
                double secondsSinceLastFrame = (GetTime() - LastFrameTime).TotalSeconds;
                // A gap over half a second, such as 0.8 s, is taken out of reported game time and
                // the frame reports 0 seconds.
                if (secondsSinceLastFrame > 0.5)
                {
                    //deal with breakpoints
                        LastTimeFetchReportedTime -= TimeSpan.FromSeconds(secondsSinceLastFrame);
                        secondsSinceLastFrame = 0;
                }
                else if (secondsSinceLastFrame > MaxFrameLengthInSeconds)
                {
                    // Example: a 0.1 s frame loses 0.1 - 0.0667 = 0.0333 s of game time and
                    // reports 0.0667 s.
                    LastTimeFetchReportedTime -= TimeSpan.FromSeconds(
                        secondsSinceLastFrame - MaxFrameLengthInSeconds);
                    secondsSinceLastFrame = MaxFrameLengthInSeconds;
                }

               if (NextFrame != null)
                {
                    NextFrame(secondsSinceLastFrame);
                }
               // Read after the handlers have run, so any GetTime calls they made move the start
               // of the next frame's measurement.
               LastFrameTime = LastTimeFetchReportedTime;
            }
        }

        public static void Reset()
        {
            IsStopped = false;
            LastTimeFetchActaulTime = DateTime.Now;
            LastTimeFetchReportedTime = DateTime.Now;
            LastFrameTime = LastTimeFetchReportedTime;
            TimeFactor = 1;
        }

        /// <summary>
        /// scaled based off of TimeFactor.
        /// </summary>
        public static DateTime GetTime()
        {
             long lastFetchTicks = LastTimeFetchActaulTime.Ticks;

            LastTimeFetchActaulTime = DateTime.Now;
            long gameTimeSinceLastFetch = LastTimeFetchActaulTime.Ticks - lastFetchTicks;
            LastTimeFetchReportedTime = new
                DateTime(LastTimeFetchReportedTime.Ticks +
               (long)(gameTimeSinceLastFetch * TimeFactor));
            return LastTimeFetchReportedTime;
        }

        public static void Stop()
        {
            if (!IsStopped)
            {
                TimeOfStop = DateTime.Now;
                IsStopped = true;
                OnIsStopedChanged();
            }
        }

        public static void Start()
        {
            if (IsStopped)
            {
                // Moves the real-time baseline forward by the paused span, so the next GetTime
                // does not count that span as game time.
                LastTimeFetchActaulTime += (DateTime.Now - TimeOfStop);
                IsStopped = false;
                OnIsStopedChanged();
            }
        }

        private static void OnIsStopedChanged()
        {
            if (IsStoppedChanged != null)
            {
                IsStoppedChanged(null, new EventArgs());
            }
        }
    }
}
