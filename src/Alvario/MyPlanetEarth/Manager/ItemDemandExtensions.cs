/*
 * Maps each ItemDemand level to its translated label through TranslationManager, with one
 * translation key per level. Any value outside the four listed levels yields an empty string
 * without a lookup.
 */
namespace Alvario.MyPlanetEarth.Manager
{
    public static class ItemDemandExtensions
    {
        public static string GetTranslation(this ItemDemand itemDemand)
        {
            return itemDemand switch
            {
                ItemDemand.LOW => TranslationManager.Instance.GetTranslation("consumerRequestLowDemand"),
                ItemDemand.MEDIUM => TranslationManager.Instance.GetTranslation("consumerRequestMediumDemand"),
                ItemDemand.HIGH => TranslationManager.Instance.GetTranslation("consumerRequestHighDemand"),
                ItemDemand.VERY_HIGH => TranslationManager.Instance.GetTranslation("consumerRequestVeryHighDemand"),
                _ => string.Empty
            };
        }
    }
}
