/*
 * A notification module whose lifecycle callbacks do nothing.
 */
namespace Belravio
{
    public class DummyNotificationModule : NotificationModule 
    {
        // Implement CallbackObject
        public void OnInitialize(){}
        public void OnPause(){}
        public void OnResume(){}
        public void OnQuit(){}
    }
}
