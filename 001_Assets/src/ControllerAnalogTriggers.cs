/// <summary>
/// Names the left and right analog triggers, valued 0 and 1.
/// </summary>
public enum ControllerAnalogTriggers
{
    LEFTTRIGGER,
    RIGHTTRIGGER
}
