/// <summary>
/// An intensity that rises to maxIntensity over speedUp seconds, holds for constant seconds and
/// falls to 0 over slowDown seconds.
/// </summary>
public class ShakeEffect
{
    private float maxIntensity;
    private float speedUp;
    private float constant;
    private float slowDown;
    private float time;

    public ShakeEffect(float maxIntensity, float speedUp, float constant, float slowDown)
    {
        this.maxIntensity = maxIntensity;
        this.speedUp = speedUp;
        this.constant = constant;
        this.slowDown = slowDown;
    }

    public bool IsDone
    {
        get
        {
            return time >= speedUp + constant + slowDown;
        }
    }

    /// <summary>
    /// Moves the effect on by deltaTime and returns its intensity then.
    /// </summary>
    public float Advance(float deltaTime)
    {
        time += deltaTime;
        if (time < speedUp)
        {
            return maxIntensity * time / speedUp;
        }
        if (time < speedUp + constant)
        {
            return maxIntensity;
        }
        if (time < speedUp + constant + slowDown)
        {
            return maxIntensity * (1 - (time - speedUp - constant) / slowDown);
        }
        return 0;
    }
}
