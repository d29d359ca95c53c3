/*
 * Tints a SpriteRenderer by time of day from sunrise and sunset times given by a static
 * SunCalculator, built from device location on mobile or fixed coordinates otherwise. Start
 * colours once for the current clock: night outside the sunrise-to-sunset span, day inside, with a
 * linear blend across a window centred on each event. With EnabledTesting on, Update maps
 * TestTimeOfDay to a minute of one fixed day every frame and calls UpdateColoringByTime, which
 * blends with a squared curve instead.
 */
using System;
using UnityEngine;

public class WorldMapLighting : MonoBehaviour {
    public Color DayColor;
    public Color SunsetColor;
    public Color NightColor;
    public Color SunriseColor;

    /// <summary>
    /// Full width of each blend window in minutes, split evenly around the event, so 60 covers 30
    /// minutes before and 30 after.
    /// </summary>
    public float TransitionMins = 60;
    /// <summary>
    /// Percent of a day, read only when EnabledTesting is set; 50 becomes 720 minutes, which is
    /// noon.
    /// </summary>
    public float TestTimeOfDay = 50;

    SpriteRenderer Renderer;

    public static SunCalculator Calculator;

    public bool EnabledTesting;

    void Start()
    {
        Renderer = GetComponent<SpriteRenderer>();

        double latitude;
        double longitude;

        if (XNAGame.IsMobile && Input.location.isEnabledByUser)
        {
            print("Location status = " + Input.location.status);
            latitude = Input.location.lastData.latitude;
            longitude = Input.location.lastData.longitude;
        }
        else
        {
            latitude = 38.8951; longitude = 77.0367; // Default to DC coordinates
        }

        // Calculator is static, so only the first instance to reach this point fixes the
        // coordinates and DST flag; later instances and UpdateColoringByTime reuse it.
        if (Calculator == null)
        {
            Calculator = new SunCalculator(longitude, latitude, TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now));
            print("Using DST? Answer is: " + TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now) + " Comparing current time of " + DateTime.Now + " to target of " + Calculator.CalculateSunSet(DateTime.Now) + "\nIs DST on? " + TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now));
        }

        DateTime targetTimeSunset = Calculator.CalculateSunSet(DateTime.Now);
        DateTime targetTimeSunrise = Calculator.CalculateSunRise(DateTime.Now);

        DateTime currentTime = DateTime.Now;
        
        // Adjust so we display correctly at around midnight.
        if (targetTimeSunset.Day > currentTime.Day || targetTimeSunrise.Day > currentTime.Day)
        {
            targetTimeSunset = targetTimeSunset.Subtract(new TimeSpan(24, 0, 0));
            targetTimeSunrise = targetTimeSunrise.Subtract(new TimeSpan(24, 0, 0));
        }

        TimeSpan differenceSunSet = currentTime - targetTimeSunset;
        TimeSpan differenceSunRise = currentTime - targetTimeSunrise;
        
        // This base colour stands only when the time is outside both transition windows below.
        if (currentTime.CompareTo(targetTimeSunset) > 0)
        {
            Renderer.color = NightColor;
        }
        else if (currentTime.CompareTo(targetTimeSunrise) < 0)
        {
            Renderer.color = NightColor;
        }
        else
        {
            Renderer.color = DayColor;
        }

        if (Mathf.Abs((float)differenceSunSet.TotalMinutes) <= (TransitionMins * .5f))
        {
            // With TransitionMins 60, exactly at sunset temp is 1, giving pure SunsetColor; 30
            // minutes after sunset temp is 0, giving NightColor.
            float temp = (float)differenceSunSet.TotalMinutes / (TransitionMins * .5f);
            temp = 1f - temp;

            if (differenceSunSet.TotalMinutes <= 0)
            {
                Renderer.color = (SunsetColor * temp) + (DayColor * (1f - temp));
            }
            else
            {
                Renderer.color = (SunsetColor * temp) + (NightColor * (1f - temp));
            }
        }
        else if (Mathf.Abs((float)differenceSunRise.TotalMinutes) <= (TransitionMins * .5f))
        {
            // Same shaping around sunrise: at the event temp is 1 and gives SunriseColor, and 30
            // minutes after with TransitionMins 60 it gives DayColor.
            float temp = (float)differenceSunRise.TotalMinutes / (TransitionMins * .5f);
            temp = 1f - temp;

            if (differenceSunRise.TotalMinutes <= 0)
            {
                Renderer.color = (SunriseColor * temp) + (NightColor * (1f - temp));
            }
            else
            {
                Renderer.color = (SunriseColor * temp) + (DayColor * (1f - temp));
            }
        }
    }

    void Update()
    {
        if (!EnabledTesting) return;

        float percentage = TestTimeOfDay / 100f;
      
        DateTime currentTesting = new DateTime(2014, 10, 23, 0, 0, 0);

        // Example: TestTimeOfDay 25 gives 0.25 × 1440 = 360 minutes, 06:00 on the fixed date.
        currentTesting = currentTesting.AddMinutes(percentage * 1440);

        UpdateColoringByTime(currentTesting);
    }

    public void UpdateColoringByTime(DateTime date)
    {
        double latitude;
        double longitude;

        if (XNAGame.IsMobile && Input.location.isEnabledByUser)
        {
            latitude = Input.location.lastData.latitude;
            longitude = Input.location.lastData.longitude;
        }
        else
        {
            latitude = 38.8951; longitude = 77.0367; // Default to DC coordinates
        }

        if (Calculator == null)
        {
            // Built with DST assumed on when no instance has created the calculator yet.
            Calculator = new SunCalculator(longitude, latitude, true);
        }

        DateTime targetTimeSunset = Calculator.CalculateSunSet(date);
        DateTime targetTimeSunrise = Calculator.CalculateSunRise(date);

        TimeSpan differenceSunSet = date - targetTimeSunset;
        TimeSpan differenceSunRise = date - targetTimeSunrise;

        // DayColor is the base for every time outside the two windows.
        Renderer.color = DayColor;

        if (Mathf.Abs((float)differenceSunSet.TotalMinutes) <= (TransitionMins * .5f))
        {

            float temp = (float)differenceSunSet.TotalMinutes / (TransitionMins * .5f);
            // Offset over the half window, squared, so it runs from 1 at either edge to 0 at the
            // event; 15 minutes after sunset with 60 gives 0.25, mixing 75% SunsetColor and 25%
            // NightColor.
            temp = Mathf.Pow(temp, 2);

            if (differenceSunSet.TotalMinutes <= 0)
            {
                Renderer.color = (DayColor * (1f - temp)) + (SunsetColor * temp);
            }
            else
            {
                Renderer.color = (SunsetColor * (1f - temp)) + (NightColor * temp);
            }
        }
        else if (Mathf.Abs((float)differenceSunRise.TotalMinutes) <= (TransitionMins * .5f))
        {
            // Same squared shaping; 15 minutes before sunrise with 60 gives 75% NightColor and 25%
            // SunriseColor.
            float temp = (float)differenceSunRise.TotalMinutes / (TransitionMins * .5f);
            temp = Mathf.Pow(temp, 2);

            if (differenceSunRise.TotalMinutes <= 0)
            {
                Renderer.color = (NightColor * (1f - temp)) + (SunriseColor * temp);
            }
            else
            {
                Renderer.color = (SunriseColor * (1f - temp)) + (DayColor * temp);
            }
        }
    }
}
