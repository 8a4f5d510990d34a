/*
 * A navigation mesh triangle as a path finder walks it.
 */
namespace Game.NavMesh
{
    public class NavTriangle : Triangle
    {
    }
}
