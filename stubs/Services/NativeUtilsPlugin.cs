// Stand-in for the Belravio native utilities plugin (Belravio.NativeUtilsPlugin): the device's screen,
// app version and language; native dialogs are written as `[dialog] ...` lines.
using System;
using UnityEngine;

namespace Belravio
{
    public static class NativeUtilsPlugin
    {
        public static float GetWidth() => Screen.width;

        public static float GetHeight() => Screen.height;

        public static string GetVersion() => Application.version;

        // Two-letter part of BLOCKS_LANG (read at each call), lowercased; "en" when unset.
        public static string GetLanguage()
        {
            var code = (Environment.GetEnvironmentVariable("BLOCKS_LANG") ?? "").Trim().Split('-', '_')[0].ToLowerInvariant();
            return code.Length == 0 ? "en" : code;
        }

        public static void Alert(string title, string message)
            => FrameRunner.Write("[dialog] Alert(" + JavaLayer.Args(new object[] { title, message }) + ")");

        // The dialog is shown; nobody taps a button here, so the callback is not called.
        public static void OpenReviewDialog(string url, string title, string message, string positive, string negative, Action<bool> callback)
            => FrameRunner.Write("[dialog] OpenReviewDialog(" + JavaLayer.Args(new object[] { url, title, message, positive, negative }) + ")");
    }
}
