/*
 * Shows a native rate-the-app alert on iOS through a function linked into the app. It passes a
 * title, a message, three button labels, a game object name and one method name for each button.
 */
using System.Runtime.InteropServices;

namespace Assets.Scripts.Engine.Notifications.IOS
{
    public class IOSBridge
    {
        private const string CLOSED_METHOD = "OnClosed";
        private const string ACCEPT_METHOD = "OnAccepted";
        private const string REJECT_METHOD = "OnRejected";
        private const string CLOSE = "Close";
        private const string ACCEPT = "Accept";
        private const string REJECT = "Reject";

        public IOSBridge()
        {
        }

        /// <summary>
        /// "__Internal" binds to native code that is statically linked into the iOS build, not to a
        /// separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void showNativeRateAlert(string gameObject, string title, string message, string closedBtnLabel, string acceptBtnLabel, string rejectBtnLabel, string closeBtnMethod, string acceptBtnMethod, string rejectBtnMethod);

        public static void ShowRateNotification(string gameObject, string title, string message, string closeButtonLabel = CLOSE, string acceptButtonLabel = ACCEPT, string rejectButtonLabel = REJECT, string closeBtnMethod = CLOSED_METHOD, string acceptBtnMethod = ACCEPT_METHOD, string rejectBtnMethod = REJECT_METHOD)
        {
            showNativeRateAlert(gameObject, title, message, closeButtonLabel, acceptButtonLabel, rejectButtonLabel, closeBtnMethod, acceptBtnMethod, rejectBtnMethod);
        }
    }
}
