/*
 * Declares an abstract movie-player component that loads a movie from a path, plays, stops,
 * unloads and sets volume. Create builds a new GameObject and attaches the concrete MoviePlayer.
 */
namespace GachaDirection
{
    public abstract class MoviePlayerBase : UnityEngine.MonoBehaviour
    {
        public System.Action OnPlayEnd;
        public abstract bool isPlaying { get; }
        /// <summary>
        /// Runs as a coroutine and passes the load result to dest as a bool.
        /// </summary>
        public abstract System.Collections.IEnumerator Load(System.Action<bool> dest, string path);
        public abstract void Play();
        public abstract void Stop();
        public abstract void Unload();
        public abstract void SetVolume(bool mute, float volume);
        /// <summary>
        /// Each call creates a separate GameObject named "MoviePlayer", and the caller must destroy
        /// it.
        /// </summary>
        public static MoviePlayerBase Create()
        {
            var newObj = new UnityEngine.GameObject("MoviePlayer");
            MoviePlayerBase player = null;
            player = newObj.AddComponent<MoviePlayer>();
            return player;
        }
    }
}
