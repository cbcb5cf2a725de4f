using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpriteLibrary
{
    /// <summary>
    /// This implimentation of sprite turns visual type into an image for the
    /// the purpose of displaying in game sprites.
    /// </summary>
    public class ImageSprite : Sprite
    {
        protected Dictionary<SpriteDrawState, VisualProvider> StateVisualProviders;
        private Image Image;
        //frames per second of a provider that shows one still image
        protected const double VisualRange = 0;
        public ImageSprite(Canvas surface) : this(null, surface)
        {
        }

        /// <summary>
        /// visualStates may be null. A DrawState listed twice makes Dictionary.Add throw.
        /// </summary>
        public ImageSprite(IEnumerable<VisualState> visualStates, Canvas surface)
            : base(new Image(), surface)
        {
            StateVisualProviders = new Dictionary<SpriteDrawState, VisualProvider>();
            if (visualStates != null)
            {
                foreach (VisualState visualState in visualStates)
                {
                    StateVisualProviders.Add(visualState.DrawState, visualState.Provider);
                }
            }
            // Visual is the Image handed to the base constructor, so this cast always gives an
            // Image.
            Image = Visual as Image;
            Image.Stretch = Stretch.Fill;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);
            // Each DrawState the sprite takes needs a provider, or the indexer throws
            // KeyNotFoundException.
            Image.Source = StateVisualProviders[DrawState].GetImageSource();
        }
    }
}
