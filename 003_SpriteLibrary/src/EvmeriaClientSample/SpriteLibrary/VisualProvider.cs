using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace SpriteLibrary
{
    public class VisualProvider
    {
        private int CurrentFrame;
        private List<ImageSource> Images;
        private double FramesPerSecond;
        private int NotificationFrame;
        private bool HasBeenNotifiedForFrame;

        public bool AutoRepeat { get; set; }

			/// <summary>
			/// An event that gets raised when the last image in the provider's sequence
			/// has been provided.
			/// </summary>
        public event EventHandler<EventArgs> AnimationHasEnded;
        public event EventHandler<EventArgs> FrameNotification;

        /// <summary>
        /// A notification frame of -1 passes the check on the first fetch that has a
        /// FrameNotification handler.
        /// </summary>
        public VisualProvider(double framesPerSecond, params ImageSource[] images) :
			this(framesPerSecond,images,-1)
        {
        }
        /// <summary>
        /// MinValue marks an animation that has not started. Reset returns to it.
        /// </summary>
        private DateTime InitialImageFetchTime = DateTime.MinValue;
        public VisualProvider(double framesPerSecond, ImageSource[] images, int notificationFrame)
        {
            Images = new List<ImageSource>(images);
            FramesPerSecond = framesPerSecond;
            NotificationFrame = notificationFrame;
        }

        /// <summary>
        /// Will attempt to get an image based off the FramesPerSecond and the time it was last called,
        /// if the number of images in for the provider have been exceeded
        /// the AutoRepeat will determine the result. If AutoRepeat is false the provider
        /// is reset, the first image will be provided and the AnimationHasEnded event will be raised.
        /// If AutoRepeat is set to true the FramesPerSecond will determine the current image,
        /// as if the images for the provider had been provided forever without repeat.
        /// </summary>
        public ImageSource GetImageSource()
        {
            // Zero frames per second shows only the first image, with no timing or events. An
            // empty image list throws here.
            if (FramesPerSecond == 0)
            {
                return Images[0];
            }
            if (InitialImageFetchTime == DateTime.MinValue)
            {
                // The first fetch starts the animation at the current game time and shows frame 0.
                InitialImageFetchTime = GameClock.GetTime();
                CurrentFrame = 0;
            }
            else
            {
                double secondsPassed = (GameClock.GetTime() -
                                        InitialImageFetchTime).TotalSeconds;
                // The frame comes from elapsed game time. Example: 0.5 s at 8 fps gives frame 4.
                // With AutoRepeat, frame 12 of 10 images becomes 2.
                CurrentFrame = (int)Math.Floor(secondsPassed * FramesPerSecond);
                if (CurrentFrame > Images.Count - 1)
                {
                    if (!AutoRepeat)
                    {
                        // Without repeat the provider resets, so CurrentFrame is 0 and the first
                        // image is returned. Timing restarts on the next call.
                        OnStateHasEnded();
                    }
                    else
                    {
                        CurrentFrame %= Images.Count;
                    }
                }
            }
            //If we are at the right frame and haven't notified yet about it...
            if (CurrentFrame >= NotificationFrame && !HasBeenNotifiedForFrame)
            {
                if (FrameNotification != null)
                {
                    FrameNotification(this, new EventArgs());
                    // Set only when a handler exists, so the notification waits for a subscriber
                    // and then fires once until Reset.
                    HasBeenNotifiedForFrame = true;
                }
            }
            return Images[CurrentFrame];
        }

        public void Reset()
        {
            InitialImageFetchTime = DateTime.MinValue;
            CurrentFrame = 0;
            HasBeenNotifiedForFrame = false;
        }

        protected virtual void OnStateHasEnded()
        {
            Reset();
            if (AnimationHasEnded != null)
            {
                AnimationHasEnded(this,new EventArgs());
            }
        }
    }
}
