/*
 * Drives the Maid component through a small state machine. Start builds the states, and each
 * physics step lets the current state check its transitions and then act. SetTransition lets
 * outside code force a transition.
 */
using UnityEngine;

public class MaidAIController : MonoBehaviour
{
    Maid maid;
    FSMSystemMaid fsm;

	#region FSM
	public void SetTransition(MaidTransition t)
    {
        fsm.PerformTransition(t);
    }
    #endregion
    void Start()
    {
        maid = transform.GetComponent<Maid>();
        MakeFSM();
    }
    public void FixedUpdate()
    {
        fsm.CurrentState.Reason(maid);
        fsm.CurrentState.Act(maid);
    }

    private void MakeFSM()
    {
        MaidIdleState idle = new MaidIdleState(maid);
        idle.AddTransition(MaidTransition.Rage, MaidStateID.RageAttack);
        RangeOfState range = new RangeOfState(maid);
        range.AddTransition(MaidTransition.Clover, MaidStateID.Idle1);
        fsm = new FSMSystemMaid();
        fsm.AddState(idle);
        fsm.AddState(range);
    }
}
