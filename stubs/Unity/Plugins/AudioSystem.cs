// The audio plug-in's namespace that src/ names in a using directive (GestoreReader); nothing of it
// is called, so the namespace needs only one type to exist.
namespace AudioSystem { internal static class Placeholder { } }
