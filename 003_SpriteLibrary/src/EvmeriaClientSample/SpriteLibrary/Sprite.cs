using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;

namespace SpriteLibrary
{
	/// <summary>
	/// Instances of this class are objects in the game that have an image, can be
	/// moved and rotate, and generally interact with other in game sprites to play
	/// the game.
	/// </summary>
    public class Sprite
    {
		//Want to animate sprite rotation when rotateVisual property is true
		private double AnglePrivate;
		private double VelocityPrivate;
		private bool RotateVisualPrivate;
		//Surface is the cavas on wish sprites appear/are drawn
		protected Canvas Surface;

		//The FootPrint can be adjusted to accuratly represent
		//the region that the sprite occupies.
		private double FootPrintLeftOffset;
		private double FootPrintTopOffset;
		private double FootPrintWidth;
		private double FootPrintHeight;
		/// <summary>
		/// Until SetFootprint is called, the footprint is the whole visual.
		/// </summary>
		private bool FootPrintHasBeenSet = false;

		public int ZIndex
		{
			get
			{
                return Canvas.GetZIndex(Visual);
			}
			set
			{
                // Adornments get the same layer so they stay drawn with their sprite.
                Canvas.SetZIndex(Visual,value);
				foreach (Adornment adornment in Adornments)
				{
                    adornment.ZIndex = value;
				}
			}
		}

		protected List<Adornment> Adornments { get; set; }

		public Alliance Alliance { get; set; }
		//DrawState is the state that the sprite is currently drawn in
		//examples would be normal, exploding, invisible, and attacking
		public SpriteDrawState DrawState { get; protected set; }
		//How this particular sprite interacts with other sprites
		public SpriteInteractionState Interaction { get; set; }
		
		
		public double X
		{
			get
			{
				// Canvas.GetLeft gives NaN until a left value is set. The constructor never sets X
				// or Y.
				return Canvas.GetLeft(Visual);
			}
			set
			{
				Canvas.SetLeft(Visual, value);
			}
		}

		public double Y
		{
			get
			{
				return Canvas.GetTop(Visual);
			}
			set
			{
				Canvas.SetTop(Visual, value);
			}
		}

		public double Width
		{
			get
			{
				// ActualWidth is 0 until layout has run, so the default footprint is empty before
				// the first layout pass.
				return Visual.ActualWidth;
			}
		}

		public double Height
		{
			get
			{
				return Visual.ActualHeight;
			}
		}

		public double Angle
		{
			get
			{
				return AnglePrivate;
			}
			set
			{
				AnglePrivate = value;
                // Sprite angles run counterclockwise while RotateTransform turns clockwise, so the
                // visual gets 360 - angle. Example: 90 becomes 270.
                if (RotateVisual)
				{
                    //set the visuals rotation angle to the sprites angle
                    RotateTransform.Angle = 360-value;
                    SetRotationFocalPoint();
                }
			}
		}

		public double VelocityInPixelsPerSecond
		{
			get
			{
				return VelocityPrivate;
			}
			set
			{
				// Capped at MaxVelocity only. Negative values are kept.
				VelocityPrivate = Math.Min(value,MaxVelocity);
			}
		}

		public double MaxVelocity { get; set; }

		public double AccelerationInPixelsPerSecondPerSecond { get; set; }

		public double RotationalVelocityDegreesPerSecond { get; set; }

		public bool RotateVisual
		{
			get
			{
				return RotateVisualPrivate;
			}
			set
			{
				RotateVisualPrivate = value;
                if (value)
				{
                    // Turning on reapplies the stored angle through the Angle setter. Turning off
                    // zeroes only the visual, and AnglePrivate is kept.
                    Angle = AnglePrivate;
                }
                else
				{
                    RotateTransform.Angle = 0;
                }
			}
		}

		public bool ShouldMoveToDestination { get; set; }

		public double DestinationX { get; set; }
		public double DestinationY { get; set; }

		protected double DestinationArrivalTolerance { get; set; }

		public double Boost { get; set; }

		protected FrameworkElement Visual { get; set; }

		public RotateTransform RotateTransform
		{
			get;
			private set;
		}

		public ScaleTransform ScaleTransform
		{
			get;
			private set;
		}

