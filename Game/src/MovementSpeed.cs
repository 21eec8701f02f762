using System;
using UnityEngine;

// Holds three directional speed components and exposes the "max" one, which is what
// the rest of the game cares about for normalizing movement (head bob is driven off
// current speed / max speed). Serializable so it can sit in PlayerData inspector.
[Serializable]
public class MovementSpeed
{
    [SerializeField] private float forwardSpeed;
    [SerializeField] private float sidewaysSpeed;
    [SerializeField] private float backwardsSpeed;

    private float maxSpeed;

    /// <summary>
    /// Largest of the three directional speeds; head bob divides current speed by it.
    /// </summary>
    public float Max => maxSpeed;

    public MovementSpeed(float forwardSpeed, float sidewaysSpeed, float backwardsSpeed)
    {
        this.forwardSpeed = forwardSpeed;
        this.sidewaysSpeed = sidewaysSpeed;
        this.backwardsSpeed = backwardsSpeed;
        CalculateMax();
    }

    public float ForwardSpeed
    {
        get => forwardSpeed;
        set
        {
            forwardSpeed = value;
            CalculateMax();
        }
    }

    public float SidewaysSpeed
    {
        get => sidewaysSpeed;
        set
        {
            sidewaysSpeed = value;
            CalculateMax();
        }
    }

    public float BackwardsSpeed
    {
        get => backwardsSpeed;
        set
        {
            backwardsSpeed = value;
            CalculateMax();
        }
    }

    /// <summary>
    /// Every setter and the constructor call this. Values set through the inspector skip it, so
    /// callers run it again before reading Max.
    /// </summary>
    public void CalculateMax()
    {
        maxSpeed = forwardSpeed;

        if (sidewaysSpeed > maxSpeed)
            maxSpeed = sidewaysSpeed;

        if (backwardsSpeed > maxSpeed)
            maxSpeed = backwardsSpeed;
    }

    /// <summary>
    /// Lets a MovementSpeed stand where a float is expected, giving its Max.
    /// </summary>
    public static implicit operator float(MovementSpeed speed) => speed.maxSpeed;
}
