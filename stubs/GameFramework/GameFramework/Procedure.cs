// Stand-in for GameFramework.Procedure (Game Framework library): IProcedureManager and ProcedureBase.
using GameFramework.Fsm;

namespace GameFramework.Procedure
{
    /// <summary>
    /// The owner type of the procedure FSM; ProcedureComponent runs that FSM.
    /// </summary>
    public interface IProcedureManager
    {
    }

    public abstract class ProcedureBase : FsmState<IProcedureManager>
    {
    }
}
