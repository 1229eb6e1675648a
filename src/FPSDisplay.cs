using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    public float updateInterval = 0.5f;
	private float accum = 0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
    public Text text;

    // Use this for initialization
    void Start()
    {
        if( !text )
        {
            enabled = false;
            return;
        }

        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
		// Sums instantaneous FPS scaled by timeScale, so a paused game shows 0; the shown value is
		// the mean over the frames in the interval.
		accum += Time.deltaTime > 0f ? (Time.timeScale / Time.deltaTime) : 0f;
		frames++;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            // Example: 30 frames whose values sum to 1800 show "60.00 FPS".
            string format = System.String.Format("{0:F2} FPS", fps);
            text.text = format;

			// Resetting to the full interval drops any overshoot, so each window starts fresh
			// rather than catching up.
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
    }
}
