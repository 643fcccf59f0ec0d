/*
 * Maps a wind direction in degrees to one of eight Chinese compass names, using 45-degree sectors
 * centred on each direction.
 */
namespace Ms;

public class WindHelper
{
    public static string WindDirection(float val)
    {
        // Sector edges are odd multiples of 22.5, so 50 falls in 22.5 to 67.5; values below 22.5
        // or from 337.5 up, negatives and values over 360 included, fall through to north.
        if (val >= 45 / 2.0 && val < 3 * 45 / 2.0) return "东北风";
        if (val >= 3 * 45 / 2.0 && val < 5 * 45 / 2.0) return "东风";
        if (val >= 5 * 45 / 2.0 && val < 7 * 45 / 2.0) return "东南风";
        if (val >= 7 * 45 / 2.0 && val < 9 * 45 / 2.0) return "南风";
        if (val >= 9 * 45 / 2.0 && val < 11 * 45 / 2.0) return "西南风";
        if (val >= 11 * 45 / 2.0 && val < 13 * 45 / 2.0) return "西风";
        if (val >= 13 * 45 / 2.0 && val < 15 * 45 / 2.0) return "西北风";
        return "北风";
    }
}
