/*
 * A multi-module tracking manager that adds no members of its own.
 */
namespace Belravio
{
    public class TrackingManager : MultiModuleManagerBase<TrackingManager,TrackingModule>
    {
    }

}
