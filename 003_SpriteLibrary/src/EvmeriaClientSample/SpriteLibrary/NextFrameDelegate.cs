namespace SpriteLibrary
{
    /// <summary>
    /// This delegate declares the method signature to be
    /// called by GameClock.NextFrame
    /// </summary>
    /// <param name="secondsSinceLastFrame"></param>
    public delegate void NextFrameDelegate(double secondsSinceLastFrame);
}
