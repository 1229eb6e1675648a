/*
 * A countdown timer measured in real time. Its remaining time is static, so every instance shares
 * it. While it runs, each Update subtracts the real time that has passed and fires OnTick once per
 * 1/30 s collected, passing the time elapsed since the start. It stops and fires TimeIsOut once
 * less than 0.5 s remains. Regaining focus after an incoming call pauses it, and UnpauseTimer
 * resumes it. Tick sounds repeat through InvokeRepeating.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Fenlera;
using Spitfire;

public class TimeController : MonoBehaviour {
    private const double ticksPerSecond = 30;
    /// <summary>
    /// About 0.0333 s per tick.
    /// </summary>
    private const double tickLength = 1/ticksPerSecond;

    public Text timerText;

    // For now, I find a static timer easier to work with, as I don't have to transfer it between screens
    private static float Timer;
    public bool isTimeRunning;

    public TimeEventHandler TimeIsOut;
    public TickEvent OnTick;
    public PausedOnResume OnPausedOnResume;

    /// <summary>
    /// Real time not yet turned into ticks; the remainder carries over to the next frame.
    /// </summary>
    private double timeAccum;
    private float prevTime;

    public delegate void TimeEventHandler (object sender, EventArgs e);
    public delegate void TickEvent(float elapsedTime);
    public delegate void PausedOnResume();

    private float startTime;

    private void Update () {
        if (isTimeRunning) {
            // The label is drawn before this frame's time is subtracted, so it shows the previous
            // frame's value.
            UpdateTimer();
            // realtimeSinceStartup keeps advancing when Time.timeScale is 0, so scaling time down
            // does not pause this timer.
            timeAccum += Time.realtimeSinceStartup - prevTime;
            Timer -= Time.realtimeSinceStartup - prevTime;
            
            // A long frame fires several ticks in a row; example: a 0.1 s frame yields about
            // three.
            while (timeAccum > tickLength) {
                if (OnTick != null) {
                    OnTick (startTime - Timer);
                }
                timeAccum -= tickLength;
            }
            // UnpauseTimer and StartCountDownTimer also reset prevTime, so time spent stopped is
            // not subtracted when running resumes.
            prevTime = Time.realtimeSinceStartup;
            // The countdown ends at 0.5 s remaining, not at 0.
            if (Timer < 0.5f) {
                isTimeRunning = false;
                if (TimeIsOut != null) {
					TimeIsOut (this, new EventArgs ());
                }
            } 
        } 
	}

	public void UnpauseTimer()
	{
		isTimeRunning = true;
		prevTime = Time.realtimeSinceStartup;
	}

	public void UpdateTimer() {
		TimeSpan time = TimeSpan.FromSeconds(GetTime());
		// Seconds are padded to two digits: 65 s shows as "1:05". Minutes leaves out whole hours.
		if (time.Seconds > 9)
			timerText.text = time.Minutes + ":" + time.Seconds;
		else
			timerText.text = time.Minutes + ":0" + time.Seconds;
	}

    public void StartCountDownTimer(float time) {
        startTime = time;
        // Timer is static, so this resets the countdown for every instance.
        Timer = time;
        isTimeRunning = true;
        timeAccum = 0;
        prevTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Sets and shows the start value without starting the countdown.
    /// </summary>
    public void SetTimerStartValue(float time) {
        startTime = time;
        Timer = time;
        UpdateTimer();
    }

    public float GetTime()
    {
        return Timer;
    }

    //Deal with App Pausing.
    void OnApplicationFocus(bool state)
	{
		if (state)
		{
			Debug.Log("App resumed, remove scheduled notifications and update device token");
			// Pauses only when the call manager reports a call and the timer was running; the
			// calling state is then cleared.
			if (IncomingCallManager.IsCallingState() && isTimeRunning)
			{
				isTimeRunning = false;
				prevTime = Time.realtimeSinceStartup;
				IncomingCallManager.ResetCallingState();
				if (OnPausedOnResume != null)
				{
					OnPausedOnResume();
				}
			}
		}
		else
		{
			Debug.Log("App paused, schedule notifications");
		}
	}

    private void PlayTickSound1()
    {
        // Ticks are audible only between 0.5 s and 16 s remaining.
        if (this.GetTime() < 16 && this.GetTime() > 0.5f)
            SoundPlayer.soundPlayerInstance.PlayTickSound1();
    }

    private void PlayTickSound2()
    {
        if (this.GetTime() < 16 && this.GetTime() > 0.5f)
            SoundPlayer.soundPlayerInstance.PlayTickSound2();
    }

    public void StopSound()
    {
        // The names match those scheduled in PlaySound.
        CancelInvoke("PlayTickSound1");
        CancelInvoke("PlayTickSound2");
    }

	public void PlaySound()
	{
		// Two sounds repeat every 2 s, offset by 1 s, so they alternate once per second.
		InvokeRepeating ("PlayTickSound1", 0.0f, 2.0f);
		InvokeRepeating ("PlayTickSound2", 1.0f, 2.0f);
	}
}
