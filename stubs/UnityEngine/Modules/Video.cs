// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): no frames are decoded; a movie that does not loop plays through the frame after Play (so a poller sees it) and for its clip's length, then ends.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public uint width { get; set; }
        public uint height { get; set; }
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        bool started;
        int playFrame;
        float playTime;

        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public Camera targetCamera { get; set; }
        public RenderTexture targetTexture { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!started) return false;
                if (isLooping || Time.frameCount <= playFrame + 1) return true;
                return clip != null && Time.time < playTime + (float)clip.length;
            }
        }

        public void Play()
        {
            started = true;
            playFrame = Time.frameCount;
            playTime = Time.time;
        }

        public void Stop() { started = false; }
    }
}
