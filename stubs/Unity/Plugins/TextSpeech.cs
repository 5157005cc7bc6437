// Stand-in for the TextSpeech text-to-speech plug-in: what the app speaks is recorded, so the
// screen listing can show it (there is no device voice here).
using UnityStandIn;

namespace TextSpeech
{
    public class TextToSpeech
    {
        private static TextToSpeech instance;
        public static TextToSpeech Instance => instance ??= new TextToSpeech();
        public string Language { get; private set; } = "";

        public void Setting(string language, float pitch, float rate) => Language = language;
        public void StartSpeak(string message) => Engine.Spoken.Add(message);
        public void StopSpeak() { }
    }
}
