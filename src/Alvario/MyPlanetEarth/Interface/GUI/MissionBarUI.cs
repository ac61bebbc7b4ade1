/*
 * Keeps one UI bar per tracked mission under this object, stored in missionBars and keyed by
 * mission. Start waits until MissionManager has an active mission. It then shows a victory bar if
 * any active mission is a VictoryMission, adds a bar for each active CharacterMission, and
 * subscribes to mission events. A character mission loses its bar when it is declined or
 * completed. A victory bar is replaced when its mission completes, or when an
 * equal-or-higher-priority mission becomes uncompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class MissionBarUI : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField] private GameObject missionUIBar;
        [SerializeField] private GameObject victoryMissionUIBar;
        
        /// <summary>
        /// The victory mission whose bar was last created; it decides which completion and
        /// uncompletion events concern the bar on screen.
        /// </summary>
        private VictoryMission displayedVictoryMission = null;
        private Dictionary<Mission, GameObject> missionBars = new Dictionary<Mission, GameObject>();

        public Dictionary<Mission, GameObject> MissionBars
        {
            get { return missionBars; }
            set { missionBars = value; }
        }
        
        private MissionManager missionManager;

        public GameObject MissionUIBar
        {
            get { return missionUIBar; }
            set { missionUIBar = value; }
        }
        
        
        private IEnumerator Start()
        {
            missionManager = MissionManager.Instance;
            
            // Holds all setup until at least one mission is active, so no bar is built and no
            // event is subscribed before then.
            yield return new WaitUntil(() => missionManager.ActiveMissions.Count > 0);
            
            if (missionManager.ActiveMissions.Where(x => x is VictoryMission).Count() > 0)
            {
                StartCoroutine(SetupVictoryMissionUI());
            }

            if (missionManager.ActiveMissions.Where(x => x is CharacterMission).Count() > 0)
            {
                foreach (CharacterMission mission in missionManager.ActiveMissions.Where(x => x is CharacterMission))
                {
                    CreateMissionUI(mission, missionUIBar, false);
                }
            }

            // Subscribing happens only after the wait; OnDisable removes the same five handlers.
            missionManager.OnCharacterMissionAccepted += HandleCharacterMissionAccepted;
            
            missionManager.OnCharacterMissionDeclined += CheckCharacterMissions;
            
            missionManager.OnCharacterMissionCompleted += CheckCharacterMissions;

            missionManager.OnVictoryMissionCompleted += CheckVictoryMissionUIonCompleted;
            
            missionManager.OnVictoryMissionUnCompleted += CheckVictoryMissionUIonUnCompleted;
        }

        private void OnDisable()
        {
            missionManager.OnCharacterMissionAccepted -= HandleCharacterMissionAccepted;
            
            missionManager.OnCharacterMissionDeclined -= CheckCharacterMissions;
            
            missionManager.OnCharacterMissionCompleted -= CheckCharacterMissions;

            missionManager.OnVictoryMissionCompleted -= CheckVictoryMissionUIonCompleted;
            
            missionManager.OnVictoryMissionUnCompleted -= CheckVictoryMissionUIonUnCompleted;
        }

        private void HandleCharacterMissionAccepted(CharacterMission mission)
        {
            CreateMissionUI(mission, missionUIBar, false);
        }

        private IEnumerator SetupVictoryMissionUI()
        {
            // Waits two seconds before choosing which victory mission to show.
            yield return new WaitForSeconds(2);
            
            
            VictoryMission missionToDisplay = null;
            // Picks the uncompleted mission with the smallest configPriority. Because the test is
            // <=, ties go to the later mission in the list: priorities 3, 1, 1 pick the third.
            int priority = Int32.MaxValue;
            foreach (VictoryMission mission in missionManager.VictoryMissionList)
            {
                if (!mission.Completed && mission.configPriority <= priority)
                {
                    priority = mission.configPriority;
                    missionToDisplay = mission;
                }
            }

            if (missionToDisplay != null)
            {
                // A mission with no targets is logged and gets no bar; one whose first target is
                // null is skipped without a log.
                if (missionToDisplay.TargetName.Count == 0)
                {
                    Debug.Log("Victory Mission config for targets is wrong.");
                }
                else
                {
                    if (missionToDisplay != null && missionToDisplay.TargetName[0] != null)
                    {
                        displayedVictoryMission = missionToDisplay;
                        CreateMissionUI(missionToDisplay, victoryMissionUIBar, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only the completion of the mission on screen matters. Its bar slides away, and the next
        /// mission is chosen after that animation ends. The dictionary entry is removed at once,
        /// not when the animation finishes.
        /// </summary>
        private void CheckVictoryMissionUIonCompleted(VictoryMission mission)
        {
            if (displayedVictoryMission != null && mission == displayedVictoryMission 
                                                && missionBars.ContainsKey(mission))
            {
                MissionBar bar = GetMissionBar(mission);
                if (bar != null)
                { 
                    StartCoroutine(bar.DestroyAndSlide(() =>
                    {
                        StartCoroutine(SetupVictoryMissionUI());
                    }));
                    
                    missionBars.Remove(mission);
                }
            }
        }
        
        /// <summary>
        /// A mission whose configPriority is lower than or equal to the shown one's triggers
        /// reselection when it becomes uncompleted. For example, with priority 4 shown and priority
        /// 2 uncompleted, the bar is replaced, and the priority 2 mission is picked if it is the
        /// lowest uncompleted one.
        /// </summary>
        private void CheckVictoryMissionUIonUnCompleted(VictoryMission mission)
        {
            if (displayedVictoryMission != null && mission.configPriority <= displayedVictoryMission.configPriority
                                                && missionBars.ContainsKey(displayedVictoryMission))
            {
                MissionBar bar = GetMissionBar(displayedVictoryMission);
                if (bar != null)
                { 
                    StartCoroutine(bar.DestroyAndSlide(() =>
                    {
                        StartCoroutine(SetupVictoryMissionUI());
                    }));
                    
                    missionBars.Remove(displayedVictoryMission);
                }
            }
        }

        /// <summary>
        /// The indexer throws if the mission has no entry, so both callers check ContainsKey first.
        /// A destroyed bar object yields null.
        /// </summary>
        private MissionBar GetMissionBar(VictoryMission mission)
        {
            GameObject value = missionBars[mission];
            if (value != null)
            {
                return value.GetComponent<MissionBar>();
            }
            return null;
        }

        /// <summary>
        /// Victory bars are placed first among siblings. If the mission already has an entry, the
        /// new bar is still created and set up, but the dictionary keeps the old one.
        /// </summary>
        private void CreateMissionUI(Mission mission, GameObject missionBar, bool setFirst = false)
        {
            GameObject newMissionBar = Instantiate(missionBar, transform);
            if (setFirst)
            {
                newMissionBar.transform.SetAsFirstSibling();
            }

            if (!missionBars.ContainsKey(mission))
            {
                missionBars.Add(mission, newMissionBar);
            }
            newMissionBar.GetComponent<MissionBar>().Mission = mission;
            newMissionBar.GetComponent<MissionBar>().Setup();
        }
        
        /// <summary>
        /// Shared by the declined and completed events. The bar slides away and its entry is
        /// removed only while the bar object still exists.
        /// </summary>
        private void CheckCharacterMissions(Mission mission)
        {
            Mission missionToRemove = null;
            foreach (Mission missionInDict in missionBars.Keys)
            {
                if (missionInDict == mission)
                {
                    missionToRemove = missionInDict;
                }
            }

            if (missionToRemove != null)
            {
                if (missionBars[missionToRemove])
                {
                    StartCoroutine(missionBars[missionToRemove].GetComponent<MissionBar>().DestroyAndSlide(null));
                    missionBars.Remove(missionToRemove);
                }
            }
        }
    }
}
