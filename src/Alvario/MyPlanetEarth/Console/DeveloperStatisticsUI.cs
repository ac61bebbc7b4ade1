/*
 * Developer statistics overlay that persists across scenes, starts hidden and is shown or hidden
 * with F10 or its close button. Three tab objects share one content container, and ToggleTab keeps
 * exactly one of them current by closing the old tab before setting up the new one. A coroutine
 * refreshes the current tab, waiting on WaitForTicks(1) between refreshes. Update advances the
 * shared cell info each frame while the panel is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.YieldInstructions;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperStatisticsUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject _contentRef;
        [SerializeField]
        private GameObject _scenarioButtonRef;
        [SerializeField]
        private GameObject _runtimeButtonRef;
        [SerializeField]
        private GameObject _gridButtonRef;
        [SerializeField]
        private GameObject _closeButtonRef;
        [SerializeField]
        private GameObject _tabContentRef;

        private DeveloperStatisticsScenarioTab _scenarioTab;
        private DeveloperStatisticsRuntimeTab _runtimeTab;
        private DeveloperStatisticsGridTab _gridTab;

        private DeveloperStatisticsTab _currentTab;

        private DeveloperStatisticsCellInfo _currentCellInfo;

        /// <summary>
        /// Each button listener is registered once here, and the runtime tab is opened by default.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);

            _contentRef.SetActive(false);

            _currentCellInfo = new DeveloperStatisticsCellInfo();

            _scenarioTab = new DeveloperStatisticsScenarioTab(_tabContentRef);
            _runtimeTab = new DeveloperStatisticsRuntimeTab(_tabContentRef);
            // The grid tab receives the same cell info instance that Update refreshes, so it
            // always sees the latest values.
            _gridTab = new DeveloperStatisticsGridTab(_tabContentRef, _currentCellInfo);

            _closeButtonRef.GetComponent<Button>().onClick.AddListener(() => { Toggle(); });
            _scenarioButtonRef.GetComponent<Button>().onClick.AddListener(() => { ToggleTab(_scenarioTab); });
            _runtimeButtonRef.GetComponent<Button>().onClick.AddListener(() => { ToggleTab(_runtimeTab); });
            _gridButtonRef.GetComponent<Button>().onClick.AddListener(() => { ToggleTab(_gridTab); });

            ToggleTab(_runtimeTab);
            StartCoroutine(UpdateTabContent());
        }

        private void Update()
        {
            if(UnityEngine.Input.GetKeyDown(KeyCode.F10))
            {
                Toggle();
            }

            // Cell info is only updated while the content panel is active.
            if(_contentRef.activeSelf)
            {
                _currentCellInfo.Update();
            }
        }

        public void Toggle()
        {
            // Flips the current visibility, so F10 and the close button both toggle.
            bool state = _contentRef.activeSelf == false;

            _contentRef.SetActive(state);
        }

        /// <summary>
        /// Selecting the tab that is already current closes it and sets it up again. A null tab
        /// leaves the current tab unchanged.
        /// </summary>
        private void ToggleTab(DeveloperStatisticsTab tab)
        {
            if(tab == null)
            {
                return;
            }

            if(_currentTab != null)
            {
                _currentTab.CloseTab();
            }

            _currentTab = tab;
            _currentTab.SetupTab();
        }

        /// <summary>
        /// The loop has no exit and runs for as long as the component's coroutines run.
        /// </summary>
        private IEnumerator UpdateTabContent()
        {
            // One wait instance is created here and reused on every iteration.
            WaitForTicks wait = new WaitForTicks(1);

            while(true)
            {
                if(_currentTab != null)
                {
                    _currentTab.UpdateTab();
                }

                yield return wait;
            }
        }
    }
}
