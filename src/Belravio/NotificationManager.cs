/*
 * A single-module manager that adds no members of its own.
 */
namespace Belravio
{
    public class NotificationManager : ModuleManagerBase<NotificationManager,NotificationModule>
    {
    }
}
