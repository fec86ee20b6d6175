/// <summary>
/// State of the maid's state machine: the maid waits, breathing, until the rage gauge is full.
/// </summary>
public class MaidIdleState : MaidFSMState
{
    /// <summary>
    /// Whether her breathing plays (Maid starts it; her rage attack stops it).
    /// </summary>
    private bool breathing = true;

    public MaidIdleState(Maid maid)
    {
        ID = MaidStateID.Idle1;
    }

    /// <summary>
    /// A full rage gauge is her rage attack.
    /// </summary>
    public override void Reason(Maid maid)
    {
        PowerGaugeController gauge = PowerGaugeController._instance;
        if (gauge != null && gauge.RageValue >= GlobalManager.rageMaxValue)
        {
            breathing = false;
            maid.GetComponent<MaidAIController>().SetTransition(MaidTransition.Rage);
        }
    }

    public override void Act(Maid maid)
    {
        if (!breathing)
        {
            breathing = true;
            maid.PlayAnimation(0, "breath", true);
        }
    }
}