		public Rect FootPrint
		{
			get
			{
			    if (FootPrintHasBeenSet)
				{
					// Offsets and size scale with ScaleTransform but X and Y do not, so the
					// footprint grows from the visual's top-left.
					return new Rect(X + FootPrintLeftOffset * ScaleTransform.ScaleX,
											  Y + FootPrintTopOffset * ScaleTransform.ScaleY,
											  FootPrintWidth * ScaleTransform.ScaleX,
					                          FootPrintHeight * ScaleTransform.ScaleY);
				}
                return new Rect(X, Y, Width * ScaleTransform.ScaleX, Height * ScaleTransform.ScaleY);
           }
		}

	    public Point FootPrintCenter
        {
            get 
            { 
                Rect footPrint = FootPrint;
                return new Point(footPrint.X + (footPrint.Width / 2),
                                 footPrint.Y + (footPrint.Height / 2)); 
            }
        }

		/// <summary>
		/// Subscribes to the static GameClock.NextFrame. The clock keeps this sprite referenced and
		/// updated until Remove unsubscribes it.
		/// </summary>
		public Sprite(FrameworkElement visual, Canvas surface)
		{
            Adornments = new List<Adornment>();
			Surface = surface;
			Boost = 1;
			MaxVelocity = double.MaxValue;
			Visual = visual;
			//set up the visual transforms
            RotateTransform = new RotateTransform();
			// Both transforms must exist before RotateVisual is set below, because its setter
			// writes RotateTransform. Rotation is applied before scaling.
			ScaleTransform = new ScaleTransform();
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(RotateTransform);
			tg.Children.Add(ScaleTransform);

            Visual.RenderTransform = tg;
			//setting to true allows for fancy rotation of the visual
			RotateVisual = true;
            //Attach to the GameClock
            GameClock.NextFrame += new NextFrameDelegate(PrepareForNextFrame);
			Visual.Measure(new Size(1000,1000));
			surface.Children.Add(Visual);
		}
       
        /// <summary>
        /// Rotations may not be centered corectly on the sprite
        /// This method regulates where the rotation should occur(refferd to as the focal point).
        /// </summary>
        public void SetFootprint(double leftOffset, double topOffset, double width, double height)
        {
            // Offsets and size are in unscaled visual coordinates. The rotation focal point is
            // moved to the new footprint center at once.
            FootPrintHasBeenSet = true;
            FootPrintLeftOffset = leftOffset;
            FootPrintTopOffset = topOffset;
            FootPrintWidth = width;
            FootPrintHeight = height;

            SetRotationFocalPoint();
        }

        protected virtual bool IntersectsWith(Sprite otherSprite)
        {
            Rect intersection = FootPrint;
            intersection.Intersect(otherSprite.FootPrint);
            // Touching footprints count as intersecting, since only a non-overlap gives
            // Rect.Empty.
            return !intersection.Equals(Rect.Empty);
        }
        public bool HitsFootPrint(Point point)
        {
          return FootPrint.Contains(point);
        }

        public void SetRotationFocalPoint()
        {
            if (FootPrintHasBeenSet)
            {
                // Uses unscaled local coordinates because RotateTransform is applied before
                // ScaleTransform.
                RotateTransform.CenterX = FootPrintLeftOffset + FootPrintWidth / 2;
                RotateTransform.CenterY = FootPrintTopOffset + FootPrintHeight / 2;
            }else
            {
                RotateTransform.CenterX = Width / 2;
                RotateTransform.CenterY = Height / 2;
            }
        }

        //will alter a sprite to match its' state for the next frame
        protected virtual void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            // Recomputed each frame because ActualWidth and ActualHeight can change after layout.
            SetRotationFocalPoint();
            MoveSprite(secondsSinceLastFrame);
        }

