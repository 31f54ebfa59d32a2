/*
 * Bundles the options and optional callbacks passed into the authorization flow. The constructor
 * wraps each callback in a null-guarded handler, so every event starts non-null and callers such
 * as AuthorizationState can subscribe further handlers. Each Notify method runs its handlers and
 * then clears the event, so a second call does nothing.
 */
using System;
using UnityHttp;

namespace Assets.Scripts.Game.States.Authorization
{
    class AuthorizationArgs
    {
        public event Action OnAuthorizationComplete;
        public event Action OnLoginSuccess;
        public event Action<Response> OnLoginFault;

        /// <summary>
        /// When true, AuthorizationController goes straight to the sync-user screen and ignores
        /// every other option.
        /// </summary>
        public bool OpenSyncUserScreen { get; private set; }
        /// <summary>
        /// When true and a last active user exists, that user is logged in without showing the
        /// selection screen.
        /// </summary>
        public bool AutoLoginUser { get; private set; }

        public AuthorizationArgs(Action completeCallback = null,
            bool autoLoginUser = false,
            bool openSyncUserScreen = false,
            Action loginSuccessCallback = null,
            Action<Response> loginFaultCallback = null)
        {
            OnAuthorizationComplete += () =>
            {
                if (completeCallback != null)
                    completeCallback();
            };

            OnLoginSuccess += () =>
            {
                if (loginSuccessCallback != null)
                    loginSuccessCallback();
            };

            OnLoginFault += (response) =>
            {
                if (loginFaultCallback != null)
                    loginFaultCallback(response);
            };

            AutoLoginUser = autoLoginUser;
            OpenSyncUserScreen = openSyncUserScreen;
        }

        public void NotifyComplete()
        {
            if (OnAuthorizationComplete != null)
            {
                OnAuthorizationComplete();
                OnAuthorizationComplete = null;
            }
        }

        public void NotifyLoginSuccess()
        {
            if (OnLoginSuccess != null)
            {
                OnLoginSuccess();
                OnLoginSuccess = null;
            }
        }

        public void NotifyLoginFault(Response response)
        {
            if (OnLoginFault != null)
            {
                OnLoginFault(response);
                OnLoginFault = null;
            }
        }
    }
}
