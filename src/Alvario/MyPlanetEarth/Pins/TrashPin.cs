/*
 * A trash pin whose sprite marks either normal or atomic trash. Setup picks the sprite and the
 * localization key, then wires its click handler. Clicking spawns fading text at the pin's
 * position, using whatever key is current. LoadResource gives callers an asynchronous load of the
 * pin prefab from its resource path.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Pins
{
    public class TrashPin : BasePin
    {
        [Header("TrashPin References")]
        
        [SerializeField]
        private Image pinImage;

        [SerializeField]
        private Sprite trashSprite;
        
        [SerializeField]
        private Sprite atomicTrashSprite;

        /// <summary>
        /// A separate serialized button from the private one in BasePin; Setup only wires this one.
        /// </summary>
        [SerializeField]
        private Button button;

        private string textKey;
        
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Pins/TrashPin.prefab");
        }
        
        public void Setup(bool atomicTrash)
        {
            if (atomicTrash)
            {
                pinImage.overrideSprite = atomicTrashSprite;
                textKey = "AtomicTrashPin_description";
            }
            else
            {
                pinImage.overrideSprite = trashSprite;
                textKey = "TrashPin_description";
            }

            // Clearing the listeners first means repeated Setup calls leave exactly one Clicked
            // handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Clicked);
        }

        /// <summary>
        /// The given description becomes the text key in both branches, so only the sprite depends
        /// on atomicTrash.
        /// </summary>
        public void Setup(string description, bool atomicTrash)
        {
            if (atomicTrash)
            {
                pinImage.overrideSprite = atomicTrashSprite;
                textKey = description;
            }
            else
            {
                pinImage.overrideSprite = trashSprite;
                textKey = description;
            }

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Clicked);
        }

        public void ChangeTextKey(string description)
        {
            textKey = description;
        }

        private void Clicked()
        {
            // Until Setup or ChangeTextKey runs, textKey is null when this is called.
            TextEffects.SpawnFadeOutText(transform.position, textKey);
        }
    }
}
