/*
 * Gives ZenvaNexRouteGeneratorMgd a public parameterless constructor that has no body.
 */
namespace VelvoTix
{
    public partial class ZenvaNexRouteGeneratorMgd
    {
        public ZenvaNexRouteGeneratorMgd()
        {
        }
    }
}
