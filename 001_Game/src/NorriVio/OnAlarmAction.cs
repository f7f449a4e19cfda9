/*
 * Callback that takes no arguments and returns nothing, to run as an alarm's action.
 */
namespace NorriVio
{
    public delegate void OnAlarmAction();
}
