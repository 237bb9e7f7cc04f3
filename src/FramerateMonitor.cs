/*
 * Watches frame time and calls the bug-reporting monitor's Trigger once the frame rate has stayed
 * below MinimumFramerate for longer than MaximumDurationInSeconds.
 */
using UnityEngine;

public class FramerateMonitor : BugReportingMonitor
{
    private float duration;
    public float MaximumDurationInSeconds = 10.0f;
    public float MinimumFramerate = 15.0f;

    public FramerateMonitor()
    {
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        var framerate = 1.0f / deltaTime;
        if (framerate < MinimumFramerate)
        {
            this.duration += deltaTime;
        }
        else
        {
            this.duration = 0.0f;
        }

        // Example: at 10 fps each frame adds 0.1 s, so with the defaults it takes just over 100
        // slow frames in a row to trigger. Any frame at 15 fps or more resets the count to zero.
        if (this.duration > this.MaximumDurationInSeconds)
        {
            this.duration = 0.0f;
            this.Trigger();
        }
    }

}
