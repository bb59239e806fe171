// The stab buff's steps.
public partial class garterexBuff_Stab
{
    private enum State
    {
        Charge,
        AfterCharge,
        Stab,
        AfterStab,
    }

    private State _state;
}
