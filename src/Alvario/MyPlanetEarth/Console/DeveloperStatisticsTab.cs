/*
 * Base for developer statistics tabs: it holds a content object and a map from labels to text
 * rows, so subclasses only pass a label and a value to UpdateStatisticsEntry. The first update for
 * a label reserves the key and loads a row prefab asynchronously; once loaded, the row is created
 * under the content and stored. CloseTab empties the map and destroys the content's children.
 */
using System.Collections.Generic;
using TMPro;
using JaldaVex;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public abstract class DeveloperStatisticsTab
    {
        private GameObject _content;
        private Dictionary<string, TMP_Text> statisticsEntries = new Dictionary<string, TMP_Text>();

        public abstract void SetupTab();
        public abstract void UpdateTab();

        public DeveloperStatisticsTab(GameObject content)
        {
            _content = content;
        }

        public virtual void CloseTab()
        {
            statisticsEntries.Clear();

            foreach(Transform child in _content.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        private void AddStatisticsEntry(string key, string text = "")
        {
            if (statisticsEntries.ContainsKey(key))
            {
                return;
            }

            // The key is reserved as null before loading, so repeat updates during the load spawn
            // no duplicate rows; their text is dropped, and the row shows the first call's text.
            statisticsEntries.Add(key, null);

            ResourceManager.Instance.LoadRessource<GameObject>("Interface/DeveloperTools/DeveloperStatisticsEntry.prefab").OnDone += (x) => {
                if (x.Asset == null)
                {
                    return;
                }

                TMP_Text entry = GameObject.Instantiate(x.Asset, _content.transform).GetComponent<TMP_Text>();
                entry.text = MakeEntryText(key, text);

                // If CloseTab cleared the map during the load, the created row is not registered.
                if (statisticsEntries.ContainsKey(key))
                {
                    statisticsEntries[key] = entry;
                }
            };
        }

        protected void UpdateStatisticsEntry(string key, string text)
        {
            if (statisticsEntries.ContainsKey(key) == false || statisticsEntries[key] == null)
            {
                AddStatisticsEntry(key, text);
                return;
            }

            if (statisticsEntries[key].text != null)
            {
                statisticsEntries[key].text = MakeEntryText(key, text);
            }
        }

        /// <summary>
        /// Adds an unkeyed row from the same prefab without setting its text.
        /// </summary>
        protected void AddVerticalSpace()
        {
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/DeveloperTools/DeveloperStatisticsEntry.prefab").OnDone += (x) => {
                if (x.Asset == null)
                {
                    return;
                }

                TMP_Text entry = GameObject.Instantiate(x.Asset, _content.transform).GetComponent<TMP_Text>();
            };
        }

        /// <summary>
        /// For example, key "ID" and text "7" give "ID: 7".
        /// </summary>
        private string MakeEntryText(string key, string text)
        {
            return $"{key}: {text}";
        }
    }
}
