/*
 * Shows one icon per active building pause flag: it loads the icon prefab, then in that callback
 * clears the layout and, for each set flag, loads a sprite named after the flag and spawns a
 * prefab copy with it.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class BuildingPauseConditionsDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] LayoutGroup content = default;
        
        public void Setup(Building.PauseConditions pauseConditions, Building building)
        {
            // A negative combined value skips everything and leaves existing icons in place.
            if((int)pauseConditions >= 0)
            {
                JaldaVex.ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/PauseConditionIcon.prefab").OnDone += (x => 
                {
                    // Clearing waits until the prefab has loaded, so old icons stay visible until
                    // then.
                    UIUtility.ClearContent(content.transform);

                    var activeConditions = pauseConditions as System.Enum;
                    var values = System.Enum.GetValues(activeConditions.GetType());
                    foreach(System.Enum value in values)
                    {
                        var val = (Building.PauseConditions)value;

                        //don't show NoResource in the list as it is just a reaction to other conditions
                        if(val == Building.PauseConditions.NoResource)
                        {
                            continue;
                        }
                        
                        // HasFlag also returns true for any member whose value is zero.
                        if(activeConditions.HasFlag(value))
                        {
                            // The sprite file name is the member's name, so renaming a flag means
                            // renaming its sprite.
                            JaldaVex.ResourceManager.Instance.LoadRessource<Sprite>($"Interface/Sprites/Icons/PauseConditions/{val}.png").OnDone += (sprite => 
                            {
                                Instantiate(x.Asset, content.transform).GetComponent<Image>().overrideSprite = sprite.Asset;
                            });
                        }
                    }
                });
            }
        }
    }
}
