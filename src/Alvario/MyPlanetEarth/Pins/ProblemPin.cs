/*
 * Marks why a building is paused. Setup stores the building and pause condition, clears any
 * product, wires the button and loads the pin sprite asynchronously. SetProduct adds an item icon
 * for a missing product. A click spawns fade-out text at the pin's position, naming either the
 * translated pause condition or the missing product.
 */
using Effects;
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Pins
{
    public class ProblemPin : BasePin
    {
        [Header("ProblemPin References")]
        
        [SerializeField]
        private Button button;
        
        [SerializeField]
        private Image icon;
        
        [Header("ProblemPin Runtimevalues")]
        
        [SerializeField]
        private Building.PauseConditions pauseCondition;

        [SerializeField]
        private Building building;

        // used if the pause is due to missing product at the start of the process
        [SerializeField]
        private string productName = "";

        public void Setup(string spriteName, Building building, Building.PauseConditions pauseCondition)
        {
            this.building = building;
            this.pauseCondition = pauseCondition;
            // Clearing the product lets a reused pin fall back to the pause-condition message.
            // SetProduct must follow Setup to show a product.
            productName = "";

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Clicked);
            // The product icon stays hidden until SetProduct's load completes.
            icon.gameObject.SetActive(false);

            // The load can finish after the pin is destroyed. Unity's overloaded `!this` catches
            // that case.
            IconLoader.LoadPin(spriteName).OnDone += x =>
            {
                //prevent pins from missing references
                if(!this) return;
                
                if (button != null)
                {
                    button.GetComponent<Image>().sprite = x.Asset;
                }
            };
            
            gameObject.SetActive(true);
        }

        public void SetProduct(string productName)
        {
            this.productName = productName;

            IconLoader.LoadItemIcon(productName).OnDone += x =>
            {
                if (!this || !icon) return;
                
                // overrideSprite changes what is displayed without touching the Image's own sprite
                // field.
                icon.overrideSprite = x.Asset;
                icon.gameObject.SetActive(true);
            };
        }

        private void Clicked()
        {
            // The text is built inside the load callback, so it uses productName as it stands when
            // loading finishes.
            ResourceManager.Instance.LoadRessource<GameObject>("FX/FadeOutText.prefab").OnDone += x =>
                {
                    string text = "";
                    if (string.IsNullOrEmpty(productName))
                    {
                        // The key is the enum member name plus "_pausecondition". The other branch
                        // joins the product's translation and the translation of "missing" with a
                        // space.
                        text = TranslationManager.Instance.GetTranslation(pauseCondition.ToString() + "_pausecondition");
                    }
                    else
                    {
                        text = TranslationManager.Instance.GetTranslation(productName) + " " + TranslationManager.Instance.GetTranslation("missing");
                    }
                    
                    Instantiate(x.Asset).GetComponent<FadeOutText>().Setup(text, transform.position);
                };
        }

        public override void Destroy()
        {
            button.interactable = false;
            base.Destroy();
        }

    }
}
