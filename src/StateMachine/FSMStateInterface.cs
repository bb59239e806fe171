/*
 * Declares the enter, update and exit calls that each state machine state implements.
 */
namespace StateMachine
{
    public interface FSMStateInterface
    {
        void Enter();

        void Update();

        void Exit();
    }
}
