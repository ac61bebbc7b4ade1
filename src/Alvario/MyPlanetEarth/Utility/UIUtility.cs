/*
 * Helpers for Unity UI objects: selecting toggles in a group, summing positions up the hierarchy,
 * rebuilding layouts, emptying and reparenting containers, ordering siblings, closing the
 * enclosing popup, and colouring numeric labels. Each method works on the objects passed in and
 * keeps no state of its own. Scroll and click positions are converted into a given RectTransform's
 * local space.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Utility class providing helper methods for Unity UI elements and layout management.
    /// Includes functionality for managing toggles, handling UI element positions, clearing content containers,
    /// and managing popup states.
    /// </summary>
    public static class UIUtility
    {
        /// <summary>
        /// Only direct children of the group's transform are scanned, in sibling order; the
        /// ToggleGroup's own list of registered toggles is not consulted.
        /// </summary>
        public static List<Toggle> GetToggles(ToggleGroup toggleGroup)
        {
            var elements = new List<Toggle>();
            foreach (Transform child in toggleGroup.transform)
            {
                var element = child.GetComponent<Toggle>();
                if (element != null)
                {
                    elements.Add(element);
                }
            }

            return elements;
        }

        /// <summary>
        /// Setting isOn fires the toggle's onValueChanged listeners; an index outside the child
        /// range, or a child without a Toggle, is silently ignored.
        /// </summary>
        public static void SetToggleOn(ToggleGroup toggleGroup, int index, bool value = true)
        {
            if (index < 0 || index >= toggleGroup.transform.childCount)
            {
                return;
            }

            var toggle = toggleGroup.transform.GetChild(index).GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = value;
            }
        }

        /// <summary>
        /// Same as SetToggleOn but uses SetIsOnWithoutNotify, so the visual state changes without
        /// invoking any listeners.
        /// </summary>
        public static void DisplayToggleOn(ToggleGroup toggleGroup, int index, bool value = true)
        {
            if (index < 0 || index >= toggleGroup.transform.childCount)
            {
                return;
            }

            var toggle = toggleGroup.transform.GetChild(index).GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.SetIsOnWithoutNotify(value);
            }
        }

        /// <summary>
        /// Adds up localPosition from the element upward, stopping before origin or at the root,
        /// and ignores rotation and scale. Example: element at (10,0) under a parent at (5,5) that
        /// sits directly under origin gives (15,5).
        /// </summary>
        public static Vector3 GetRelativePosition(Transform element, Transform origin)
        {
            var elementPositionToParent = Vector3.zero;
            var currentParent = element;
            do
            {
                elementPositionToParent += currentParent.GetComponent<RectTransform>().localPosition;
                currentParent = currentParent.parent;
            } while (currentParent != null && currentParent != origin);

            return elementPositionToParent;
        }

        /// <summary>
        /// Forces the layout to be recalculated immediately instead of at the end of the frame, so
        /// sizes can be read in the same frame.
        /// </summary>
        public static void RebuildLayout(this GameObject gameObject)
        {
            var gameObjectRect = gameObject.GetComponent<RectTransform>();
            if (gameObjectRect != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(gameObjectRect);
            }
        }

        public static void ClearContent(this GameObject content)
        {
            ClearContent(content.transform);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the children still count as children
        /// until then, and removing them while iterating is allowed.
        /// </summary>
        public static void ClearContent(this Transform content)
        {
            if (content == null)
            {
                return;
            }

            foreach (Transform child in content)
            {
                if (child == null)
                {
                    continue;
                }

                GameObject.Destroy(child.gameObject);
            }
        }

        public static void SetContent(Transform content, Transform target)
        {
            if (target == null || content == null)
            {
                return;
            }

            // SetParent keeps the world position by default, so the local position changes to
            // match the new parent.
            content.SetParent(target);
        }

        /// <summary>
        /// Each transform takes its array position as its sibling index; going in increasing order
        /// leaves the earlier ones at 0 to i-1.
        /// </summary>
        public static void OrderSiblings(params Transform[] siblings)
        {
            for (var i = 0; i < siblings.Length; ++i)
            {
                siblings[i].SetSiblingIndex(i);
            }
        }

        public static void OrderSiblings(MonoBehaviour[] siblings)
        {
            for (var i = 0; i < siblings.Length; ++i)
            {
                siblings[i].transform.SetSiblingIndex(i);
            }
        }

        public static void HideParentPopup(MonoBehaviour child)
        {
            if (child == null)
            {
                return;
            }

            // GetComponentInParent also checks the child's own GameObject before its ancestors.
            var popup = child.GetComponentInParent<BasePopup>();
            if (popup != null)
            {
                popup.Hide();
            }
        }

        public static void SetOpacity(Image icon, float opacity)
        {
            if (icon == null)
            {
                return;
            }

            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, opacity);
        }

        public static Vector2 GetScrollItemPosition(this ScrollRect scrollRect, RectTransform content, RectTransform item)
        {
            // Flushes pending canvas layout so the positions read below are current.
            Canvas.ForceUpdateCanvases();

            Vector2 contentViewportPosition = scrollRect.transform.InverseTransformPoint(content.position);
            Vector2 childViewportPosition = scrollRect.transform.InverseTransformPoint(item.position);

            // The offset from the item to the content origin, both measured in the scroll rect's
            // local space.
            return contentViewportPosition - childViewportPosition;
        }

        /// <summary>
        /// The text is rounded to two decimals without a format string, so -0.5 shows "-0.5" in the
        /// negative colour, while 0.004 shows "0" and stays in the deactivated colour because it is
        /// below the 0.01 threshold.
        /// </summary>
        public static void SetBNEText(this float value, TMPro.TMP_Text label)
        {
            var text = DecimalUtility.Truncate(value).ToString();
            label.color = Colors.GetDeactivatedColor();

            if (DecimalUtility.HasSignificance(value))
            {
                if (value > 0)
                {
                    label.color = Colors.GetPositiveColor();
                }
                else if (value < 0)
                {
                    label.color = Colors.GetNegativeColor();
                }
            }

            label.text = text;
        }

        /// <summary>
        /// Gets the local click position in a MonoBehaviour's RectTransform coordinate space.
        /// </summary>
        /// <param name="mono">The MonoBehaviour whose RectTransform coordinates will be used.</param>
        /// <param name="pointerData">The pointer event data containing the click position.</param>
        /// <returns>The local position within the RectTransform where the click occurred, or Vector2.zero if the RectTransform is null.</returns>
        public static Vector2 GetLocalClickPosition(MonoBehaviour mono, PointerEventData pointerData)
        {
            var rectTransform = mono.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                return Vector2.zero;
            }

            // pressEventCamera is null on a Screen Space Overlay canvas, which this conversion
            // expects for that mode.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, pointerData.position, pointerData.pressEventCamera, out Vector2 localPoint);
            return localPoint;
        }
    }
}
