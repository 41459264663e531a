/*
 * The effect quality of this device, ranked by screen size: big screens show every effect,
 * smaller ones drop the effects marked for a higher quality (FxWithQuality).
 */
using UnityEngine;

public static class QualityManager
{
    public enum Quality
    {
        Low,
        Medium,
        High
    }

    public static Quality currentQuality
    {
        get
        {
            int pixels = Screen.width * Screen.height;
            if (pixels >= 1280 * 720)
            {
                return Quality.High;
            }
            if (pixels >= 800 * 480)
            {
                return Quality.Medium;
            }
            return Quality.Low;
        }
    }
}
