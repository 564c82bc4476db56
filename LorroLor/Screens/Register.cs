/*
 * Empty abstract Screen subclass that adds no members of its own.
 */
namespace LorroLor.Screens
{
    abstract class Register : Screen
    {

        public Register()
        {
        }
    }
}
