// Stands in for TheNextFlow's Unity Android native popups plugin: a toast is printed ("TOAST: ...").
using System;

namespace TheNextFlow.UnityPlugins
{
    public class AndroidNativePopups
    {
        public enum ToastDuration { Short, Long }

        public static void OpenToast(string message, ToastDuration duration)
        {
            Console.WriteLine("TOAST: " + message);
        }
    }
}
