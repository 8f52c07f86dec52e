// Stands in for the Android native plugin (waqashaxhmi.AndroidNativePlugin): toasts and the confirmation dialog are
// printed ("TOAST: ...", "DIALOG: ..."); the host presses the dialog's buttons through AndroidNativeController.PressPositive/PressNegative.
using System;

namespace waqashaxhmi.AndroidNativePlugin
{
    public class AndroidNativePluginLibrary
    {
        public enum eAndroidNativePluginShowToasts { LENGTH_SHORT, LENGTH_LONG }

        public static AndroidNativePluginLibrary Instance { get; } = new AndroidNativePluginLibrary();

        public void ShowToast(string message, eAndroidNativePluginShowToasts duration)
        {
            Console.WriteLine("TOAST: " + message);
        }

        public void ShowConfirmationDialouge(string title, string message, string yesButtonText, string noButtonText)
        {
            AndroidNativeController.Dialog = new[] { title, message, yesButtonText, noButtonText };
            Console.WriteLine("DIALOG: " + title + " / " + message + " [" + yesButtonText + "/" + noButtonText + "]");
        }
    }

    public class AndroidNativeController
    {
        public static Action<string> OnPositiveButtonPressEvent;
        public static Action<string> OnNegativeButtonPressEvent;

        /// <summary>The dialog on screen: title, message, positive label, negative label; null when none.</summary>
        public static string[] Dialog;

        /// <summary>Host/test entry: the dialog's positive button is pressed.</summary>
        public static void PressPositive()
        {
            string label = Dialog != null ? Dialog[2] : string.Empty;
            Dialog = null;
            if (OnPositiveButtonPressEvent != null) OnPositiveButtonPressEvent(label);
        }

        /// <summary>Host/test entry: the dialog's negative button is pressed.</summary>
        public static void PressNegative()
        {
            string label = Dialog != null ? Dialog[3] : string.Empty;
            Dialog = null;
            if (OnNegativeButtonPressEvent != null) OnNegativeButtonPressEvent(label);
        }
    }
}
