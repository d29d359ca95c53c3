/*
 * Holds every live Bubble; each frame it updates them from last to first, then pops and removes
 * those scheduled for removal.
 */
using System.Collections.Generic;

public static class BubbleManager
{
    public static List<Bubble> Bubbles = new List<Bubble>();

    public static void Update()
    {
        for (int i = Bubbles.Count - 1; i >= 0; i--)
        {
            Bubbles[i].Update();
            if (Bubbles[i].ScheduleRemoval)
            {
                Bubbles[i].Pop();
                Bubbles.RemoveAt(i);
            }
        }
    }
}
