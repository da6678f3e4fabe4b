using UnityEngine;

/// <summary>
/// 端末の画面解像度（起動時の実解像度）と、描画解像度の設定
/// </summary>
public static class ScreenResolution {
	/// <summary>
	/// オプションの画面サイズ設定（スライダーの段階と同じ並び）
	/// </summary>
	public enum ScreenSizeType {
		Low,
		Middle,
		Maximum,
	}

	/// <summary>
	/// Low / Middle の描画解像度の高さ
	/// </summary>
	private static readonly int[] screenHeights = { 720, 1080 };

	private static int deviceScreenWidth = 0;
	private static int deviceScreenHeight = 0;

	/// <summary>
	/// 端末の画面の幅（描画解像度を下げる前の値）
	/// </summary>
	public static int DeviceScreenWidth {
		get {
			if (deviceScreenWidth <= 0) {
				ResetScreenSizeLandScape();
			}
			return deviceScreenWidth;
		}
	}

	/// <summary>
	/// 端末の画面の高さ（描画解像度を下げる前の値）
	/// </summary>
	public static int DeviceScreenHeight {
		get {
			if (deviceScreenHeight <= 0) {
				ResetScreenSizeLandScape();
			}
			return deviceScreenHeight;
		}
	}

	public static bool isLandscape {
		get { return DeviceScreenWidth >= DeviceScreenHeight; }
	}

	/// <summary>
	/// 端末の解像度での Safe area（PC の画面には切り欠きが無いので画面全体）
	/// </summary>
	public static Rect safeArea {
		get { return new Rect(0f, 0f, DeviceScreenWidth, DeviceScreenHeight); }
	}

	/// <summary>
	/// 今の画面サイズを横向きの端末解像度として記録する（起動時に呼ぶ）
	/// </summary>
	public static void ResetScreenSizeLandScape() {
		deviceScreenWidth = Mathf.Max(Screen.width, Screen.height);
		deviceScreenHeight = Mathf.Min(Screen.width, Screen.height);
	}

	/// <summary>
	/// 描画解像度を変えられるか（モバイル端末のみ。PC はウインドウのサイズに従う）
	/// </summary>
	public static bool IsEnableScreenSizeSetting() {
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static ScreenSizeType GetDefaultScreenSizeType() {
		return ScreenSizeType.Maximum;
	}

	/// <summary>
	/// 画面サイズ設定に合わせて描画解像度を変える
	/// </summary>
	public static void SetResolution(ScreenSizeType type) {
		int height = DeviceScreenHeight;
		if (type != ScreenSizeType.Maximum) {
			height = Mathf.Min(height, screenHeights[(int)type]);
		}
		SetResolution(height);
	}

	/// <summary>
	/// 端末の縦横比のまま、指定した高さの描画解像度にする
	/// </summary>
	public static void SetResolution(int height) {
		int width = Mathf.RoundToInt(height * DeviceScreenWidth / (float)DeviceScreenHeight);
		Screen.SetResolution(width, height, Screen.fullScreen);
	}

	/// <summary>
	/// WebView は端末の実解像度で表示される
	/// </summary>
	public static int GetScreenWidthForWebView() {
		return DeviceScreenWidth;
	}

	public static int GetScreenHeightForWebView() {
		return DeviceScreenHeight;
	}
}
