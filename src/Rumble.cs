/*
 * Holds controller vibration settings set by Vibrate, and clears the vibrating flag on PC in each
 * Update.
 */
using UnityEngine;
/*
 * This script is responsible for vibration of the controllers
 * 
 * THIS FILE CONTAINS: 1 class
 */
public static class Rumble
{
    private static float TimerThreshold, LFs, HFs, LFe, HFe, LF, HF;
    private static bool IsVibrating;
    /// <summary>
    /// Stores the duration and the start and end values for both motors, and restarts the timer.
    /// </summary>
    public static void Vibrate(float Duration, float LFstartValue, float HFstartValue, float LFendValue, float HFendValue)
    {
        Timer = 0;
        TimerThreshold = Duration;
        LFs = LFstartValue;
        HFs = HFstartValue;
        LFe = LFendValue;
        HFe = HFendValue;
        IsVibrating = true;
    }

    public static void Update()
    {
        if (CTMain.IsOnPC)
        {
            IsVibrating = false;
            return;
        }
        
        
    }

    private static float Timer = 0;
}
