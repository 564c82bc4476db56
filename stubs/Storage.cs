// Stands in for Xbox Live: XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have. The
// code only names the type; nobody signs in, so no container is ever opened.
namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer
    {
    }
}
