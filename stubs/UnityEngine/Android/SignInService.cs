// Stands in for the device's sign-in and payment SDK: it answers the activity's QH_* calls through UnitySendMessage callbacks on the "QH_SDK" scene object.
using System;

namespace UnityEngine.Android
{
    public static class SignInService
    {
        /// <summary>The scene object the SDK's callbacks are sent to.</summary>
        public const string CallbackObject = "QH_SDK";

        /// <summary>Host side: the account signed in on the device.</summary>
        public static string Account = "device-user";

        /// <summary>Host side: how the next login (QH_GetLogin or QH_SwitchLogin) is answered; it goes
        /// back to Token after one use.</summary>
        public static LoginAnswer NextLogin = LoginAnswer.Token;

        /// <summary>Tests only: when set, QH_Pay answers paid. Nothing else sets it; by default every
        /// payment answers unpaid.</summary>
        public static bool PaySucceeds;

        /// <summary>The status QH_PayCallBack gets for a payment that went through.</summary>
        public const string PaidStatus = "0";

        /// <summary>The status QH_PayCallBack gets for a payment that did not.</summary>
        public const string UnpaidStatus = "-1";

        const string TokenPrefix = "tok-";

        /// <summary>The token the SDK issues for an account. The login-check server stand-in knows a
        /// token by mapping it back with AccountForToken.</summary>
        public static string TokenForAccount(string account)
        {
            return TokenPrefix + account;
        }

        /// <summary>The account a token was issued for, or null when it is no token of this SDK.</summary>
        public static string AccountForToken(string token)
        {
            if (token == null || token.Length <= TokenPrefix.Length || !token.StartsWith(TokenPrefix, StringComparison.Ordinal)) return null;
            return token.Substring(TokenPrefix.Length);
        }

        static void Log(string line)
        {
            Debug.Log("[sign-in SDK] " + line);
        }

        static void Callback(string method, string message)
        {
            Engine.UnitySendMessage(CallbackObject, method, message ?? "");
        }

        internal static void Login(string callback)
        {
            LoginAnswer answer = NextLogin;
            NextLogin = LoginAnswer.Token;
            switch (answer)
            {
                case LoginAnswer.Cancel:
                    Log("login cancelled by the user");
                    Callback("QH_LoginCancelCallBack", "cancel");
                    break;
                case LoginAnswer.EmptyToken:
                    Log("login answered with an empty token");
                    Callback(callback, "");
                    break;
                default:
                    Log("login as " + Account);
                    Callback(callback, TokenForAccount(Account));
                    break;
            }
        }

        internal static void Quit()
        {
            Log("QH_Out: quit confirmed");
            Callback("QH_QuitFinish_CallBack", "");
        }

        internal static void Pay(object[] args)
        {
            bool paid = PaySucceeds;
            Log("QH_Pay(" + AnalyticsService.Format(args) + "): " + (paid ? "paid" : "unpaid"));
            Callback("QH_PayCallBack", paid ? PaidStatus : UnpaidStatus);
        }

        internal static void RealName(object[] args)
        {
            Log("QH_RealName(" + AnalyticsService.Format(args) + ")");
            Callback("QH_RealNameCallBack", Account);
        }

        internal static void AntiAddiction(object[] args)
        {
            Log("QH_AntAddtion(" + AnalyticsService.Format(args) + ")");
        }
    }

    public enum LoginAnswer
    {
        /// <summary>A token for SignInService.Account.</summary>
        Token,
        /// <summary>An empty token, as the SDK gives when sign-in did not finish.</summary>
        EmptyToken,
        /// <summary>The user cancels: QH_LoginCancelCallBack.</summary>
        Cancel
    }
}
