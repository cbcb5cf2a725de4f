namespace SpriteLibrary
{
    /// <summary>
    /// The state of play with which to draw a given sprite.
    /// </summary>
    public enum SpriteDrawState
    {
        /// <summary>
        /// Key into ImageSprite's provider table. Each state a sprite enters needs a provider.
        /// </summary>
        Normal,
        Building,
        Attacking,
        Hit,
        Exploding,
        Invisible,
    }
}
