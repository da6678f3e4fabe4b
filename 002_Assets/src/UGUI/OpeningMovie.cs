/*
 * Plays an opening video clip into a RawImage through a RenderTexture. Start loads the clip
 * asynchronously and sizes the texture to match it. Play does nothing until the clip is assigned,
 * then shows the image and starts playback. Update watches playback to raise OnPlayEnd, and
 * OnDestroy stops the player and frees the texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;
using System.Collections;

namespace UGUI
{
    public class OpeningMovie : UIPanel
    {
        [SerializeField]
        VideoPlayer _videoPlayer;
        [SerializeField]
        RawImage _rawImage;

        VideoPlayer videoPlayer { get { return _videoPlayer; } }
        RawImage rawImage { get { return _rawImage; } }

        RenderTexture renderTex { get; set; }

        bool prevPlaying { get; set; }

        public Action OnPlayEnd { get; set; }

        public bool looping
        {
            get { return videoPlayer.isLooping; }
            set { videoPlayer.isLooping = value; }
        }

        public bool loadedClip
        {
            // Relies on Unity's object-to-bool conversion, so this stays false until Start has
            // assigned the clip.
            get { return videoPlayer.clip; }
        }

        public static OpeningMovie Create()
        {
            return UIUtil.CreatePanelUI<OpeningMovie>("UGUI/Loading/OpeningMovie", CanvasManager.Layer.ConnectDialog);
        }

        void Awake()
        {
            rawImage.gameObject.SetActive(false);
            looping = true;
        }

        IEnumerator Start()
        {
            var operation = Resources.LoadAsync<VideoClip>("UGUI/Loading/OpeningMovie");
            yield return operation;

            videoPlayer.clip = (VideoClip)operation.asset;

            // Uses a depth buffer of 0; the clip's unsigned width and height are cast to int.
            renderTex = new RenderTexture((int)videoPlayer.clip.width, (int)videoPlayer.clip.height, 0);
            videoPlayer.targetTexture = renderTex;
            rawImage.texture = renderTex;
        }

        void Update()
        {
            // Fires OnPlayEnd only on the frame where playback was running at the previous Update
            // and is not running now, not on every frame while stopped.
            if (prevPlaying && !videoPlayer.isPlaying)
            {
                if (OnPlayEnd != null)
                {
                    OnPlayEnd();
                }
            }
            prevPlaying = videoPlayer.isPlaying;
        }

        void OnDestroy()
        {
            videoPlayer.Stop();
            videoPlayer.targetTexture = null;
            rawImage.texture = null;
            Destroy(renderTex);
        }

        public void Play()
        {
            if (!loadedClip) { return; }
            
            rawImage.gameObject.SetActive(true);
            videoPlayer.Play();
        }
    }
}