        protected virtual void MoveSprite(double secondsSinceLastFrame)
        {
            if (ShouldMoveToDestination)
            {
                // On arrival movement stops and velocity is zeroed. The position is not snapped
                // onto the destination.
                if (IsWithinDestinationTolerance())
                {
                    ShouldMoveToDestination = false;
                    VelocityInPixelsPerSecond = 0;
                }
                else
				{
					Point center = FootPrintCenter;
                    double angleToDestination = MathUtils.
                    FindAngleToPosition(center.X, center.Y, DestinationX, DestinationY);

                    //Calculate the shortest angle to snap to during direction
                    //adjustments
                    double z1 = MathUtils.Abs(angleToDestination - Angle);
                    double z2 = MathUtils.Abs((angleToDestination + 360) - Angle);
                    double z3 = MathUtils.Abs((angleToDestination - 360) - Angle);
                    // Picks whichever of target, target + 360 and target - 360 is nearest Angle.
                    // Example: Angle 350 and target 10 give z1 340 and z2 20, so the target
                    // becomes 370 and the sprite turns 20 degrees.
                    if (z1 > z2)
                    {
                        angleToDestination += 360;
                    }
                    if (z1 > z3)
                    {
                        angleToDestination -= 360;
                    }
                    
                    if (angleToDestination < Angle)
                    {
                        // Turns at most RotationalVelocityDegreesPerSecond * seconds * Boost and
                        // never past the target.
                        Angle = Math.Max(Angle - RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * Boost,
                                         angleToDestination);
                    }
                    if (angleToDestination > Angle)
                    {
                        Angle = Math.Min(Angle + RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * Boost,
                                         angleToDestination);
                    }

                    //code for snapping prevention
                    if (Angle < 0)
                    { Angle += 360; }
                    // A target shifted by 360 can push Angle out of range. One wrap brings it
                    // back, e.g. 370 becomes 10.
                    if (Angle > 360)
                    { Angle -= 360; }

                    // Speeds up every frame while travelling. The setter caps the speed at
                    // MaxVelocity.
                    VelocityInPixelsPerSecond += AccelerationInPixelsPerSecondPerSecond * secondsSinceLastFrame;
                }
            }

            // Runs even without a destination, so a sprite keeps drifting along Angle at its
            // current velocity.
            double distance = VelocityInPixelsPerSecond * secondsSinceLastFrame * Boost;
            double angle = MathUtils.DegreesToRadians(Angle);

            X += distance * Math.Cos(angle);
            Y -= distance * Math.Sin(angle);
        }

        /// <summary>
        /// Aligns the center of the center of the foot print with desination x and y,
        /// with the DefaultDestinationTolerance  constant, so the sprite will behave as expected
        /// during collisions. The motion of other sprites may still cause collisions between the
        /// sprite and destination coordinates, or prevent the sprite from aligning with
        /// the destination coordinates at all.
        /// </summary>
        public void MoveCenterToDestination(double x, double y)
        {
            MoveCenterToDestination(x, y, MathUtils.DefaultDestinationTolerance);
        }

        /// <summary>
        /// Aligns the center of the center of the foot print with desination x and y,
        /// with the a given tolerance, so the sprite will behave as expected
        /// during collisions. The motion of other sprites may still cause collisions between the
        /// sprite and destination coordinates, or prevent the sprite from aligning with
        /// the destination coordinates at all.
        /// </summary>
        public void MoveCenterToDestination(double x, double y, double tolerance)
        {
            DestinationX = x;
            DestinationY = y;
            ShouldMoveToDestination = true;
            DestinationArrivalTolerance = tolerance;
        }

        protected bool IsWithinDestinationTolerance()
        {
			Point center = FootPrintCenter;
            double distance = MathUtils.CalculateDistance(center.X, center.Y, DestinationX, DestinationY);
            // Inclusive, so a distance equal to the tolerance counts as arrived.
            return (DestinationArrivalTolerance >= distance);
        }

        public virtual void RegisterCollision(Sprite otherSprite)
        {
            //Not interested in doing anything special when collisions occur in
            // this class, but if a derived class needs to they can die with style
        }

        //Removes the sprite from the game
        public virtual void Remove()
        {
            //Ignore all interaction during remove
            Interaction = SpriteInteractionState.Ignore;
            //Detach from the GameClock
            GameClock.NextFrame -= new NextFrameDelegate(PrepareForNextFrame);
			// A new delegate still unsubscribes, because delegate equality compares target and
			// method.
			Surface.Children.Remove(Visual);
            foreach (Adornment adornment in Adornments)
            {
                // Each adornment also leaves the surface and the clock. The list is cleared
                // afterwards, not while it is being iterated.
                adornment.Remove();
            }
            Adornments.Clear();
        }

        public void RemoveAdornment( Adornment adornment)
        {
            Adornments.Remove(adornment);
            // Also takes the adornment's visual off the surface and detaches it from the clock.
            adornment.Remove();
        }

        public void AddAdornment(Adornment adornment)
        {
            Adornments.Add(adornment);
            adornment.Parent = this;
            // Parent is set first because SyncToParent reads it.
            adornment.SyncToParent();
        }

        public void SetOpacity(double opacity)
        {
            Visual.Opacity = opacity;
            foreach (Adornment adornment in Adornments)
            {
                adornment.SetOpacity(opacity);
            }
        }

        public void SetScale(double scale)
        {
            // Only this sprite is scaled, while SetOpacity also reaches the adornments.
            ScaleTransform.ScaleX = scale;
            ScaleTransform.ScaleY = scale;
        }

    }
}
