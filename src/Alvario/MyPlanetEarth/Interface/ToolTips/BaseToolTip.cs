using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alvario.MyPlanetEarth.Interface.ToolTips
{
    /// <summary>
    /// Represents the base class for a tooltip differences between the 
    /// tooltip types are done in the inherited classes.
    /// </summary>
    public class BaseToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("BaseToolTip References")]
        [SerializeField] private TextMeshProUGUI text;

        [Header("BaseToolTip Runtimevalues")]
        [SerializeField] private bool mouseHover;
        public bool MouseHover
        {
            get => mouseHover;
            protected set { mouseHover = value; StartCoroutine(CheckDestroy()); }
        }

        [SerializeField] private bool markedToDestroy;
        public bool MarkedToDestroy
        {
            get => markedToDestroy;
            set { markedToDestroy = value; StartCoroutine(CheckDestroy()); }
        }

        private Coroutine timeDestroyCoroutine;

        /// <summary>
        /// Scales the tooltip on awake.
        /// </summary>
        private void Awake()
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(1, 0.3f);
        }

        /// <summary>
        /// Sets up the text of the tooltip
        /// differences between text sources in the inherited classes.
        /// </summary>
        public virtual void SetupText(string translationKey, List<string> parameters)
        {
            text.text = string.Format(TranslationManager.Instance.GetTranslation(translationKey), parameters.ToArray());
        }

        public virtual void SetupText(string input)
        {
            text.text = input;
        }

        /// <summary>
        /// This method gets called when the mouse enters the field of the attached trigger.
        /// </summary>
        /// <param name="eventData">The PointerEventData associated with the event.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            MouseHover = true;
        }

        /// <summary>
        /// This method gets called when the mouse exits the field of the attached trigger.
        /// </summary>
        /// <param name="eventData">The data related to the pointer event.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            MouseHover = false;
        }

        /// <summary>
        /// This method gets called every time the pointer enters or exits the field of the attached trigger
        /// / the <see cref="MouseHover"/> variable changes.
        /// This method checks if the attached gameobject should be destroyed and starts a yield if the one desired.
        /// </summary>
        public virtual IEnumerator CheckDestroy()
        {
            //Yield so the variable can be checked properly at the end of the frame
            yield return new WaitForEndOfFrame();
            //If the pointer is not over the trigger and the variable is marked to destroy, 
            //the gameobject gets scaled down and destroyed at the end of the scaling
            if (!mouseHover && markedToDestroy && timeDestroyCoroutine == null)
            {
                transform.DOScale(0, 0.2f).OnComplete(() => Destroy(gameObject));
            }
        }

        /// <summary>
        /// Starts a coroutine to destroy the attached gameobject after a given time.
        /// </summary>
        /// <param name="time">The time in seconds after which the gameobject should be destroyed.</param>
        public void StartTimeDestroyCoroutine(float time)
        {
            if (timeDestroyCoroutine == null)
            {
                timeDestroyCoroutine = StartCoroutine(TimeDestroy(time));
            }
        }

        /// <summary>
        /// Destroys the gameobject after a specified time.
        /// </summary>
        /// <param name="time">The time in seconds after which the gameobject should be destroyed.</param>
        private IEnumerator TimeDestroy(float time)
        {
            yield return new WaitForSeconds(time);
            transform.DOScale(0, 0.2f).OnComplete(() => Destroy(gameObject));
        }
    }
}
