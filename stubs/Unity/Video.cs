// Stand-in for UnityEngine.Video: a video is prepared one frame after it is asked for, then plays
// for its length on the simulated clock (there is no picture here).
using System;
using UnityStandIn;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 2;
    }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public VideoClip clip;
        public bool isLooping;
        public long frame;
        public double length => clip?.length ?? 2;
        [NonSerialized] private int preparedAt = -1;
        [NonSerialized] private float playingSince = -1;
        public bool isPrepared => preparedAt >= 0 && Engine.Frame > preparedAt;
        public bool isPlaying => playingSince >= 0 && (isLooping || Engine.Time - playingSince < length);
        public double time => isPlaying ? Engine.Time - playingSince : 0;

        public void Prepare()
        {
            if (preparedAt < 0) preparedAt = Engine.Frame;
        }
        public void Play()
        {
            Prepare();
            playingSince = Engine.Time;
        }
        public void Pause() => playingSince = -1;
        public void Stop()
        {
            playingSince = -1;
            frame = 0;
        }
    }
}
