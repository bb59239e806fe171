// The round clock's states.
public partial class garterexHudTimer
{
    public enum ClockState
    {
        Clock,
        Attack,
        Pause,
    }

    public ClockState State;
}
