/*
 * Lists five ways to rank candidate targets when choosing one to attack.
 */
namespace MedievalTowerDefense.Sprites
{
    public enum TargetPriority
    {
        Closest,
        First,
        Last,
        Strongest,
        Weakest
    }
}
