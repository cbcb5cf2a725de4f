namespace SpriteLibrary
{
    /// <summary>
    /// The state of interaction for a sprite.
    /// </summary>
    public enum SpriteInteractionState
    {
        Active,
        /// <summary>
        /// Remove sets this before the sprite leaves the game.
        /// </summary>
        Ignore,
    }
}
