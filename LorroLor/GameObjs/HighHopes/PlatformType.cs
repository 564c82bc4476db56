/*
 * Lists the four platform kinds: a leaf and three cloud variants.
 */
namespace LorroLor.GameObjs.HighHopes
{
    public enum PlatformType
    {
        Leaf,
        Cloud,
        ZapCloud,
        FaintCloud
    }
}
