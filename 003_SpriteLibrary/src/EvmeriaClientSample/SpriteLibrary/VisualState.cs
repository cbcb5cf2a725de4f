/*
 * Pairs a draw state with the provider ImageSprite shows for it.
 */
namespace SpriteLibrary
{
    public class VisualState
    {
        public SpriteDrawState DrawState { get; set; }
        public VisualProvider Provider { get; set; }
    }
}
