/*
 * Compares the application version with a minimum version from the loaded config and shows
 * InvalidVersionPopup when the application is older. The check runs once: immediately if the
 * configs are already loaded, otherwise when OnConfigsLoaded fires. Setting doCopyRightCheck to
 * false turns it off.
 */
using System;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager {
    public class CopyRightManager : MonoBehaviour {

        [Header("CopyRightManager Attributes")]
        [SerializeField]
        private bool doCopyRightCheck = true;
        
        private static CopyRightManager instance;

        public static CopyRightManager Instance { get { return instance; } }
        
        private void Awake() {
            if (instance == null) {
                instance = this;
                
                if(doCopyRightCheck)
                {
                    if (Config.Instance.IsLoaded)
                    {
                        DoCopyRightCheck();
                    }
                    else
                    {
                        // Removing the handler before adding it keeps at most one subscription.
                        Config.Instance.OnConfigsLoaded -= DoCopyRightCheck;
                        Config.Instance.OnConfigsLoaded += DoCopyRightCheck;
                    }
                }
                else
                {
                    Debug.Log("CopyRightCheck disabled");
                }
            } else {
                Destroy(this);
                return;
            }
        }

        private void DoCopyRightCheck()
        {
            // The handler unsubscribes itself, so a later config load does not repeat the check.
            Config.Instance.OnConfigsLoaded -= DoCopyRightCheck;
            
            // Both versions need at least three dot-separated integer parts, or int.Parse throws.
            // Only the first entry of the config list is used.
            string[] currentVersionNumbers = Application.version.Split('.');
            int currentYear = int.Parse(currentVersionNumbers[0]);
            int currentMonth = int.Parse(currentVersionNumbers[1]);
            int currentDay = int.Parse(currentVersionNumbers[2]);

            string[] minVersionNumbers = Config.Instance.GetConfigs<CopyRightTemplate>(ConfigFileType.CopyRight)[0].Version.Split('.');
            int minYear = int.Parse(minVersionNumbers[0]);
            int minMonth = int.Parse(minVersionNumbers[1]);
            int minDay = int.Parse(minVersionNumbers[2]);
            
            Debug.Log("CurrentVersion: " + currentYear + "." + currentMonth + "." + currentDay);
            
            //Is Current Version Bigger Than the minimum?
            bool isValidVersion = currentYear != minYear ? currentYear > minYear
                : currentMonth != minMonth ? currentMonth > minMonth
                : currentDay >= minDay;
            // Parts are compared from left to right, and the first part that differs decides;
            // equal versions pass. For example, 3.4.1 against a minimum of 3.2.9 passes on the
            // second part, while 3.2.8 fails on the third.
            if (isValidVersion)
            {
                Debug.Log("!!!Valid Version!!!");
            }
            else
            {
                Debug.LogError("THIS IS AN INVALID VERSION -> DOWNLOAD NEW "
                   + "MinVersion: " + Config.Instance.GetConfigs<CopyRightTemplate>(ConfigFileType.CopyRight)[0].Version);
                
                PopupManager.Instance.ShowPopup<InvalidVersionPopup>();
            }
        }
    }
}
