using System;

/// <summary>
/// Small helpers used across the game.
/// </summary>
public static class Util
{
    private static Random m_Random = new Random();

    /// <summary>
    /// A random int from min to max, both included (GetRand(0, 1) picks one of two domains,
    /// GetRand(0, 3) one of four tracks).
    /// </summary>
    public static int GetRand(int min, int max)
    {
        return m_Random.Next(min, max + 1);
    }

    /// <summary>
    /// Seconds as the "mm:ss" the time bar and the result popup show, e.g. 75.4 gives "01:15".
    /// </summary>
    public static string NumberToDate(float seconds)
    {
        int totalSeconds = (int)seconds;
        return string.Format("{0:00}:{1:00}", totalSeconds / 60, totalSeconds % 60);
    }

    public static int ToInt(string s)
    {
        return Convert.ToInt32(s);
    }

    /// <summary>
    /// The version name the settings popup shows, e.g. "1.0.0": the game assembly's version.
    /// </summary>
    public static string GetVersionName()
    {
        return typeof(Util).Assembly.GetName().Version.ToString(3);
    }
}
