/*
 * Declares a parameterless callback type for reacting to menu selections.
 */
namespace LorroLor.Screens
{
    public delegate void MenuItemSelected();
}
