/*
 * Lifecycle each module implements: registration, game initialization hook, and disposal.
 */
namespace Alvario.Modules.Core
{
    public interface IModule
    {
        void OnRegister();

        void OnGameInitialized();

        void Dispose();
    }
}
