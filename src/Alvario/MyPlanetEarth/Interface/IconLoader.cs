/*
 * Loads UI sprites through the ResourceManager, building each path from a category folder under
 * Interface/Sprites, the given name and ".png". Overloads that take an Image subscribe to the
 * returned load operation and assign the sprite as the Image's overrideSprite when it completes.
 * The template-based overloads first ask IsLoaded whether that sprite is already shown and stop if
 * so; otherwise they go through FadeInIcon, which makes the image transparent and fades it in once
 * the sprite arrives.
 */
using System;
using JaldaVex;

namespace Alvario.MyPlanetEarth.Interface
{
    using Configuration.Templates;
    using Manager;
    using DG.Tweening;
    using Utility;
    using UnityEngine;
    using UnityEngine.UI;

    public class IconLoader
    {
        #region SDG

        /// <summary>
        /// Each category loader returns the operation without waiting on it, and callers read the
        /// sprite from its Asset in an OnDone handler. For spriteName "x" the path is
        /// Interface/Sprites/SDG/x.png.
        /// </summary>
        public static AssetLoadOperation<Sprite> LoadSDG( string spriteName )
        {
            return ResourceManager.Instance.LoadRessource<Sprite>( "Interface/Sprites/SDG/" + spriteName + ".png" );
        }

        #endregion

        #region Pin

        public static AssetLoadOperation<Sprite> LoadPin( string spriteName )
        {
            return ResourceManager.Instance.LoadRessource<Sprite>( "Interface/Sprites/Pins/" + spriteName + ".png" );
        }

        #endregion

        #region Buildings

        /// <summary>
        /// Template overloads use the template's Name as the file name, so the sprite file has to
        /// be named exactly after the template.
        /// </summary>
        public static AssetLoadOperation<Sprite> LoadBuildingIcon( AbstractTemplate template )
        {
            return LoadBuildingIcon( template.Name );
        }

        public static void LoadBuildingIcon( AbstractTemplate template, Image icon )
        {
            // Returning here keeps an image that already shows this template's sprite from being
            // made transparent and faded in again.
            if ( IsLoaded( template, icon ) )
            {
                return;
            }
           FadeInIcon(LoadBuildingIcon( template ), icon);
        }

        public static AssetLoadOperation<Sprite> LoadBuildingIcon( string buildingName )
        {
            return ResourceManager.Instance.LoadRessource<Sprite>( "Interface/Sprites/Buildings/" + buildingName + ".png" );
        }

        #endregion

        #region Technologies

        public static AssetLoadOperation<Sprite> LoadTechnologyIcon( AbstractTemplate template )
        {
            return LoadTechnologyIcon( template.Name );
        }

        public static void LoadTechnologyIcon( AbstractTemplate template, Image icon )
        {
            if ( IsLoaded( template, icon ) )
            {
                return;
            }
            FadeInIcon(LoadTechnologyIcon( template ), icon);
        }

        public static AssetLoadOperation<Sprite> LoadTechnologyIcon( string technologyName )
        {
            return ResourceManager.Instance.LoadRessource<Sprite>( "Interface/Sprites/Technologies/" + technologyName + ".png" );
        }

        #endregion

        #region Icons

        public static void LoadIcon( string iconName, Image icon )
        {
            // Unlike the template overloads, this sets the sprite as soon as it loads, with no
            // fade and no IsLoaded check.
            LoadIcon( iconName ).OnDone += sprite =>
            {
                // Unity's bool conversion is false once the Image has been destroyed, so a load
                // that finishes after the UI is gone is ignored.
                if ( icon )
                {
                    icon.overrideSprite = sprite.Asset;
                }
            };
        }

        public static AssetLoadOperation<Sprite> LoadIcon( string iconName )
        {
            return ResourceManager.Instance.LoadRessource<Sprite>( "Interface/Sprites/Icons/" + iconName + ".png" );
        }

        #endregion
		
        #region Items

        public static AssetLoadOperation< Sprite > LoadItemIcon(string name)
        {
            return ResourceManager.Instance.LoadRessource<Sprite>("Interface/Sprites/Items/" + name + ".png");
        }

        public static AssetLoadOperation<Sprite> LoadItemIcon( StorableTemplate template )
        {
            return LoadItemIcon(template.Name);
        }

        public static void LoadItemIcon(StorableTemplate template, Image icon)
        {
            if (IsLoaded(template, icon))
            {
                return;
            }

            FadeInIcon(LoadItemIcon(template), icon);
        }

        #endregion
		
        #region Character

        public static void LoadCharacterImageIcon( int influencerId, Image image )
        {
            var config = InfluencerTemplate.GetConfig( influencerId );
            // The template's Influencer value is lowercased into the file name, so Influencer
            // "Foo" gives FX/foo_influencer_icon.png.
            ResourceManager.Instance.LoadRessource<Sprite>( "FX/" + config.Influencer.ToLower() + "_influencer_icon.png" ).OnDone += asset =>
            {
                if ( image )
                {
                    image.overrideSprite = asset.Asset;
                }
            };
        }
        public static void LoadCharacter(int influencerId, Image image)
        {
            var config = InfluencerTemplate.GetConfig(influencerId);
            // Uses the same config lookup as the icon loader but a different folder and suffix,
            // and assigns the sprite with no fade.
            var assetLoadOperation = ResourceManager.Instance.LoadRessource<Sprite>("Interface/Popups/Helper/Townhall/Influencers/" + config.Influencer.ToLower() + "_influencer.png");
            assetLoadOperation.OnDone += delegate(AssetLoadOperation<Sprite> x)
            {
                if (image)
                {
                    image.overrideSprite = x.Asset;
                }
            };
        }
        #endregion

        private static void FadeInIcon(AssetLoadOperation< Sprite> assetLoadOperation, Image icon)
        {
            // With a null Image the operation is never subscribed to here, so its sprite is not
            // applied anywhere.
            if (icon == null)
            { 
                return;
            }
            
            // Opacity is set to 0 first so the 0.2-second DOFade below runs from fully transparent
            // to opaque.
            UIUtility.SetOpacity(icon, 0);
            
            assetLoadOperation.OnDone += sprite =>
            {
                if (icon)
                {
                    icon.overrideSprite = sprite.Asset;
                    icon.DOFade(1f, 0.2f);
                }
            };
        }

        /// <summary>
        /// True only when the Image already has an override sprite whose name equals the template's
        /// Name. Any null input counts as not loaded, so the caller loads again.
        /// </summary>
        private static bool IsLoaded(AbstractTemplate template, Image icon)
        {
            if ( template == null || icon == null || icon.overrideSprite == null )
            {
                return false;
            }

            return icon.overrideSprite.name == template.Name;
        }
    }
}
