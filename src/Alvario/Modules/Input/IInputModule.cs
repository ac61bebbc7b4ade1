/*
 * Interface giving input a module identity, with no members of its own.
 */
using Alvario.Modules.Core;

namespace Alvario.Modules.Input
{
    public interface IInputModule : IModule
    {
    }
}
