// Stand-in for the NativeFilePicker plug-in (the device's file chooser): PickFile opens the chooser
// and the user answers with the typed command `pickfile PATH` (`pickfile` alone cancels); the
// callback gets the path, or null on cancel, as on a device.
using System;
using UnityStandIn;

public static class NativeFilePicker
{
    public static void PickFile(Action<string> callback, string[] allowedFileTypes) => FilePicker.Ask(callback);
}
