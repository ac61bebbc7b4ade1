using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.ToolTips
{
    /// <summary>
    /// Represents the basic tooltip trigger class which is inherited from to create the actual tooltip triggers.
    /// </summary>
    public abstract class BaseToolTipTrigger : MonoBehaviour
    {
        [Header("BaseToolTipTrigger Attributes")]
        [SerializeField] private float timeUntilDestroy;
        public float TimeUntilDestroy => timeUntilDestroy;

        [SerializeField] private string translationKey;
        public string TranslationKey { get => translationKey; set => translationKey = value; }

        [SerializeField] private string text;
        public string Text { get => text; set => text = value; }

        [SerializeField] private Vector2 offset;

        [SerializeField] private Transform anchor = null;
        
        [Header("BaseToolTipTrigger References")]
        [SerializeField] private BaseToolTip toolTip;

        [Header("BaseToolTipTrigger Runtimevalues")]
        [SerializeField] private BaseToolTip currentToolTip;
        public BaseToolTip CurrentToolTip
        {
            get => currentToolTip;
            set => currentToolTip = value;
        }

        [SerializeField] private List<string> additionalParameters;
        public List<string> AdditionalParameters
        {
            get => additionalParameters;
            set => additionalParameters = value;
        }

        /// <summary>
        /// Registers the tooltip trigger to the manager.
        /// </summary>
        protected virtual void Start()
        {
            ToolTipManager.Instance.RegisterToolTip(this);
        }

        /// <summary>
        /// Destroys the tooltip and unregisters the tooltip trigger from the manager.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (CurrentToolTip != null)
            {
                Destroy(CurrentToolTip.gameObject);
            }
            ToolTipManager.Instance.UnregisterToolTip(this);
        }

        /// <summary>
        /// Sets the additional parameters of the tooltip.
        /// </summary>
        /// <param name="parameters">The additional parameters to be set for the tooltip.</param>
        public void SetAdditionalParameters(params string[] parameters)
        {
            additionalParameters = parameters.ToList();
        }

        /// <summary>
        /// Shows the tooltip unless one is already shown.
        /// </summary>
        /// <param name="timer">Not used.</param>
        protected virtual void ShowToolTip(float timer = 0f)
        {
            if (CurrentToolTip != null)
            {
                return;
            }
            CurrentToolTip = Instantiate(toolTip.gameObject, ToolTipManager.Instance.Canvas.transform).GetComponent<BaseToolTip>();
            if(anchor != null)
            {
                CurrentToolTip.transform.position = anchor.position + new Vector3(offset.x, offset.y) * ToolTipManager.Instance.Canvas.scaleFactor;
            }
            else
            {
                CurrentToolTip.transform.position = transform.position + new Vector3(offset.x, offset.y) * ToolTipManager.Instance.Canvas.scaleFactor;
            }

            if (!string.IsNullOrEmpty(text))
            {
                CurrentToolTip.SetupText(text);
                return;
            }
            CurrentToolTip.SetupText(translationKey, additionalParameters);
        }

        /// <summary>
        /// Hides the currently displayed tooltip by setting the MarkedToDestroy property to true.
        /// </summary>
        protected virtual void HideToolTip()
        {
            if (CurrentToolTip != null)
            {
                CurrentToolTip.MarkedToDestroy = true;
            }
        }
    }
}
