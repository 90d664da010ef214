// Stand-in for the time-of-day sky asset: the date and time, day and night by the hour, and the sun light.
using System;
using UnityEngine;

public enum TOD_ColorRangeType { HDR, LDR }

public class TOD_CycleParameters { public long Ticks; }

public class TOD_Components { public Light LightSource; }

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_Components Components = new TOD_Components();
    public TOD_ColorRangeType ColorRange;
    /// <summary>Real minutes for one whole day of the sky while its object is active.</summary>
    public float DayLengthInMinutes = 30;
    public bool IsDay, IsNight;
    public float LerpValue;
    public Color FogColor;

    /// <summary>Day from 6:00 to 18:00; LerpValue ramps from 0 to 1 around sunrise and back at sunset.</summary>
    public void UpdateCelestials()
    {
        float hour = (float)new DateTime(Cycle.Ticks).TimeOfDay.TotalHours;
        IsDay = hour >= 6 && hour < 18;
        IsNight = !IsDay;
        LerpValue = Mathf.Clamp01(6.5f - Mathf.Abs(hour - 12));
        FogColor = Color.Lerp(new Color(0.05f, 0.06f, 0.1f), new Color(0.7f, 0.75f, 0.8f), LerpValue);
    }

    private void Update()
    {
        Cycle.Ticks += (long)(Time.deltaTime * TimeSpan.TicksPerDay / (DayLengthInMinutes * 60));
        UpdateCelestials();
    }
}
