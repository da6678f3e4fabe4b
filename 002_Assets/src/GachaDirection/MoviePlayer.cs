/*
 * Two ways to play a gacha direction movie behind one base class. MoviePlayer streams an mp4 from
 * the resource server through a MediaPlayerCtrl in an overlay UI. MoviePlayer_Unity instantiates a
 * prefab holding a Unity VideoPlayer from an asset bundle. Callers run the Load coroutine and get
 * success through its callback, then call Play, Stop and SetVolume, and finally Unload. OnPlayEnd
 * is raised from the player's end event in the first class and from a playing-to-stopped
 * transition seen in Update in the second.
 */
namespace GachaDirection
{
    public class MoviePlayer : MoviePlayerBase
    {
        MediaPlayerCtrl videoPlayer
        {
            get;
            set;
        }
        UnityEngine.UI.Image background
        {
            get;
            set;
        }
        UnityEngine.UI.RawImage videoRender
        {
            get;
            set;
        }
        public override bool isPlaying => videoPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
        void Awake()
        {
            // Creates the player control UI on the overlay layer; the render image and background
            // stay hidden until Play so nothing shows while loading.
            var parentObj = UGUI.UIUtil.CreateUI("UGUI/GachaDirection/VideoPlayerControl", UGUI.CanvasManager.Layer.Overlay);
            videoPlayer = parentObj.GetComponent<MediaPlayerCtrl>();
            var cachePath = PaidShop.PaidShopUtil.imageCacheRootPath;
            // Forwards the media player's end event to OnPlayEnd, which may be unset.
            videoPlayer.OnEnd += ()=>
            {
                if (OnPlayEnd != null)
                    OnPlayEnd();
            };
            videoRender = parentObj.GetComponentInChildren<UnityEngine.UI.RawImage>();
            videoRender.enabled = false;
            background = parentObj.GetComponentInChildren<UnityEngine.UI.Image>();
            background.enabled = false;
        }
        void OnDestroy()
        {
            if (videoRender)
                videoRender.texture = null;
            if (videoPlayer)
            {
                videoPlayer.Stop();
                UnityEngine.GameObject.Destroy(videoPlayer.gameObject);
            }
        }
        public override System.Collections.IEnumerator Load(System.Action<bool> dest, string path)
        {
            bool videoReady = false;
            bool videoError = false;
            // The URL is the resource server root plus the path plus ".mp4", so "a/b" loads
            // "<server>a/b.mp4".
            videoPlayer.Load(ServerInfo.currentServerInfo.ResourceServerUrl + path + ".mp4");
            videoPlayer.OnReady += ()=>
            {
                videoReady = true;
            };
            videoPlayer.OnVideoError += (MediaPlayerCtrl.MEDIAPLAYER_ERROR code, MediaPlayerCtrl.MEDIAPLAYER_ERROR extra)=>
            {
                videoError = true;
            };
            // Waits for either event; dest receives true only when the video became ready, and
            // false on an error.
            yield return new UnityEngine.WaitUntil(() => videoReady || videoError);
            if (dest != null)
                dest(videoReady);
        }
        public override void Play()
        {
            background.enabled = true;
            // Starts the render from a black texture rather than whatever texture the image held
            // before.
            videoRender.texture = UnityEngine.Texture2D.blackTexture;
            videoRender.enabled = true;
            videoPlayer.Play();
        }
        public override void Stop()
        {
            videoPlayer.Stop();
            videoRender.enabled = false;
            background.enabled = false;
        }
        public override void Unload()
        {
            // Unlike Stop, this also releases the media and clears the render texture.
            videoPlayer.UnLoad();
            videoRender.texture = null;
            videoRender.enabled = false;
            background.enabled = false;
        }
        public override void SetVolume(bool mute, float volume)
        {
            // Muting is done by setting volume 0, so the given volume is not kept while muted.
            videoPlayer.SetVolume(mute ? 0.0f : volume);
        }
    }
    public class MoviePlayer_Unity : MoviePlayerBase
    {
        /// <summary>
        /// Set only after a successful Load, so Unload knows which bundle resource to release.
        /// </summary>
        string moviePath
        {
            get;
            set;
        }
        UnityEngine.Video.VideoPlayer videoPlayer
        {
            get;
            set;
        }
        bool prevPlaying
        {
            get;
            set;
        }
        public override bool isPlaying => videoPlayer && videoPlayer.isPlaying;
        /// <summary>
        /// Raises OnPlayEnd once on the frame where isPlaying goes from true to false; a Stop call
        /// also causes this transition.
        /// </summary>
        void Update()
        {
            if (prevPlaying && !isPlaying && OnPlayEnd != null)
                OnPlayEnd();
            prevPlaying = isPlaying;
        }
        void OnDestroy()
        {
            Unload();
        }
        public override System.Collections.IEnumerator Load(System.Action<bool> dest, string path)
        {
            moviePath = null;
            UnityEngine.GameObject videoPrefab = null;
            yield return AssetBundleManager.LoadResourceStart((error, obj)=>
            {
                // Ignores the result if this component was already destroyed while the bundle was
                // loading.
                if (this && obj)
                {
                    videoPrefab = obj as UnityEngine.GameObject;
                }
            }, path);
            if (videoPrefab)
            {
                moviePath = path;
                videoPlayer = UnityEngine.GameObject.Instantiate(videoPrefab).GetComponent<UnityEngine.Video.VideoPlayer>();
            }
            if (dest != null)
                dest(videoPrefab);
        }
        public override void Play()
        {
            if (videoPlayer)
            {
                // Renders the video against the UI camera.
                videoPlayer.targetCamera = UGUI.CanvasManager.instance.uiCamera;
                videoPlayer.Play();
            }
        }
        public override void Stop()
        {
            if (videoPlayer)
                videoPlayer.Stop();
        }
        public override void SetVolume(bool mute, float volume)
        {
            if (videoPlayer)
            {
                // Expects an AudioSource on the same object as the VideoPlayer.
                var auivi = videoPlayer.GetComponent<UnityEngine.AudioSource>();
                auivi.mute = mute;
                auivi.volume = volume;
            }
        }
        public override void Unload()
        {
            if (videoPlayer)
            {
                videoPlayer.Stop();
                UnityEngine.GameObject.Destroy(videoPlayer.gameObject);
            }
            // Clearing moviePath after removal keeps a later Unload, such as the one in OnDestroy,
            // from removing the resource again.
            if (!string.IsNullOrEmpty(moviePath) && AssetBundleManager.inst)
            {
                AssetBundleManager.inst.removeResource(moviePath);
                moviePath = null;
            }
        }
    }
}
