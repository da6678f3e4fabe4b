/*
 * Shrinks the attached camera's viewport to the device safe area once at Start and scales its
 * orthographic size to match.
 */
using UnityEngine;

public class SafeAreaCamera : MonoBehaviour
{
    private void Start()
    {
        Camera camera = GetComponent<Camera>();

        if (!(bool)camera)
            return;

        Rect safeArea = ScreenResolution.safeArea;

        // SafeAreaをCameraのViewPort座標に変換する
        Rect viewPort = new Rect(
            x: safeArea.x / ScreenResolution.DeviceScreenWidth,
            y: safeArea.y / ScreenResolution.DeviceScreenHeight,
            width: safeArea.width / ScreenResolution.DeviceScreenWidth,
            height: safeArea.height / ScreenResolution.DeviceScreenHeight
        );

        // 縦幅を広げる
        // 製品はSafeArea込みで縦横比がデバイスごとに違うので、
        // 製品における縦幅（真下から真上まで）だけ天井になると画面収まらないので、
        // 実機ごと（Safe含めた画面枠ごと）にscreenHeightを求めてるわけです！
        float orthographicSize = ScreenResolution.DeviceScreenHeight / safeArea.height;

        // Example: a screen height of 2000 with a safe area 1800 high gives a viewport height of
        // 0.9 and an orthographic size of 2000/1800 ≈ 1.11.
        camera.rect = viewPort;
        camera.orthographicSize = orthographicSize;
    }
}
