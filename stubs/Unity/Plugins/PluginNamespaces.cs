// Namespaces of Unity plug-ins that the word tools (Tachistoscopio, Scribis) name in using
// directives without calling anything from them: the file pickers (SimpleFileBrowser,
// NativeFilePicker's namespace, StandaloneFileBrowser's SFB), the Objects helpers and the
// PraxilabsTTS speech plug-in. Each needs only one type for the namespace to exist.
namespace SimpleFileBrowser { internal static class Placeholder { } }
namespace NativeFilePickerNamespace { internal static class Placeholder { } }
namespace SFB { internal static class Placeholder { } }
namespace Objects { internal static class Placeholder { } }
namespace PraxilabsTTS { internal static class Placeholder { } }
