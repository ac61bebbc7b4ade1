/*
 * Base for UI effects that scatter a set of icon images around a start point on an effect canvas
 * and remove themselves once no icons remain. Setup must run first: it stores the manager, parents
 * the effect to the canvas and hooks Tick to the manager's per-frame event. StartEffect then
 * records the effect's parameters and starts a coroutine that spawns one icon per wait and adds
 * each transform to SpawnedObjects. Tick watches that list, and OnDestroy unhooks Tick, stops
 * coroutines and notifies listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Effects
{
    public abstract class BaseEffect : MonoBehaviour
    {
        [Header("BaseEffect Runtimevalues")]
        [SerializeField] private UIEffectManager manager;
        [SerializeField] private Vector2 target;
        [SerializeField] private Vector2 startPosition;
        [SerializeField] private float iconSize;
        [SerializeField] private int iconAmount;
        [SerializeField] private Vector2 minOffset;
        [SerializeField] private Vector2 maxOffset;
        [SerializeField] private Sprite icon;
        [SerializeField] private bool customRotation;
        /// <summary>
        /// Holds each spawned icon's transform in spawn order, and Tick checks its count to decide
        /// when the effect ends.
        /// </summary>
        [SerializeField] private List<Transform> spawnedObjects = new List<Transform>();
        [SerializeField] private float speedIncreaseValue;

        /// <summary>
        /// Invoked from OnDestroy with this effect as its argument.
        /// </summary>
        public Action<BaseEffect> OnGetDestroyed;

        public UIEffectManager Manager => manager;
        public Vector2 Target { get => target; protected set => target = value; }
        public Vector2 StartPosition { get => startPosition; protected set => startPosition = value; }
        public float IconSize => iconSize;
        public int IconAmount => iconAmount;
        public Vector2 MinOffset => minOffset;
        public Vector2 MaxOffset => maxOffset;
        public Sprite Icon => icon;
        public List<Transform> SpawnedObjects => spawnedObjects;
        public float SpeedIncreaseValue { get => speedIncreaseValue; protected set => speedIncreaseValue = value; }

        protected virtual void OnDestroy()
        {
            // Unhooking here keeps the manager from calling Tick on a destroyed object.
            manager.OnFrameTick -= Tick;

            StopAllCoroutines();

            OnGetDestroyed?.Invoke(this);
        }
        public virtual void Setup(UIEffectManager manager, Canvas effectCanvas)
        {
            this.manager = manager;
            transform.SetParent(effectCanvas.transform);

            //Unsubscribe first to prevent a double subscription
            manager.OnFrameTick -= Tick;
            manager.OnFrameTick += Tick;
        }
        public virtual void StartEffect(Vector2 position, Vector2 target, float iconSize, int iconAmount, Vector2 minOffset, Vector2 maxOffset, Sprite icon, bool customRotation = true)
        {
            this.transform.position = position;
            this.startPosition = position;

            this.target = target;
            this.iconSize = iconSize;
            // Caps the spawn count: 200 becomes 150, and -5 becomes 0, which spawns nothing.
            this.iconAmount = Mathf.Clamp(iconAmount, 0, 150);
            this.minOffset = minOffset;
            this.maxOffset = maxOffset;
            this.icon = icon;
            this.customRotation = customRotation;

            StartCoroutine(SpawnCoroutine());
        }
        protected virtual IEnumerator SpawnCoroutine()
        {
            // One wait object is reused for every icon, so at most one icon appears per frame.
            WaitForSeconds wait = new WaitForSeconds(0.001f);
            for (int i = 0; i < IconAmount; i++)
            {
                GameObject newObj = new GameObject();
                newObj.transform.SetParent(transform);

                Image img = newObj.AddComponent<Image>();
                img.sprite = this.Icon;
                img.preserveAspect = true;

                // Scales each icon by a random factor, so an iconSize of 100 gives a square side
                // between 80 and 160.
                newObj.GetComponent<RectTransform>().sizeDelta = new Vector2(iconSize, iconSize) * UnityEngine.Random.Range(0.8f, 1.6f);
                // Each axis gets its own random offset between the min and max values.
                newObj.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(MinOffset.x, MaxOffset.x), UnityEngine.Random.Range(MinOffset.y, MaxOffset.y));

                if (customRotation)
                {
                    // The integer overload excludes its upper bound, so angles run from 0 to 360
                    // degrees.
                    newObj.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 361));
                }
                else
                {
                    newObj.transform.eulerAngles = Vector3.zero;
                }

                SpawnedObjects.Add(newObj.transform);

                yield return wait;
            }
        }

        protected virtual void Tick()
        {
            // Once the list holds no transforms, the effect unhooks Tick and destroys its own
            // GameObject.
            if (this.SpawnedObjects.Count == 0)
            {
                this.Manager.OnFrameTick -= Tick;
                Destroy(this.gameObject);
            }
        }
    }
}
