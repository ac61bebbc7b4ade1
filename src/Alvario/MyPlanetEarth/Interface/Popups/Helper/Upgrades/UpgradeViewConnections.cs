/*
 * Draws the prerequisite lines of an UpgradeView. UpdateUI indexes the displayed elements by Id.
 * For each element and each of its required ids that is also displayed, it adds a line to the
 * renderer, then draws. It runs once at setup and again on every subscribed unlock event. Lines
 * are green when both ends are unlocked and grey otherwise. Nearly level pairs get a straight
 * line; all other pairs get an elbow path through the midpoint x, with small vertical offsets
 * where several lines share an end.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeViewConnections
    {
        private readonly UILineRenderer _connectionLineRenderer;
        private readonly UpgradeView _parent;
        private Building _building;

        /// <summary>
        /// This is the largest vertical gap between two elements that still counts as the same row
        /// and so gets a straight line.
        /// </summary>
        private const float ANCHOR_THRESHOLD = 10f;
        /// <summary>
        /// This unit is used as the vertical spread between lines sharing an end; eight times it
        /// (80) is the horizontal inset from an element's position.
        /// </summary>
        private const float CONNECTION_OFFSET = 10f;

        public UpgradeViewConnections(UILineRenderer connectionLineRenderer, UpgradeView parent)
        {
            _connectionLineRenderer = connectionLineRenderer;
            _parent = parent;
        }

        public void Setup(Building building)
        {
            _building = building;
            _building.UpgradeState.OnUnlockUpgrade += UpdateUI;
            UpdateUI();
        }

        public void Setup()
        {
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += UpdateUI;
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked += UpdateUI;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked += UpdateUI;
            UpdateUI();
        }

        /// <summary>
        /// All three global events are unsubscribed whichever Setup ran; removing a handler that
        /// was never added leaves the event unchanged.
        /// </summary>
        public void OnDestroy()
        {
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked -= UpdateUI;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked -= UpdateUI;
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked -= UpdateUI;

            // Unity's boolean check treats a destroyed building as false, as well as a null one.
            if (_building)
            {
                _building.UpgradeState.OnUnlockUpgrade -= UpdateUI;
            }
        }

        private void UpdateUI(AbstractTemplate template = null)
        {
            List<UpgradeElement> upgradeElements = _parent.GetDisplayedUpgradeElements();
            var indexedUpgradeElements = IndexUpgradeElements(upgradeElements);

            foreach (UpgradeElement upgradeElement in upgradeElements)
            {
                // Required ids with no displayed element are skipped, so lines never point outside
                // this view.
                foreach (int requiredUpgradeId in upgradeElement.Data.RequiredUpgradeIds)
                {
                    if (indexedUpgradeElements.ContainsKey(requiredUpgradeId))
                    {
                        AddConnectionData(upgradeElement, indexedUpgradeElements[requiredUpgradeId], upgradeElements);
                    }
                }
            }

            _connectionLineRenderer.Draw();
        }

        private Dictionary<int, UpgradeElement> IndexUpgradeElements(List<UpgradeElement> upgradeElements)
        {
            Dictionary<int, UpgradeElement> result = new Dictionary<int, UpgradeElement>();

            foreach (UpgradeElement upgradeElement in upgradeElements)
            {
                // Dictionary.Add throws on a duplicate key, so every displayed element must have a
                // distinct Id.
                result.Add(upgradeElement.Data.Id, upgradeElement);
            }

            return result;
        }

        private void AddConnectionData(UpgradeElement a, UpgradeElement b, List<UpgradeElement> upgradeElements)
        {
            if (a.GetComponent<RectTransform>() == null || b.GetComponent<RectTransform>() == null)
            {
                return; // RectTransform is not valid, thus connection can not be calculated.
            }

            Color lineColor = AreUpgradesUnlocked(a, b) ? Color.green : Color.grey;
            // Both ends are expressed relative to the parent view, so their difference and
            // midpoint share one space.
            Vector2 posA = UIUtility.GetRelativePosition(a.transform, _parent.transform);
            Vector2 posB = UIUtility.GetRelativePosition(b.transform, _parent.transform);

            float deltaY = posA.y - posB.y;

            // Straight case: with posA (400,100) and posB (100,105), deltaY is -5, which is under
            // 10, so the line runs from (320,100) to (180,105).
            if (Mathf.Abs(deltaY) < ANCHOR_THRESHOLD)
            {
                Vector2 offset = new Vector2(8f * CONNECTION_OFFSET, 0);
                _connectionLineRenderer.AddLine(posA - offset, posB + offset, lineColor);
            }
            else
            {
                // When a has two or more displayed requirements, its line ends are spread
                // vertically: deltaY > 0 gives -10 and deltaY < 0 gives +10. With a single
                // requirement the end stays centred.
                float offsetOutgoingA = deltaY > 0f ? -CONNECTION_OFFSET : CONNECTION_OFFSET;
                if (GetIncomingConnectionCount(a, upgradeElements) < 2)
                {
                    offsetOutgoingA = 0f;
                }

                // When b is required by two or more elements, its ends are spread the same way,
                // with the sign reversed.
                float offsetIncomingB = deltaY > 0f ? CONNECTION_OFFSET : -CONNECTION_OFFSET;
                if (GetOutgoingConnectionCount(b, upgradeElements) < 2)
                {
                    offsetIncomingB = 0f;
                }

                // Elbow example: posA (400,200), posB (100,100), a has two requirements and b has
                // one dependent. Then offsetOutgoingA is -10 and offsetIncomingB is 0, giving the
                // points (320,190), (250,190), (250,100), (180,100).
                Vector2 outgoingA = new Vector2(-8f * CONNECTION_OFFSET, offsetOutgoingA);
                Vector2 incomingB = new Vector2(8f * CONNECTION_OFFSET, offsetIncomingB);

                // The vertical segment sits halfway between the two element centres.
                float offsetX = (posA.x + posB.x) * 0.5f;
                _connectionLineRenderer.AddLines(new List<Vector2>()
                {
                    posA + outgoingA,
                    new Vector2(offsetX, posA.y + outgoingA.y),
                    new Vector2(offsetX, posB.y + incomingB.y),
                    posB + incomingB
                }, lineColor);
            }
        }

        private bool AreUpgradesUnlocked(UpgradeElement a, UpgradeElement b)
        {
            return a.Data.IsUpgradeUnlocked && b.Data.IsUpgradeUnlocked;
        }

        /// <summary>
        /// This counts the displayed elements that list this element as a requirement.
        /// </summary>
        private int GetOutgoingConnectionCount(UpgradeElement upgradeElement,
            List<UpgradeElement> upgradeElements)
        {
            int result = 0;
            upgradeElements.ForEach(element =>
            {
                if (element.Data.RequiredUpgradeIds.Contains(upgradeElement.Data.Id))
                {
                    result++;
                }
            });
            return result;
        }

        /// <summary>
        /// This counts the displayed elements that this element lists as requirements.
        /// </summary>
        private int GetIncomingConnectionCount(UpgradeElement upgradeElement,
            List<UpgradeElement> upgradeElements)
        {
            int result = 0;
            upgradeElements.ForEach(element =>
            {
                if (upgradeElement.Data.RequiredUpgradeIds.Contains(element.Data.Id))
                {
                    result++;
                }
            });
            return result;
        }
    }
}
