/*
 * Keeps a camera found by name at a fixed aspect ratio by shrinking and centring its viewport
 * rect, adding bars top and bottom or left and right. Each frame it recomputes only when the
 * screen size changes. Outside the editor it can clear the whole screen to black before culling so
 * the bars show black.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour
{
	public Vector2 targetAspectRatio = new Vector2(9,16);
	private int ScreenSizeX;
	private int ScreenSizeY;
	private Camera cam;
	[SerializeField]
	string camName;

	[SerializeField]
	bool preCull;

	private void RescaleCamera()
	{
		// The cached size starts at zero, so the first call always computes.
		if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY)
			return;

		float targetaspect = targetAspectRatio.x / targetAspectRatio.y;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;

		// Example: a 9:16 target (0.5625) on a 1440x1920 screen gives 0.75 / 0.5625 = 1.33, so the
		// else branch runs and the width is 0.75, centred at x = 0.125.
		if (scaleheight < 1.0f)
		{
			Rect rect = cam.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;

			cam.rect = rect;
		}
		else
		{
			float scalewidth = 1.0f / scaleheight;
			Rect rect = cam.rect;
			rect.width = scalewidth;
			rect.height = 1;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;

			cam.rect = rect;
		}

		ScreenSizeX = Screen.width;
		ScreenSizeY = Screen.height;
	}
	void OnPreCull()
	{
		if(Application.isEditor) return;
		if(!preCull) return;


		var oldviewport = cam.rect;
		cam.rect = new Rect(0f, 0f, 1f, 1f);
		GL.Clear(true, true, Color.black);
		cam.rect = oldviewport;
	}

	// Use this for initialization
	void Start ()
	{
		cam = GameObject.Find (camName).GetComponent<Camera> ();

		RescaleCamera(); // Loads target resolution
	}

	// Update is called once per frame
	void Update ()
	{
		RescaleCamera();
	}
}
