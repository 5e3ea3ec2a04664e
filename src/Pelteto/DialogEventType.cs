/*
 * Lists the kinds of dialog event, numbered from zero in declared order.
 */
namespace Pelteto
{
    public enum DialogEventType
    {
        Tutorial = 0,
        StageEnd,
        Trigger,
        GetHiddenStage,
    }
}
