/*
 * Interface giving translation a module identity, with no members of its own.
 */
using Alvario.Modules.Core;

namespace Alvario.Modules.Translation
{
    public interface ITranslationModule : IModule
    {
    }
}
