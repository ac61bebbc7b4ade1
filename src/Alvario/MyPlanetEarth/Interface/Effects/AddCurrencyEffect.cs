/*
 * Animates currency icons flying to a target point. StartEffect enforces at least twenty icons
 * before the base effect spawns them. Each Tick moves every active icon toward an aim point near
 * the target, speeds it up and shrinks it. An icon is switched off once it reaches the target, and
 * the spawned list is emptied when all icons are inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Effects
{
    public class AddCurrencyEffect : BaseEffect
    {
        /// <summary>
        /// Per-icon speed bonus; starts at 0 and grows by 150 on every tick the icon is active.
        /// </summary>
        private Dictionary<Transform, float> increasValues = new Dictionary<Transform, float>();

        public override void StartEffect(Vector2 position, Vector2 target, float iconSize, int iconAmount, Vector2 minOffset, Vector2 maxOffset, Sprite icon, bool customRotation = true)
        {
            // Raises any smaller count to 20, e.g. a request for 5 icons spawns 20.
            iconAmount = Mathf.Clamp(iconAmount, 20, int.MaxValue);

            base.StartEffect(position, target, iconSize, iconAmount, minOffset, maxOffset, icon, customRotation);
        }
        protected override void Tick()
        {
            Vector2 checkTarget = Vector2.zero;
            foreach (Transform spawned in SpawnedObjects)
            {
                if (spawned != null && spawned.gameObject.activeSelf)
                {
                    if (!increasValues.ContainsKey(spawned))
                    {
                        increasValues.Add(spawned, 0);
                    }

                    // The aim point is the target lowered by the gap between the absolute x
                    // values, e.g. target (100,500) and icon x 160 give (100,440).
                    if (spawned.transform.position.x > this.Target.x)
                    {
                        checkTarget = this.Target - new Vector2(0, Mathf.Abs(spawned.position.x) - Mathf.Abs(this.Target.x));
                    }
                    else
                    {
                        checkTarget = this.Target - new Vector2(0, Mathf.Abs(this.Target.x) - Mathf.Abs(spawned.position.x));
                    }
                    // Speed is (800 + bonus) units per second, e.g. after two active ticks the
                    // bonus is 300, giving 1100 units per second.
                    spawned.transform.position = Vector2.MoveTowards(spawned.position, checkTarget, (800 + increasValues[spawned]) * Time.deltaTime);
                    // Shrinks the icon by 20 units per second on each axis.
                    spawned.GetComponent<RectTransform>().sizeDelta -= new Vector2(20, 20) * Time.deltaTime;

                    // The distance test uses the real target, not the shifted aim point.
                    if (Vector2.Distance(spawned.transform.position, this.Target) <= 0.1f)
                    {
                        spawned.gameObject.SetActive(false);
                    }

                    increasValues[spawned] += 150;
                }
            }

            // The list is cleared only when every spawned icon is inactive, so finished icons stay
            // listed while others still fly.
            if (this.SpawnedObjects.Count == this.SpawnedObjects.Where(x => !x.gameObject.activeSelf).Count())
            {
                this.SpawnedObjects.RemoveAll(obj => !obj.gameObject.activeSelf);
            }

            base.Tick();
        }
    }
}
