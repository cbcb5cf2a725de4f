/*
 * Two-value side marker that each sprite carries in its Alliance property.
 */
namespace SpriteLibrary
{
    public enum Alliance
    {
        Good,
        Bad,
    }
}
