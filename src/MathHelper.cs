using UnityEngine;

public class MathHelper
{
    /// <summary>
    /// Moving from start towards target will linear take more than lerpDistance at given speed, but it will accelerate in a really cruddy way.
    /// This fixes that.
    /// </summary>
    public static Vector3 CapLerp(Vector3 current, Vector3 target, float amount)
    {
        // Eases by amount times deltaTime of the remaining gap but never moves slower than four
        // times amount per second, so the approach ends. With amount 4 that is at least 16 units
        // per second.
        Vector3 lerpPos = Vector3.Lerp(current, target, amount * Time.deltaTime);
        if (Vector3.Distance(current, lerpPos) < amount * 4f * Time.deltaTime)
        {
            return Vector3.MoveTowards(current, target, amount * 4f * Time.deltaTime);
        }

        return lerpPos;
    }
}
