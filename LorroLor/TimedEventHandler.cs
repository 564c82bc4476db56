/*
 * Declares a callback that takes one untyped object argument for timed events.
 */
namespace LorroLor
{
    public delegate void TimedEventHandler(object information);
}
