/*
 * Defines caveman life-cycle states and their three fighting types.
 */
namespace LorroLor.GameObjs.JurassicBar.Cavemen
{
    public enum CavemanState
    {
        walking,
        attacking,
        dead,
        stop,
        hurt,
        done
    }
    public enum CavemanType
    {
        melee,
        spear,
        ranged
    }
}
