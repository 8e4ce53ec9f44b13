/*
 * Fixes the orthographic camera's visible width at 7.68 units and derives the matching height from
 * the screen's aspect ratio, exposing both statically for other scripts.
 */
using UnityEngine;


public class ResolutionSetter : MonoBehaviour {

	private const float DESIGN_WIDTH = 7.68f;
	
	public static float DesignWidth {
		get { return ResolutionSetter.DESIGN_WIDTH; }
	}
	
	public static float DesignHeight { get; private set; }

	void Awake () {

        Camera camera = GetComponent<Camera>();

        float height = Mathf.Max(Screen.height, Screen.width),
                width = Mathf.Min(Screen.height, Screen.width);

        // The longer screen side is always the height, so 1920x1080 in either orientation gives
        // 1920/1080*7.68 ≈ 13.65, and orthographicSize takes half of that.
        DesignHeight = height / width * DesignWidth;

		camera.orthographicSize = DesignHeight / 2.0f;

	}
}
