// The device's file chooser that the picker plug-ins open: a plug-in asks for a file and the user
// answers with the typed command `pickfile PATH` (or `pickfile` to cancel). A path typed before the
// chooser opens goes to the next one that opens.
using System;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    public static class FilePicker
    {
        private static Action<string> waiting;
        private static string typedAhead;
        private static bool answered;

        /// <summary>Whether a chooser is open and waits for the user's answer.</summary>
        public static bool Open => waiting != null;

        internal static void Ask(Action<string> onPicked)
        {
            waiting = onPicked;
            if (answered) Answer(typedAhead);
        }

        /// <summary>The user's choice: a path, or null to cancel.</summary>
        internal static string Answer(string path)
        {
            if (path != null && !File.Exists(path)) return "no such file: " + path;
            answered = waiting == null;
            typedAhead = path;
            if (waiting == null) return "";
            Action<string> callback = waiting;
            waiting = null;
            try { callback(path == null ? null : Path.GetFullPath(path)); }
            catch (Exception e) { Debug.LogException(e); }
            return "";
        }
    }
}
