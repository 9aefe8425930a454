/*
 * Exposes a unit's movement controller and AI controller to the code that drives it.
 */
using DorneBex.BaF.Units.Steering;
using DorneBex.BaF.Hex;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Units 
{
    public interface IAIAgent
    {
        IUnitMovementController GetMovementController();

        IUnitAIController GetAIController();
    }
}
