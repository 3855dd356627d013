/// <summary>
/// Random numbers between two bounds, both included.
/// </summary>
public static class Randomizer
{
    static System.Random s_random = new System.Random();

    public static int Int(int min, int max)
    {
        return s_random.Next(min, max + 1);
    }

    public static float Float(float min, float max)
    {
        return min + (float)s_random.NextDouble() * (max - min);
    }
}
