using UnityEngine;

/// <summary>
/// Fits UI laid out for a 1440x2560 screen to the main camera's view on the real screen.
/// </summary>
public static class AspectUtility {
	const float DESIGNWIDTH = 1440f;
	const float DESIGNHEIGHT = 2560f;

	// Height in pixels of the camera's view, e.g. 1920 on a 1080x1920 screen with a full-height rect.
	public static float screenHeight {
		get { return Screen.height * Camera.main.rect.height; }
	}

	public static float screenWidth {
		get { return Screen.width * Camera.main.rect.width; }
	}

	// A scale laid out for 1440x2560 becomes one for the camera's view; z is kept.
	public static Vector3 guiReScale(Vector3 scale) {
		return new Vector3(scale.x * screenWidth / DESIGNWIDTH, scale.y * screenHeight / DESIGNHEIGHT, scale.z);
	}

	// A position laid out for 1440x2560 becomes one inside the camera's view; z is kept.
	public static Vector3 guiRePosition(Vector3 position) {
		return new Vector3(Screen.width * Camera.main.rect.x + position.x * screenWidth / DESIGNWIDTH,
			Screen.height * Camera.main.rect.y + position.y * screenHeight / DESIGNHEIGHT, position.z);
	}
}
