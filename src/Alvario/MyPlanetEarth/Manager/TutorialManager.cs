/*
 * Runs a scripted, step-by-step tutorial as a Unity singleton. When the level finishes loading
 * with the matching scenario template, it builds a fixed list of sequences, each made of elements,
 * and walks them in one main coroutine. For each element the coroutine spawns highlights, attaches
 * click, toggle, placement, unpause or technology-unlock listeners that set the element's
 * Completed flag, and shows the influencer speech bubble. It then waits until that flag is set, or
 * a restart is requested, before it advances. The iterators and currentElement are shared state
 * that the listeners read, and many of them ignore calls for an element that is no longer current.
 * Restarting or jumping back clears the highlighters, resets completion, stops every coroutine on
 * this component and starts the main loop again at a chosen index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.GUI.CircleMenus;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Social;
using Alvario.MyPlanetEarth.Interface.Popups.Social.Helper;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Manager {
    /// <summary>
    /// Manages the Tutorial at scenario start.
    /// Uses Sequences consisting of Elements to guide the player through the tutorial.
    /// </summary>
    public class TutorialManager : MonoBehaviour {
        /// <summary>
        /// Prefabs assigned in the Inspector. The influencer icon is placed under the HUD tutorial
        /// button position, the UI glow is handed to HighlightingManager, and the building glow and
        /// hand are instantiated in world space by SpawnBuildingHighlighter.
        /// </summary>
        [Header("Prefabs")]
        [SerializeField]
        private GameObject tutorialInfluencerIconPrefab = null;
        [SerializeField]
        private GameObject tutorialBuildingHandPrefab = null;
        [SerializeField]
        private GameObject glowHighlightingPrefab = null;
        [SerializeField]
        private GameObject glowHighlightingBuildingPrefab = null;
        [SerializeField]
        private RuntimeAnimatorController bouncingAnimator = null;

        [Header("Runtime Values")]
        [SerializeField]
        private int elementIterator = 0;
        [SerializeField]
        private int sequenceIterator = 0;

        /// <summary>
        /// Holds the glow and hand objects created by SpawnBuildingHighlighter. Each coroutine
        /// removes its own pair when its element completes, and DestroyAllHighlighter removes
        /// whatever is left when a restart or jump stops those coroutines early.
        /// </summary>
        [SerializeField] private List<GameObject> highlighterList;
        
        /// <summary>
        /// Icon instantiated under the HUD's tutorial button position when the tutorial starts.
        /// </summary>
        private TutorialInfluencerIcon currentTutorialButtonObject = null;
        /// <summary>
        /// Starts empty and is replaced by the hard-coded list in StartTutorial. The main loop,
        /// RestartSequence and JumpToSequence all index into it.
        /// </summary>
        private List<TutorialSequence> tutorialSequences = new List<TutorialSequence>();
        /// <summary>
        /// The element the main loop is waiting on. Listeners compare their captured element
        /// against it to drop stale callbacks, and CompleteTutorialElement sets this element's
        /// Completed flag.
        /// </summary>
        private TutorialElement currentElement = null;
        private TutorialSequence currentSequence = null;
        /// <summary>
        /// Handle of the running main loop. It is reassigned on every restart and jump, while
        /// StopAllCoroutines is what actually ends the previous run.
        /// </summary>
        private Coroutine tutorialRoutine = null;
        /// <summary>
        /// Guards OnTutorialStarted so it fires once per run and not again when a restart or jump
        /// re-enters InitializeTutorial. It is cleared after the last sequence finishes.
        /// </summary>
        private bool startedTutorial = false;

        private static TutorialManager instance = null;
        /// <summary>
        /// The main loop's wait also ends when this is true, and the loop then restarts the current
        /// sequence. RestartSequence and JumpToSequence reset it to false.
        /// </summary>
        private bool isRestarting = false;

        /// <summary>
        /// Actions to listen for some stuff
        /// </summary>
        public Action OnTutorialStarted;
        /// <summary>
        /// Raised once, after the final element of the final sequence completes.
        /// </summary>
        public Action OnTutorialFinished;
        /// <summary>
        /// Raised every time the loop enters a sequence, including re-entry after a restart or a
        /// jump.
        /// </summary>
        public Action<TutorialSequence> OnNewTutorialSequence;
        /// <summary>
        /// Raised for each element before its highlights and listeners are set up, so subscribers
        /// see the element before any waiting begins.
        /// </summary>
        public Action<TutorialElement> OnNewTutorialElement;

        /// <summary>
        /// Instance Accessor for singleton.
        /// </summary>
        public static TutorialManager Instance {
            // The public setter lets any code replace the singleton reference.
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// Currend Element accessor.
        /// </summary>
        public TutorialElement CurrentElement {
            get { return currentElement; }
        }

        /// <summary>
        /// Current Sequence Accessor.
        /// </summary>
        public TutorialSequence CurrentSequence {
            get { return currentSequence; }
        }

        /// <summary>
        /// Iterator for steping inside one Sequence.
        /// </summary>
        public int ElementIterator {
            // Changing this while the main loop runs changes which element comes next, because the
            // loop only increments it after the current element completes.
            get { return elementIterator; }
            set { elementIterator = value; }
        }

        /// <summary>
        /// Iterator for Stepping through the sequences.
        /// </summary>
        public int SequenceIterator {
            get { return sequenceIterator; }
            set { sequenceIterator = value; }
        }

        /// <summary>
        /// Accessor for tutorialButtonObject.
        /// </summary>
        public TutorialInfluencerIcon CurrentTutorialButtonObject {
            get { return currentTutorialButtonObject; }
            set { currentTutorialButtonObject = value; }
        }

        /// <summary>
        /// Implementation of Singleton-Pattern neccessary.
        /// </summary>
        private void Awake() {
            // The first instance claims the singleton. Any later one destroys only this component,
            // not its GameObject.
            if (Instance == null) {
                Instance = this;
            } else {
                Destroy(this);
            }
        }

        /// <summary>
        /// Connects StartTutorial to LevelManager Events.
        /// </summary>
        private void Start() {
            // Runs in Start, so LevelManager.Instance must already exist by then. Nothing else
            // starts the tutorial; it begins only when OnFinishedLoading fires.
            LevelManager.Instance.OnFinishedLoading += StartTutorial;
        }

        /// <summary>
        /// Unsubscribing to LevelManager Events.
        /// </summary>
        private void OnDestroy() {
            // Also runs when this component destroys itself in Awake or StartTutorial, so the
            // subscription is always removed.
            LevelManager.Instance.OnFinishedLoading -= StartTutorial;
        }

        /// <summary>
        /// Start the tutorial with a given scenariotemplate.
        /// </summary>
        /// <param name="template">ScenarioTemplate with Id corresponding to the Step in the Tutorial.</param>
        private void StartTutorial(ScenariosTemplate template, bool newGame) {
            // With no template there is nothing to run, so the component removes itself and no
            // tutorial starts.
            if (template == null) {
                Destroy(this);
                return;
            }
            // Only a template whose Id is 6 runs the tutorial; any other Id destroys this
            // component. The newGame argument is not read.
            if (template.Id == 6) {
                // The sequences are built here, after loading, rather than at field
                // initialisation, because they reference live HUD objects.
                tutorialSequences = GetTutorialSequences();
                // The influencer icon is parented to the HUD's TutorialButtonPosition and kept in
                // CurrentTutorialButtonObject.
                CurrentTutorialButtonObject = Instantiate(tutorialInfluencerIconPrefab, Interface.GUI.HUD.Instance.TutorialButtonPosition)
                    .GetComponent<TutorialInfluencerIcon>();

                // Begins at sequence 0, element 0. Restarts later replace this handle with a new
                // run.
                tutorialRoutine = StartCoroutine(InitializeTutorial(0, 0));

                // Removes the MissionManager component while this tutorial runs.
                Destroy(MissionManager.Instance);
            } else {
                Destroy(this);
            }
        }

        /// <summary>
        /// Hard coded list of Sequences.
        /// </summary>
        /// <returns>List of Sequences for the new tutorial</returns>
        private List<TutorialSequence> GetTutorialSequences() {
            // Each element is completed by exactly the mechanism its set properties select in
            // InitializeTutorial. These include a highlighted HUD button click, a popup opening
            // (PopupBuildingType), a popup button, a category toggle, an item selection, a
            // technology unlock, a placement at BuildingToBuildPosition, a building unpausing, a
            // pin click, or the speech bubble. Order inside a sequence matters, because
            // StepsBackIfUserFails and the ItemName and TechnologyName steps rely on the popup
            // opened by an earlier element of the same sequence.
            List<TutorialSequence> tutorialSequences = new List<TutorialSequence>() {
                new TutorialSequence(
                    new TutorialElement("tutorialText1", 1, true)
                ),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText4", 1, true) {
                        // The energy display's parent gets a glow only; with
                        // NeedToClickHighlightedObject false no click listener is added, so
                        // something other than a click on it must complete the element.
                        HighlightObjects = new List<GameObject>() { HUD.Instance.EnergyDisplayer.transform.parent.gameObject},
                        NeedToClickHighlightedObject = false,
                        ShowTutorialHand = false,
                    }
                }),  
                new TutorialSequence(
                    new TutorialElement("tutorialText5", 1, true),
                    new TutorialElement("tutorialText5a", 1, true),
                    new TutorialElement("tutorialText5a", 1, false) {
                        HighlightObjects = new List<GameObject>() { HUD.Instance.RoadButton.gameObject }, 
                        NeedToClickHighlightedObject = true
                    },            
                    new TutorialElement("tutorialText5a", 1, false) {
                        BuildingToBuild = typeof(Road),
                        BuildingToBuildPosition = new Vector3(-100, 1, -50),
                        HighlightSize = 35,
                        CircleMenuButtonToHighlight = "placebutton"
                    },            
                    new TutorialElement("tutorialText5a", 1, false) {
                        BuildingToBuild = typeof(Road),
                        BuildingToBuildPosition = new Vector3(-110, 1, -50),
                        HighlightSize = 35,
                        CircleMenuButtonToHighlight = "placebutton"
                    },
                    new TutorialElement("tutorialText5a", 1, false) {
                        BuildingToBuild = typeof(Road),
                        BuildingToBuildPosition = new Vector3(-120, 1, -50),
                        HighlightSize = 35,
                        CircleMenuButtonToHighlight = "placebutton"
                    },
                    new TutorialElement("tutorialText5a", 1, false) {
                        BuildingToBuild = typeof(Road),
                        BuildingToBuildPosition = new Vector3(-130, 1, -50),
                        HighlightSize = 35,
                        CircleMenuButtonToHighlight = "placebutton"
                    },
                    new TutorialElement("tutorialText5a", 1, false) {
                        CircleMenuButtonToHighlight = "quitbutton",
                        NeedToClickHighlightedObject = true
                    },
                    new TutorialElement("tutorialText5a", 1, false) {
                        BuildingToUnpause = typeof(WoodcoalPowerPlant)
                    },
                    new TutorialElement("influencerWellDone", 1, true) {
                        ImageSuffix = "_happy"
                    }
                ),
                new TutorialSequence(
                    new TutorialElement("tutorialText6", 1, true),
                    new TutorialElement("tutorialText6", 1, false) {
                        BuildingToHighlight = typeof(WoodcoalPowerPlant),
                        HighlightSize = 70
                    }, new TutorialElement("tutorialText7", 1, true) {
                        PopupBuildingType = typeof(WoodcoalPowerPlant),
                        CategoryNumber = 1
                    }, new TutorialElement("tutorialText7", 1, true) {
                        PopupBuildingType = typeof(WoodcoalPowerPlant),
                        ShowTutorialHand = false,
                        TextfieldToHighlight = "amounttext"
                    }, new TutorialElement("tutorialText7", 1, true) {
                        PopupBuildingType = typeof(WoodcoalPowerPlant),
                        ShowTutorialHand = false,
                        TextfieldToHighlight = "timetext"
                    }, new TutorialElement("tutorialText7", 1, false) {
                        PopupBuildingType = typeof(WoodcoalPowerPlant),
                        PopupButtonName = "closebutton"
                    }, new TutorialElement("influencerWellDone", 1, true) {
                        ImageSuffix = "_happy"
                    }, new TutorialElement("tutorialText8", 1, true)
                ),
                new TutorialSequence(
                    new TutorialElement("tutorialText9", 1, true)
                ),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText10", 1, true),
                    new TutorialElement("tutorialText10", 1, false) {
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ShopButton.gameObject },
                        NeedToClickHighlightedObject = true
                    },
                    new TutorialElement("tutorialText11", 1, false) {
                        PopupBuildingType = typeof(ShopPopup),
                        CategoryNumber = 2
                    }, new TutorialElement("tutorialText11", 1, false) {
                        ItemName = "lumberjack"
                    }, new TutorialElement("tutorialText11", 1, false) {
                        PopupButtonName = "buybutton",
                        StepsBackIfUserFails = 2,
                        HighlightAnimationType = HighlightAnimationTypes.Button
                    }, new TutorialElement("tutorialText12", 1, false) {
                        CircleMenuButtonToHighlight = "placebutton",
                        RestartOnBuildingExit = true,
                        CameraSnapPosition = new Vector3(-120, 1, -30)
                    }, new TutorialElement("influencerWellDone", 1, true) {   
                        ImageSuffix = "_happy"
                    }
                }),
                new TutorialSequence(
                    new TutorialElement("tutorialText13", 1, true),
                    new TutorialElement("tutorialText13", 1, false) {
                        BuildingToHighlight = typeof(Lumberjack),
                        HighlightSize = 35
                    }, new TutorialElement("tutorialText14", 1, false) {
                        PopupBuildingType = typeof(Lumberjack),
                        CategoryNumber = 1
                    }, new TutorialElement ("tutorialText14", 1, false) {
                        PopupBuildingType = typeof(Lumberjack),
                        ItemName = "woodcoal"
                    }, new TutorialElement ("tutorialText14", 1, false) {
                        PopupBuildingType = typeof(Lumberjack),
                        PopupButtonName = "startbutton",
                        HighlightAnimationType = HighlightAnimationTypes.Button
                    }, new TutorialElement ("tutorialText14", 1, false) {
                        PopupBuildingType = typeof(Lumberjack),
                        PopupButtonName = "closebutton"
                    }, new TutorialElement ("influencerWellDone", 1, true) { 
                        ImageSuffix = "_happy"
                    }, new TutorialElement ("tutorialText15", 1, true)
                ),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText16", 1, true) { 
                        // Highlights the impact effect target without a click requirement. Because
                        // this is its own one-element sequence, a restart here replays only this
                        // text.
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ImpactEffectTarget.gameObject },
                        NeedToClickHighlightedObject = false,
                        ShowTutorialHand = false
                    }
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText17", 1, true) {
                        // Same target as the previous sequence, again in a one-element sequence
                        // with no click requirement.
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ImpactEffectTarget.gameObject },
                        NeedToClickHighlightedObject = false,
                        ShowTutorialHand = false
                    }
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText18", 1, true) {
                        // Third consecutive one-element sequence on the same impact effect target.
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ImpactEffectTarget.gameObject },
                        NeedToClickHighlightedObject = false,
                        ShowTutorialHand = false
                    }
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText19", 1, true),
                    new TutorialElement("tutorialText19", 1, false) {
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ShopButton.gameObject },
                        NeedToClickHighlightedObject = true
                    }, new TutorialElement("tutorialText20", 1, false) {
                        PopupBuildingType = typeof(ShopPopup),
                        CategoryNumber = 6
                    }, new TutorialElement("tutorialText20", 1, false) {
                        ItemName = "university"
                    }, new TutorialElement("tutorialText20", 1, false) {
                        PopupButtonName = "buybutton",
                        HighlightAnimationType = HighlightAnimationTypes.Button
                    }, new TutorialElement("tutorialText21", 1, false) {
                        BuildingToBuild = typeof(University),
                        RestartOnBuildingExit = true,
                        BuildingToBuildPosition = new Vector3 (5, 1, -15),
                        HighlightSize = 70
                    }, new TutorialElement("influencerWellDone", 1, true) {
                        ImageSuffix = "_happy"
                    }
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText22", 1, true),
                    new TutorialElement("tutorialText22", 1, false) {
                        BuildingToHighlight = typeof(University),
                        HighlightSize = 70
                    }, new TutorialElement("tutorialText23", 1, false) {
                        PopupBuildingType = typeof(UniversityPopup),
                        CategoryNumber = 3
                    }, new TutorialElement("tutorialText23", 1, false) {
                        TechnologyName = "tradinghall"
                    }, new TutorialElement("tutorialText23", 1, false) {
                        PopupBuildingType = typeof(UniversityPopup),
                        PopupButtonName = "closebutton"
                    }
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText24", 1, true),
                    new TutorialElement("tutorialText25", 1, true),
                    new TutorialElement("tutorialText25", 1, false) {
                        PinToHighlight =  typeof(PopulationNeedPin)
                    }, new TutorialElement("tutorialText26", 1, false) { 
                        PopupButtonName = "acceptbutton"
                    }, new TutorialElement("tutorialText27", 1, true) {
                        HighlightObjects = new List<GameObject>() { HUD.Instance.ImpactEffectTarget.gameObject, HUD.Instance.ImpactEffectTarget.gameObject},
                        NeedToClickHighlightedObject = false
                    }, new TutorialElement("tutorialText28", 1, true)
                }),
                new TutorialSequence(new TutorialElement[] {
                    new TutorialElement("tutorialText29", 1, true)
                })
            };

            // Returned to StartTutorial, which stores it in the field the main loop and the
            // restart methods index into.
            return tutorialSequences;
        }

        #region public methods

        /// <summary>
        /// This is the core of the tutorial to walk along the sequence and element lists.
        /// This coroutine needs to be passed to the MonoBehaviours StartCoroutine function to work properly.
        /// </summary>
        /// <param name="sequenceNumber">Number of the sequence to jump to.</param>
        /// <param name="elementNumber">Number of the element inside the sequence.</param>
        /// <param name="jumpToElement">Check if Jump can be done instantly.</param>
        /// <returns></returns>
        public IEnumerator InitializeTutorial(int sequenceNumber, int elementNumber, bool jumpToElement = false) {
            // Only the first entry raises OnTutorialStarted. Restarts and jumps call this
            // coroutine again with startedTutorial still true.
            if (!startedTutorial) {
                if (OnTutorialStarted != null) {
                    OnTutorialStarted();
                }

                startedTutorial = true;
            }

            // The loop resumes at the requested sequence, so a restart of sequence 5 runs
            // sequences 5 onward and never revisits 0 to 4.
            SequenceIterator = sequenceNumber;

            // The outer loop walks the sequences in order. Once SequenceIterator passes the last
            // one, the finish steps below run.
            while (SequenceIterator < tutorialSequences.Count) {
                currentSequence = tutorialSequences[SequenceIterator];

                if (OnNewTutorialSequence != null) {
                    OnNewTutorialSequence(currentSequence);
                }

                // The requested element index is honoured only for the first sequence entered and
                // then cleared. For example, a jump to (5, 2) starts sequence 5 at element 2, and
                // sequence 6 then starts at element 0.
                if (!jumpToElement) {
                    elementNumber = 0;
                }
                else {
                    jumpToElement = false;
                }

                ElementIterator = elementNumber;

                // The count is re-read on every pass through the inner loop.
                while (ElementIterator < tutorialSequences[SequenceIterator].TutorialElements.Count) {
                    // currentElement is assigned before any listener is attached, so the element
                    // checks inside those listeners compare against this element.
                    currentElement = tutorialSequences[SequenceIterator].TutorialElements[ElementIterator];

                    if (OnNewTutorialElement != null) {
                        OnNewTutorialElement(currentElement);
                    }

                    // Needed to acces the tutorial element currently used in lambda
                    var tmpElement = currentElement;
                    // Glow only, with no click listener. Completion for such elements comes from
                    // the speech bubble or another property set on the element.
                    if (currentElement.HighlightObjects != null && !currentElement.NeedToClickHighlightedObject) {
                        foreach (var tmpGo in currentElement.HighlightObjects) {
                            StartCoroutine(SpawnUIHighlighter(tmpGo.transform, glowHighlightingPrefab, HighlightAnimationTypes.Default));
                        }
                    }

                        //same as above, but also adding events on click to the button and wait, so the player has to
                        //click the button in order to complete the tutorial element
                    if (currentElement.HighlightObjects != null && currentElement.NeedToClickHighlightedObject) {
                        // Each highlighted object gets a glow. Only objects carrying a Button also
                        // get a listener, and ClickCallback completes only the element captured
                        // here, and only while it is still current.
                        foreach (var tmpGo in currentElement.HighlightObjects) {
                            StartCoroutine(SpawnUIHighlighter(tmpGo.transform, glowHighlightingPrefab, HighlightAnimationTypes.Default));
                            var tmpButton = tmpGo.GetComponent<Button>();
                            if (tmpButton != null) {
                                tmpButton.onClick.AddListener(() => ClickCallback(tmpElement, true));
                            }
                        }
                    }

                    #region open popup/ wait till window is open
                    if (currentElement.PopupBuildingType != null) {
                        // Waits until a popup is open and the first active popup matches
                        // PopupBuildingType. CheckPopup returns false once the element is no
                        // longer current, so only popup index 0 is ever inspected.
                        yield return new WaitUntil(() => PopupManager.Instance.ActivePopups.Count > 0 && CheckPopup(PopupManager.Instance.ActivePopups[0], currentElement));
                    }
                    
                    if (currentElement.PopupButtonName != null) {
                        // Any open popup satisfies this wait. The button is then looked up on the
                        // first active popup.
                        yield return new WaitUntil(() => PopupManager.Instance.ActivePopups.Count > 0);
                        FindAndHighlightButton(PopupManager.Instance.ActivePopups[0], tmpElement);
                    }

                    if (currentElement.CategoryNumber > 0) {
                        // CategoryNumber is 1-based, and 0 means no category step. It reads
                        // ActivePopups[0] without waiting; every element in the list with a
                        // CategoryNumber also sets PopupBuildingType, so the wait above has
                        // already seen a popup open.
                        StartCoroutine(FindAndHighlightCategory(PopupManager.Instance.ActivePopups[0], tmpElement));
                    }

                    if (currentElement.ItemName != null) {
                        // Item and technology elements in the list set no PopupBuildingType. They
                        // read the popup that the previous element of the sequence left open.
                        StartCoroutine(FindAndHighlightItem(PopupManager.Instance.ActivePopups[0], tmpElement));
                    }

                    if (currentElement.TechnologyName != null) {
                        FindAndHighlightTechnology(PopupManager.Instance.ActivePopups[0], tmpElement);
                    }
                    #endregion

                    if (currentElement.BuildingToHighlight != null) {
                        StartCoroutine(FindAndHighlightBuilding(tmpElement));
                    }

                    // If no circle menu is showing yet, highlighting is deferred to the next
                    // OnShowingMenu. Otherwise the button in the current menu is highlighted right
                    // away.
                    if (currentElement.CircleMenuButtonToHighlight != null) {
                        if (CircleMenuManager.Instance.CurrentDisplayedMenu == null) {
                            CircleMenuManager.Instance.OnShowingMenu -= x => StartCoroutine(FindAndHighlightCircleMenuButton(tmpElement));
                            CircleMenuManager.Instance.OnShowingMenu += x => StartCoroutine(FindAndHighlightCircleMenuButton(tmpElement));
                        }
                        else {
                            StartCoroutine(FindAndHighlightCircleMenuButton(tmpElement));
                        }

                        if (tmpElement.RestartOnBuildingExit) {
                            // Removing the same method group before adding it keeps at most one
                            // RestartOnLeavingBuildingMenu subscription, since method-group
                            // delegates on the same instance compare equal.
                            CircleMenuManager.Instance.OnShowingMenu -= RestartOnLeavingBuildingMenu;
                            CircleMenuManager.Instance.OnShowingMenu += RestartOnLeavingBuildingMenu;
                        }
                    }

                    if (currentElement.BuildingToBuild != null) { 
                        // Puts a glow and pointing hand at the target world position, with
                        // HighlightSize used as the particle start size. For example, the first
                        // road element marks (-100, 1, -50) with size 35.
                        StartCoroutine(SpawnBuildingHighlighter(tmpElement.BuildingToBuildPosition, glowHighlightingBuildingPrefab, tmpElement.HighlightSize));

                        // Camera snapping and the placement check need the building movement menu.
                        // They attach to the next menu shown, or run now if one is already
                        // displayed.
                        if (CircleMenuManager.Instance.CurrentDisplayedMenu == null) {
                            CircleMenuManager.Instance.OnShowingMenu -= x => StartCoroutine(FixateCameraToBuildingpoint(x));
                            CircleMenuManager.Instance.OnShowingMenu -= x => StartCoroutine(CheckForBuildingToBuilt(x, tmpElement));
                            CircleMenuManager.Instance.OnShowingMenu += x => StartCoroutine(FixateCameraToBuildingpoint(x));
                            CircleMenuManager.Instance.OnShowingMenu += x => StartCoroutine(CheckForBuildingToBuilt(x, tmpElement));
                        }
                        else {
                            StartCoroutine(FixateCameraToBuildingpoint(CircleMenuManager.Instance.CurrentDisplayedMenu));
                            StartCoroutine(CheckForBuildingToBuilt(CircleMenuManager.Instance.CurrentDisplayedMenu, tmpElement));
                        }

                        if (tmpElement.RestartOnBuildingExit) {
                            CircleMenuManager.Instance.OnShowingMenu -= RestartOnLeavingBuildingMenu;
                            CircleMenuManager.Instance.OnShowingMenu += RestartOnLeavingBuildingMenu;
                        }
                    }

                    if (currentElement.BuildingToUnpause != null) {
                        // For the element that sets WoodcoalPowerPlant as BuildingToUnpause,
                        // completion comes when that plant's PauseState reaches 0.
                        StartCoroutine(CheckForBuildingUnPaused(tmpElement));
                    }

                    if (currentElement.PinToHighlight != null) {
                        FindAndHighlightPin(tmpElement);
                    }

                    #region instantiate Influencer
                    if (currentElement.TranslationKey != null) {
                        // The speech-bubble callback completes the element only when
                        // NeedToClickSpeechbubble is true, and the inverse flag is passed as the
                        // third argument. When the bubble is not the trigger, another listener
                        // must set Completed.
                        StartCoroutine(InfluencerManager.Instance.SpawnInfluencerUI(tmpElement, () => CompleteTutorialElement(tmpElement.NeedToClickSpeechbubble), !tmpElement.NeedToClickSpeechbubble, tmpElement.ImageSuffix));
                    }

                    #endregion

                    // The single point where the loop waits for an element. The lambda re-reads
                    // the currentElement field each frame, so a jump that swaps the current
                    // element is also observed here.
                    yield return new WaitUntil(() => currentElement.Completed || isRestarting);

                    if (isRestarting) {
                        // Hands off to RestartSequence, which stops the coroutines and starts a
                        // fresh run of this loop at element 0 of the current sequence.
                        RestartSequence();
                    }
                    // Reached after the element completed, so the next element of the same
                    // sequence becomes current.
                    ++ElementIterator;
                }
                ++SequenceIterator;
            }
            // Reached only after every sequence from the starting index onward has finished.
            Debug.Log("tutorial finished");
            if (OnTutorialFinished != null) {
                OnTutorialFinished();
            }
            // Cleared so a later call to InitializeTutorial raises OnTutorialStarted again.
            startedTutorial = false;
            InfluencerManager.Instance.DestroyCurrentInfluencerUI();
        }

        #endregion
        /// <summary>
        /// Returns false for a stale element. It returns true when the popup's own type equals
        /// PopupBuildingType (ShopPopup, UniversityPopup in the list), or when a public property
        /// named "building" in any letter case holds an object of exactly that type
        /// (WoodcoalPowerPlant, Lumberjack). The comparison is exact, so subclasses do not match.
        /// </summary>
        private bool CheckPopup(BasePopup popup, TutorialElement element) {
            if (element != currentElement) {
                return false;
            }

            // The popup-type check sits inside the loop, so it is evaluated only when the popup
            // exposes at least one public instance property.
            PropertyInfo[] properties = popup.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (PropertyInfo property in properties) {
                if (popup.GetType() == element.PopupBuildingType) {
                    return true;
                }

                if (property.Name.ToLower() == "building" && property.GetValue(popup).GetType() == element.PopupBuildingType) {
                    return true;
                }
            }

            return false;
        }
        #region ListenerFunctions
        /// <summary>
        /// For a building movement menu, quitting it calls RestartSequence, so leaving placement
        /// sends the player back to element 0 of the current sequence.
        /// </summary>
        private void RestartOnLeavingBuildingMenu(Interface.GUI.CircleMenus.BaseCircleMenu menu) {
            if (menu is BuildingMovementCircleMenu) {
                BuildingMovementCircleMenu buildingMenu = (BuildingMovementCircleMenu)menu;
                buildingMenu.OnQuit -= () => { RestartSequence(); };
                buildingMenu.OnQuit += () => { RestartSequence(); };
            }
        }

        /// <summary>
        /// fixates the camera to the building
        /// </summary>
        /// <param name="menu"> the buildingcirclemenu </param>
        /// <returns>yield</returns>
        private IEnumerator FixateCameraToBuildingpoint(Interface.GUI.CircleMenus.BaseCircleMenu menu) {
            // Acts only on building movement menus. It moves the camera's parent in x and z while
            // keeping its height, using CameraSnapPosition unless it equals Vector3.zero, which is
            // treated as unset. For example, the first road element has no snap position, so the
            // camera parent goes to x = -100, z = -50.
            if (menu is BuildingMovementCircleMenu) {
                if (CurrentElement.CameraSnapPosition != Vector3.zero) {
                    GameManager.Instance.Camera.transform.parent.position = new Vector3(
                        CurrentElement.CameraSnapPosition.x,
                        GameManager.Instance.Camera.transform.parent.position.y,
                        CurrentElement.CameraSnapPosition.z
                    );                    
                }
                else {
                    GameManager.Instance.Camera.transform.parent.position = new Vector3(
                        CurrentElement.BuildingToBuildPosition.x,
                        GameManager.Instance.Camera.transform.parent.position.y,
                        CurrentElement.BuildingToBuildPosition.z
                    );
                }

                // Waits for the menu canvas and then moves the canvas's parent, the building being
                // placed, to BuildingToBuildPosition, putting it on the spot that CheckPosition
                // compares against. It reads CurrentElement at that moment, not the element active
                // when the menu was shown.
                yield return new WaitUntil(() => (CircleMenuManager.Instance.CircleMenuCanvas != null));
                (CircleMenuManager.Instance.CircleMenuCanvas.transform.parent).gameObject.transform.localPosition = CurrentElement.BuildingToBuildPosition;
            }
        }

        /// <summary>
        /// highlights the place where the building should be built and checks if the building is built
        /// if it is built at the highlightposition then the next tutorialelement is finished
        /// </summary>
        /// <param name="menu">the buildingcirclemenu</param>
        /// <param name="element">the current tutorialelement</param>
        /// <returns>yield</returns>
        private IEnumerator CheckForBuildingToBuilt(Interface.GUI.CircleMenus.BaseCircleMenu menu, TutorialElement element) {
            if (element != currentElement) {
                yield return null;
            }
            // The circle menu canvas is parented under the Placeable being moved, so its parent is
            // the building to check.
            yield return new WaitUntil(() => CircleMenuManager.Instance.CircleMenuCanvas != null);
            Placeable building = (CircleMenuManager.Instance.CircleMenuCanvas.transform.parent).gameObject.GetComponent<Placeable>();

            // The exact building type must match BuildingToBuild. Every listener on the place
            // button is replaced by CheckPosition, so the menu's own place handler no longer runs
            // and placement happens only through the tutorial check.
            if (menu is BuildingMovementCircleMenu && building.GetType() == element.BuildingToBuild) {
                menu.GetComponent<BuildingMovementCircleMenu>().PlaceButton.onClick.RemoveAllListeners();
                menu.GetComponent<BuildingMovementCircleMenu>().PlaceButton.onClick.AddListener(() => { CheckPosition(building, element, menu); });
            }
        }

        /// <summary>
        /// Ignores stale elements. It compares only x and z with exact float equality and ignores
        /// y. For example, a road at (-110, 3, -50) matches a target of (-110, 1, -50). On a match
        /// it calls TryPlace by name through SendMessage on the building's GameObject, then
        /// completes the element.
        /// </summary>
        private void CheckPosition(Placeable building, TutorialElement element, BaseCircleMenu menu) {
            if (element != CurrentElement) {
                return;
            }

            if (building.transform.position.x == element.BuildingToBuildPosition.x && building.transform.position.z == element.BuildingToBuildPosition.z) {
                building.SendMessage("TryPlace");
                CompleteTutorialElement(true);
            }
        }

        /// <summary>
        /// after the popup is opened the tutorial manager finds the element with the name and highlightes it
        /// </summary>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        private void FindAndHighlightButton(BasePopup popup, TutorialElement element) {
            // The button is looked up first as a public property whose name matches
            // PopupButtonName in any case. If no property matches, it is found by a breadth-first
            // search of the popup's transform tree by GameObject name.
            PropertyInfo[] propertyInfos = popup.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo propertyInfo = propertyInfos.Where(x => x.Name.ToLower() == element.PopupButtonName.ToLower()).FirstOrDefault();

            // Adds category listeners that jump back StepsBackIfUserFails elements. For example,
            // in sequence 5 the buy-button element is index 4 with 2 steps back, so any category
            // toggle change while it is current jumps to element 2, the category step.
            CategorySequenceJumper(propertyInfos, popup, element, element.StepsBackIfUserFails);
            // Reads the element just before this one, and every PopupButtonName element in the
            // list sits at index 1 or later. After the lumberjack item step, the item buttons also
            // get jump-back listeners.
            if (!string.IsNullOrEmpty(tutorialSequences[SequenceIterator].TutorialElements[ElementIterator-1].ItemName)) {
                StartCoroutine(ItemSequenceJumper(propertyInfos, popup, element, element.StepsBackIfUserFails));
            }
            
            Button button;
            if (propertyInfo != null) {
                button = (Button)propertyInfo.GetValue(popup);
            }
            else {
                button = FindDeepChild(popup.transform, element.PopupButtonName.ToLower()).gameObject.GetComponent<Button>();
            }

            // Glows with the element's own animation type. A click completes the element only
            // while it is still current.
            StartCoroutine(SpawnUIHighlighter(button.transform, glowHighlightingPrefab, element.HighlightAnimationType));
            button.onClick.AddListener(() => ClickCallback(element, true));
        }

        /// <summary>
        /// after the popup is opened the tutorial manager finds the with the number specified category from the element and highlights it
        /// </summary>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        /// <returns></returns>
        private IEnumerator FindAndHighlightCategory(BasePopup popup, TutorialElement element) {
            if (element != currentElement) {
                yield return null;
            }
            // Waits 0.1 seconds of scaled game time before reading the popup's toggle group.
            yield return new WaitForSeconds(0.1f);
            PropertyInfo[] propertyInfos = popup.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo propertyInfo = null;

            // Accepts any of three property names for the category group. If several exist, the
            // last one found wins.
            foreach (PropertyInfo p in propertyInfos) {
                if (p.Name.ToLower() == "itemcategories" || p.Name.ToLower() == "categories" || p.Name.ToLower() == "toggles") {
                    propertyInfo = p;
                }
            }

            if (propertyInfo != null) {
                // Converts the 1-based CategoryNumber to a child index, so CategoryNumber 2
                // selects child 1 of the toggle group.
                Toggle button = ((ToggleGroup)propertyInfo.GetValue(popup)).transform.GetChild(element.CategoryNumber - 1).GetComponent<Toggle>();
                StartCoroutine(SpawnUIHighlighter(button.transform, glowHighlightingPrefab, HighlightAnimationTypes.Default));

                // A toggle that is already on completes the element at once, because
                // onValueChanged fires only on a change. Otherwise any change, on or off,
                // completes it.
                if (button.isOn) {
                    ClickCallback(element, true);
                }
                else {
                    button.onValueChanged.AddListener(x => ClickCallback(element, true));
                }
            }
            else { 
                Debug.LogError("Category Property not found.");
            }
        }

        /// <summary>
        /// after the popup is opened the tutorial manager finds the with the name specified item from the element and highlights it
        /// </summary>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        private IEnumerator FindAndHighlightItem(BasePopup popup, TutorialElement element) {
            // Attaches the category jump-back listeners, then finds the popup's "content" layout.
            // It highlights the child whose ShopItem or BaseItemDisplayer template name matches
            // ItemName in any case, and completes the element once that child reports Selected.
            PropertyInfo[] propertyInfos = popup.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            CategorySequenceJumper(propertyInfos, popup, element, element.StepsBackIfUserFails);

            foreach (PropertyInfo p in propertyInfos) {
                // Properties marked Obsolete are skipped, so their getters are never invoked.
                if (!p.IsDefined(typeof(ObsoleteAttribute), true)) {
                    if (!string.IsNullOrEmpty(element.ItemName) && p.Name.ToLower() == "content") {
                        LayoutGroup content = (LayoutGroup)p.GetValue(popup);
                        // The item list may still be empty when the popup opens, so the scan waits
                        // until the layout has at least one child.
                        yield return new WaitUntil(() => content.transform.childCount > 0);
                        foreach (Transform child in content.transform) {
                            if (child.GetComponent<ShopItem>() != null) {
                                if (child.GetComponent<ShopItem>().Template.Name.ToLower() == element.ItemName.ToLower() )
                                {
                                    StartCoroutine(SpawnUIHighlighter(child.transform, glowHighlightingPrefab, HighlightAnimationTypes.Square));
                                    // The coroutine pauses inside the child loop here, so children
                                    // after the matching item are not examined until it is
                                    // selected.
                                    yield return new WaitUntil(()=>(child.GetComponent<ShopItem>().Selected));
                                    CompleteTutorialElement(true);
                                } 
                            }
                            else if (child.GetComponent<BaseItemDisplayer>() != null) {
                                if (child.GetComponent<BaseItemDisplayer>().Template.Name.ToLower() == element.ItemName.ToLower()) {
                                    StartCoroutine(SpawnUIHighlighter(child.transform, glowHighlightingPrefab, HighlightAnimationTypes.Square));
                                    yield return new WaitUntil(()=>(child.GetComponent<BaseItemDisplayer>().Selected));
                                    CompleteTutorialElement(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// after the popup is opened the tutorial manager finds the with the name specified technology from the element and highlights it
        /// </summary>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        private void FindAndHighlightTechnology(BasePopup popup, TutorialElement element) {
            // Runs synchronously, with no wait for content. It reads the popup's "skillsteps"
            // list, highlights each TechnologyDisplayer whose template name equals TechnologyName
            // in any case, and listens for that technology being unlocked.
            PropertyInfo[] propertyInfos = popup.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            CategorySequenceJumper(propertyInfos, popup, element, element.StepsBackIfUserFails);
            foreach (PropertyInfo p in propertyInfos) {
                if (!p.IsDefined(typeof(ObsoleteAttribute), true)) {
                    if (p.Name.ToLower() == "skillsteps") {
                        List<SkillStep> skillsteps = (List<SkillStep>)p.GetValue(popup);
                        if (skillsteps != null) {
                            foreach (SkillStep step in skillsteps) {
                                foreach (TechnologyDisplayer technologyDisplayer in step.TechnologyDisplayers) {
                                    if (technologyDisplayer.TechnologyTemplate.Name.ToLower() == element.TechnologyName.ToLower()) {
                                        StartCoroutine(SpawnUIHighlighter(technologyDisplayer.transform, glowHighlightingPrefab, HighlightAnimationTypes.Default));
                                        // The subscription stays on OnTechnologyUnlocked, and
                                        // CheckTechnologyUnlocked filters each unlock by name and
                                        // by whether this element is still current.
                                        GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += template => CheckTechnologyUnlocked(template, element);
                                    }
                                }
                            }
                        }
                        else {
                            Debug.LogError("Could not find skillsteps for tutorial.");
                        }
                    }
                }
            }
        }

        private void FindAndHighlightPin(TutorialElement element) {
            // Takes the first registered pin whose exact type equals PinToHighlight and casts it
            // to PopulationNeedPin.
            PopulationNeedPin pin = (PopulationNeedPin)  PinManager.Instance.RegisteredPins.Where(tmpPin => tmpPin.GetType() == element.PinToHighlight).FirstOrDefault();
            
            if (pin != null) {
                PropertyInfo[] propertyInfos = pin.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                // Prefers the pin's "button" property and falls back to "solvablebutton" when that
                // property's value is null.
                PropertyInfo buttonInfo = propertyInfos.Where(x => x.Name.ToLower() == "button").FirstOrDefault();

                if (buttonInfo.GetValue(pin) == null) {
                    buttonInfo = propertyInfos.Where(x => x.Name.ToLower() == "solvablebutton").FirstOrDefault();
                }

                Button button = (Button)buttonInfo.GetValue(pin);
                // Uses the world-space glow-and-hand highlighter with size 32, parented to the pin
                // button, instead of the UI highlighter.
                StartCoroutine(SpawnBuildingHighlighter(button.transform, glowHighlightingBuildingPrefab, 32));
                button.onClick.AddListener(() => ClickCallback(element, true));
            }

            else {
                // Logs the wanted pin type when no registered pin of that type exists, and the
                // element then gets no click listener from this method.
                Debug.LogError("No needed Pin found for Tutorial. Wanted: " + element.PinToHighlight, pin);
            }
        }

        /// <summary>
        /// adds a listener on every category with the jump back sequence function of the tutorial manager
        /// </summary>
        /// <param name="propertyInfos">the propertyinfos of the popup</param>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        /// <param name="jumpBackElements">the number of elements that the tutorial should jump back when clicked on the category</param>
        private void CategorySequenceJumper(PropertyInfo[] propertyInfos, BasePopup popup, TutorialElement element, int jumpBackElements) {
            // Every toggle in the popup's category group gets a listener. On any value change it
            // jumps back jumpBackElements from the ElementIterator value read at the moment of the
            // change. JumpToSequence ignores the call unless the captured element is still
            // current.
            foreach (PropertyInfo p in propertyInfos) {
                if (!p.IsDefined(typeof(ObsoleteAttribute), true)) {

                    if (p.Name.ToLower() == "itemcategories" || p.Name.ToLower() == "categories" || p.Name.ToLower() == "toggles") {
                        foreach (Transform child in ((ToggleGroup)p.GetValue(popup)).transform)
                            child.gameObject.GetComponent<Toggle>().onValueChanged.AddListener(x => {
                                // With a jump-back of 2 at element 4 this becomes a jump to
                                // element 2 of the same sequence. With 0 it replays the current
                                // element.
                                JumpToSequence(element, SequenceIterator, ElementIterator - jumpBackElements);
                            });
                    }
                }
            }
        }

        /// <summary>
        /// adds a listener on every item with the jump back sequence function of the tutorial manager
        /// </summary>
        /// <param name="propertyInfos">the propertyinfos of the popup</param>
        /// <param name="popup">the current popup</param>
        /// <param name="element">the current element</param>
        /// <param name="jumpBackElements">the number of elements that the tutorial should jump back when clicked on an item</param>
        private IEnumerator ItemSequenceJumper(PropertyInfo[] propertyInfos, BasePopup popup, TutorialElement element, int jumpBackElements) {
            // Like CategorySequenceJumper but for the item buttons in the popup's "content"
            // layout. It waits for the layout to fill, then attaches the jump-back call to the
            // first Button under each ShopItem or BaseItemDisplayer child.
            foreach (PropertyInfo p in propertyInfos) {
                if (!p.IsDefined(typeof(ObsoleteAttribute), true)) {
                    if (p.Name.ToLower() == "content") {
                        LayoutGroup content = (LayoutGroup)p.GetValue(popup);
                        yield return new WaitUntil(() => content.transform.childCount > 0);
                        foreach (Transform child in content.transform)  {
                            if (child.GetComponent<ShopItem>() != null) {
                                Button button = child.GetComponentInChildren<Button>();
                                if (button != null) {
                                    button.onClick.RemoveListener(()=>JumpToSequence(element, SequenceIterator, ElementIterator - jumpBackElements));
                                    button.onClick.AddListener(() => JumpToSequence(element, SequenceIterator, ElementIterator - jumpBackElements));
                                }
                            }
                            else if (child.GetComponent<BaseItemDisplayer>() != null) {
                                Button button = child.GetComponentInChildren<Button>();
                                if (button != null) {
                                    button.onClick.RemoveListener(()=>JumpToSequence(element, SequenceIterator, ElementIterator - jumpBackElements));
                                    button.onClick.AddListener(() => JumpToSequence(element, SequenceIterator, ElementIterator - jumpBackElements));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// is invoked when a building is built
        /// </summary>
        /// <param name="building">the built building</param>
        /// <param name="element">the current element</param>
        private void CheckForBuildingBuilt(Building building, TutorialElement element) {
            // Completes the element when a building of exactly BuildingToBuild's type stands at
            // the target x and z, compared with exact float equality.
            if (building.GetType() == element.BuildingToBuild) {
                if (building.gameObject.transform.position.x == element.BuildingToBuildPosition.x && building.gameObject.transform.position.z == element.BuildingToBuildPosition.z) {
                    CompleteTutorialElement(true);
                    BuildingManager.Instance.OnBuildingRegistered -= x => CheckForBuildingBuilt(building, element);
                }
            }
        }

        /// <summary>
        /// is invoked when a building is changed from being paused to not being paused
        /// </summary>
        /// <param name="element">the current element</param>
        /// <returns>yield</returns>
        private IEnumerator CheckForBuildingUnPaused(TutorialElement element) {
            // Takes the first building of exactly BuildingToUnpause's type, and completes the
            // element once its PauseState reads 0.
            var building = BuildingManager.Instance.GetBuildings().Where(x => x.GetType() == element.BuildingToUnpause).FirstOrDefault();
            yield return new WaitUntil(() => building.PauseState == 0);
            CompleteTutorialElement(true);
        }

        private IEnumerator FindAndHighlightBuilding(TutorialElement element) {
            yield return null;
        }

        /// <summary>
        /// takes the current circlemenu thus also has the same functionality as buildingcirclemenu and highlights the chosen button with the tutorial function
        /// </summary>
        /// <param name="element">the current element</param>
        /// <returns>yield</returns>
        private IEnumerator FindAndHighlightCircleMenuButton(TutorialElement element) {
            if (element != currentElement) {
                yield return null;
            }
            // Waits while the displayed menu is absent or of another type. Only a
            // BuildingMovementCircleMenu lets the highlighting continue.
            yield return new WaitUntil(() => CircleMenuManager.Instance.CurrentDisplayedMenu as BuildingMovementCircleMenu != null);
            BuildingMovementCircleMenu menu = (BuildingMovementCircleMenu)CircleMenuManager.Instance.CurrentDisplayedMenu;

            if (menu != null) {
                PropertyInfo[] propertyInfos = menu.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                // The button is found as a public property whose name matches
                // CircleMenuButtonToHighlight in any case. For example, "placebutton" matches the
                // menu's PlaceButton property.
                PropertyInfo propertyInfo = propertyInfos.Where(x => x.Name.ToLower() == element.CircleMenuButtonToHighlight.ToLower()).FirstOrDefault();
                Button button;

                if (propertyInfo != null) {
                    button = (Button)propertyInfo.GetValue(menu);
                }
                else {
                    button = FindDeepChild(menu.transform, element.PopupButtonName.ToLower()).gameObject.GetComponent<Button>();
                }
                // Passes 0.1 as the highlight scale, so this glow is spawned much smaller than the
                // default of 1.
                StartCoroutine(SpawnUIHighlighter(button.transform, glowHighlightingPrefab, HighlightAnimationTypes.Default, 0.1f));
                // Clicking the highlighted circle-menu button completes the element while it is
                // still current.
                button.onClick.AddListener(() => ClickCallback(element, true));
            }
            else {
                Debug.LogError("Menu not found. ");
            }
        }

        /// <summary>
        /// cgecks if technology has already been unlocked
        /// </summary>
        /// <param name="template">the template of the unlocked technology</param>
        /// <param name="element">the current element</param>
        private void CheckTechnologyUnlocked(TechnologiesTemplate template, TutorialElement element) {
            // Completes only when the unlocked technology's name matches in any case and the
            // element is still the current one.
            if (template.Name.ToLower() == element.TechnologyName.ToLower() && element == currentElement) {
                CompleteTutorialElement(true);
            }
        }

        /// <summary>
        /// Breadth-first search that starts with aParent itself and compares names
        /// case-insensitively. It returns the shallowest match, or null when nothing matches. For
        /// example, a popup whose second child holds "CloseButton" is matched by "closebutton"
        /// after the popup and its first child are checked.
        /// </summary>
        public Transform FindDeepChild(Transform aParent, string aName) {
            var pending = new Queue<Transform>();
            pending.Enqueue(aParent);
            while (pending.Count > 0) {
                var candidate = pending.Dequeue();
                if (candidate.name.ToLower() == aName.ToLower()) {
                    return candidate;
                }
                foreach (Transform child in candidate) {
                    pending.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// removes listener after it is invoked to prevent stacking and duplicate finishing funtion calls
        /// </summary>
        /// <param name="button">the current button</param>
        private void FinishElementOnButtonClick(Button button) {
            CompleteTutorialElement();
            button.onClick.RemoveListener(() => { FinishElementOnButtonClick(button); });
        }
        #endregion

        #region methods to control the flow

        /// <summary>
        /// restartes the current sequence if the given element is the current one
        /// </summary>
        private void RestartSequenceOnClose(BasePopup popup, TutorialElement element) {
            // Restarts the current sequence only when the given element is still current, so a
            // stale popup close does nothing.
            if (element == currentElement) {
                RestartSequence();
            }
        }

        /// <summary>
        /// restartes the current sequence 
        /// </summary>
        public void RestartSequence() {
            // Highlighters are destroyed before StopAllCoroutines because the stopped highlighter
            // coroutines never reach their own cleanup after their wait.
            DestroyAllHighlighter();
            isRestarting = false;

            // Completion flags of this sequence are reset from element 0 so the loop's wait does
            // not pass immediately on re-entry.
            tutorialSequences[SequenceIterator].UncompleteElements(0);

            // Stops every coroutine on this component, including the main loop and all listener
            // and highlighter coroutines, before a fresh run starts.
            StopAllCoroutines();
            // jumpToElement stays false, so the new run begins this sequence at element 0.
            tutorialRoutine = StartCoroutine(InitializeTutorial(SequenceIterator, 0));
        }

        /// <summary>
        /// the tutorial jumps to the element of the sequence with the given sequence number and element number
        /// </summary>
        /// <param name="sequenceNumber">the number of the sequence</param>
        /// <param name="elementNumber">the number of the element in the current sequence</param>
        public void JumpToSequence(TutorialElement element, int sequenceNumber, int elementNumber) {
            // Stale listeners from earlier elements return here, so only the current element can
            // trigger a jump.
            if (element != currentElement) {
                return;
            }
            DestroyAllHighlighter();
            isRestarting = false;

            // Resets completion in the target sequence from elementNumber onward, so the replayed
            // elements do not count as already done.
            tutorialSequences[sequenceNumber].UncompleteElements(elementNumber);
            StopAllCoroutines();
            // Passing true makes the new run start the target sequence at elementNumber instead of
            // 0.
            tutorialRoutine = StartCoroutine(InitializeTutorial(sequenceNumber, elementNumber, true));
        }

        /// <summary>
        /// the click callback of highlighted objects that finishes the tutorialelement if it finishes itself and invokes it
        /// </summary>
        /// <param name="element">the current element</param>
        /// <param name="finishOnClick">decides if the element is finished when the tutorial highlight is clicked</param>
        private void ClickCallback(TutorialElement element, bool finishOnClick) {
            // Completes only when the click is meant to finish the element and the element is
            // still the current one.
            if (finishOnClick && currentElement == element) {
                CompleteTutorialElement();
            }
        }

        private void CompleteTutorialElement(bool finishOnClick) {
            if (finishOnClick) {
                CompleteTutorialElement();
            }
        }

        private void CompleteTutorialElement() {
            // Marks whichever element is current at call time, which ends the main loop's wait on
            // its next check.
            currentElement.Completed = true;
        }

        #endregion

        #region pointers & visuals
        /// <summary>
        /// spawns an TutorialHighlighter above a highlighted object with a given animation
        /// </summary>
        /// <param name="highlightedObject">the object to be highlighted</param>
        /// <param name="glowObject">the object for the highlight</param>
        /// <param name="animation">the type of highlight animation to be applied to the highlighted object</param>
        /// <param name="highlightScale">the scale of the highlighterobject</param>
        /// <param name="pos">option to add a position offset </param>
        /// <returns>yield</returns>
        private IEnumerator SpawnUIHighlighter(Transform highlightedObject, GameObject glowObject, HighlightAnimationTypes animation, float highlightScale = 1.0f, Vector3? pos = null) {
            // Captures the element at spawn time, so this highlight is removed when that element
            // completes even if currentElement has moved on.
            TutorialElement tmp = currentElement;
            // Spawned through HighlightingManager. If a restart stops this coroutine,
            // DestroyAllHighlighter clears it through HighlightingManager.DestroyAllHighlighter.
            GameObject highlighter = HighlightingManager.Instance.SpawnHighlighter(glowObject, highlightedObject, animation, highlightScale, pos);

            yield return new WaitUntil(() => tmp.Completed);
            HighlightingManager.Instance.DestroyHighlighter(highlighter);

            yield return null;
        }

        /// <summary>
        /// spawns an TutorialHighlighter and an TutorialHand under a highlighted object with a given size
        /// </summary>
        /// <param name="highlightedObject">the object to be highlighted</param>
        /// <param name="glowObject">the object for the highlight</param>
        /// <param name="size">the size of the effects</param>
        /// <returns>yield</returns>
        private IEnumerator SpawnBuildingHighlighter(Transform highlightedObject, GameObject glowObject, int size) {
            // This overload parents the glow under the object so it follows it. The hand is placed
            // at the prefab's own position offset by the object's world position, without a
            // parent.
            TutorialElement tmp = currentElement;
            GameObject glow = Instantiate(glowObject, highlightedObject);
            // The particle system's main module is a struct, and setting startSize through this
            // copy changes the particle system itself.
            var startsize = glow.GetComponent<ParticleSystem>().main;
            startsize.startSize = size;
            // Tracked so DestroyAllHighlighter can remove it if a restart stops this coroutine
            // before cleanup.
            highlighterList.Add(glow);

            GameObject tutorialHand = Instantiate(
                tutorialBuildingHandPrefab,
                tutorialBuildingHandPrefab.transform.position + highlightedObject.position,
                tutorialBuildingHandPrefab.transform.rotation);

            // Starts the hand's "Point" animation state at once.
            tutorialHand.GetComponent<Animator>().Play("Point");
            highlighterList.Add(tutorialHand);

            yield return new WaitUntil(() => tmp.Completed);

            // Each object is removed from the list before it is destroyed, so the list holds only
            // live objects.
            highlighterList.Remove(tutorialHand);
            Destroy(tutorialHand);

            highlighterList.Remove(glow);
            Destroy(glow);

            yield return null;
        }

        /// <summary>
        /// spawns an TutorialHighlighter and an TutorialHand under a highlighted object with a given size
        /// </summary>
        /// <param name="highlightPosition">the object to be highlighted</param>
        /// <param name="glowObject">the object for the highlight</param>
        /// <param name="size">the size of the effects</param>
        /// <returns>yield</returns>
        private IEnumerator SpawnBuildingHighlighter(Vector3 highlightPosition, GameObject glowObject, int size) {
            TutorialElement tmp = currentElement;
            // This overload places the glow at a world position with no parent and identity
            // rotation. For example, (-120, 1, -50) with size 35 marks the third road tile.
            GameObject glow = Instantiate(glowObject, highlightPosition, Quaternion.identity);
            var startsize = glow.GetComponent<ParticleSystem>().main;
            startsize.startSize = size;
            highlighterList.Add(glow);

            GameObject tutorialHand = Instantiate(
                tutorialBuildingHandPrefab,
                tutorialBuildingHandPrefab.transform.position + highlightPosition,
                tutorialBuildingHandPrefab.transform.rotation);

            tutorialHand.GetComponent<Animator>().Play("Point");
            highlighterList.Add(tutorialHand);

            yield return new WaitUntil(() => tmp.Completed);

            highlighterList.Remove(tutorialHand);
            Destroy(tutorialHand);

            highlighterList.Remove(glow);
            Destroy(glow);

            yield return null;
        }

        /// <summary>
        /// destroies all tutorialhighlighters
        /// </summary>
        private void DestroyAllHighlighter() {
            // Destroys every tracked glow and hand, empties the list, then asks
            // HighlightingManager to remove the UI glows it spawned.
            foreach (GameObject glow in highlighterList) {
                Destroy(glow);
            }

            highlighterList.Clear();
            HighlightingManager.Instance.DestroyAllHighlighter();
        }

        #endregion


    }
}
