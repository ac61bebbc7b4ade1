// Stand-in for Lean.Localization.LeanLocalization: the game only names the namespace; translations come from its own TranslationManager.
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
    }
}
