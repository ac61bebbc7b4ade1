/*
 * One node of a skill tree that shows either a technology or an education program. Setup stores
 * the template, translates its name, wires the button to open the unlock popup, and loads the icon
 * asynchronously. It also subscribes to the matching unlock event, so the icon turns green when
 * unlocked and white otherwise. Once nodes are placed, the connection methods find prerequisite
 * nodes in the previous step and spawn a Connection prefab for each pair, shaped from their
 * relative heights. OnDestroy removes the technology subscription.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class TechnologyDisplayer : MonoBehaviour
    {
        [Header("TechnologyDisplayer References")]
        [SerializeField] Image icon = default;
        [SerializeField] TextMeshProUGUI nameText = default;
        [SerializeField] Button button = default;

        [Header("TechnologyDisplayer Runtimevalues")]
        [SerializeField] TechnologiesTemplate technologyTemplate = default;
        [SerializeField] EducationProgramTemplate educationProgramTemplate = default;

        public TechnologiesTemplate TechnologyTemplate { get => technologyTemplate; }
        public EducationProgramTemplate EducationTemplate { get => educationProgramTemplate; }
        public Button Button => button;

        /// <summary>
        /// Returns the pending load operation of the node prefab rather than an instance.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>(("Interface/Popups/Helper/SkillTree/TechnologyDisplayer.prefab"));
        }

        private void OnDestroy()
        {
            // The singleton's event would otherwise keep holding a delegate to this destroyed
            // node.
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked -= SetIconColor;
        }

        public void Setup(TechnologiesTemplate template)
        {
            technologyTemplate = template;
            nameText.text = TranslationManager.Instance.GetTranslation(template.Name + "_technology");
            button.onClick.AddListener(ShowUnlockPopup);

            if (SoundManager.Instance)
            {
                // The click sound is added only when a SoundManager instance exists.
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // The icon arrives later through OnDone, after the label and colour are already set.
            IconLoader.LoadTechnologyIcon(template).OnDone += (x =>
            {
                icon.overrideSprite = x.Asset;
            });
            // Subscribing and then calling SetIconColor once applies the current unlock state now
            // and keeps it updated on later unlocks.
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += SetIconColor;
            SetIconColor(template);
        }

        public void Setup(EducationProgramTemplate template)
        {
            educationProgramTemplate = template;
            nameText.text = TranslationManager.Instance.GetTranslation(template.Name + "_technology");
            // Clearing the listeners first means repeated Setup calls leave one popup handler and
            // at most one sound handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowUnlockPopup);
            if (SoundManager.Instance)
            {
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            IconLoader.LoadTechnologyIcon(template).OnDone += (x =>
            {
                icon.overrideSprite = x.Asset;
            });
            // Removing the handler before adding it keeps a single subscription even if Setup runs
            // more than once.
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked -= SetIconColor;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked += SetIconColor;
            SetIconColor(template);
        }

        public void SetupTechnologyConnection(SkillStep skillStep, SkillStep previousStep)
        {
            // With no prerequisites or no previous step, no connection is drawn.
            if (technologyTemplate.RequiredTechnology != null && technologyTemplate.RequiredTechnology.Length > 0)
            {
                if (previousStep != null)
                {
                    var requiredTechnologyDisplayers = new System.Collections.Generic.List<TechnologyDisplayer>();
                    foreach (var requiredTechnologyId in technologyTemplate.RequiredTechnology)
                    {
                        // Prerequisites are searched only among the previous step's nodes.
                        // List.Find returns the first match or null, and ids with no node there
                        // are skipped.
                        var requiredDisplayer = previousStep.TechnologyDisplayers.Find(x => x.technologyTemplate.Id == requiredTechnologyId);
                        if (requiredDisplayer != null)
                        {
                            requiredTechnologyDisplayers.Add(requiredDisplayer);
                        }
                    }

                    // Returning here avoids loading the prefab when nothing needs linking.
                    if (requiredTechnologyDisplayers.Count == 0)
                    {
                        return;
                    }

                    // The prefab loads asynchronously, and the callback spawns one connection
                    // instance per prerequisite node found.
                    ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SkillTree/Connection.prefab").OnDone += (x =>
                    {
                        foreach (var requiredDisplayer in requiredTechnologyDisplayers)
                        {
                            if (requiredDisplayer == null)
                            {
                                continue;
                            }

                            var connection = Instantiate(x.Asset).GetComponent<Connection>();
                            if (skillStep != null)
                            {
                                // Connections go under the same parent as the steps; with no
                                // skillStep they stay at the scene root.
                                connection.transform.SetParent(skillStep.transform.parent);
                            }
                            // SetParent keeps world scale by default, which can alter the local
                            // scale, so it is reset to 1.
                            connection.transform.localScale = Vector3.one;

                            var rectTransform = connection.GetComponent<RectTransform>();
                            // Anchor point: x is halfway between the two nodes and y is the
                            // prerequisite's height. Nodes at world x 100 and 300 give x 200.
                            var middlePool = new Vector2((transform.position.x + requiredDisplayer.transform.position.x) / 2f, requiredDisplayer.transform.position.y);
                            // When IsEqual reports the same local height, a straight link of fixed
                            // height 80 is centred on the anchor.
                            if (requiredDisplayer.transform.localPosition.y.IsEqual(this.transform.localPosition.y))
                            {
                                connection.Type = Connection.Types.Straight;
                                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 80);
                                rectTransform.position = middlePool;
                            }
                            else if (requiredDisplayer.transform.localPosition.y < this.transform.localPosition.y)
                            {
                                connection.Type = Connection.Types.Curved;
                                // If the prerequisite is lower, the curve grows upward from a
                                // bottom pivot 15 units below the anchor and spans the gap plus
                                // 10. Local y -70 and 50 give a height of 130.
                                rectTransform.pivot = new Vector2(0.5f, 0);
                                rectTransform.position = middlePool - new Vector2(0, 15);
                                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (this.transform.localPosition.y - requiredDisplayer.transform.localPosition.y) + 10);
                            }
                            else if(requiredDisplayer.transform.localPosition.y > this.transform.localPosition.y)
                            {
                                connection.Type = Connection.Types.Curved;
                                rectTransform.pivot = new Vector2(0.5f, 0);
                                rectTransform.position = middlePool - new Vector2(0, 5);
                                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (requiredDisplayer.transform.localPosition.y - this.transform.localPosition.y) + 10);
                                // If the prerequisite is higher, the same bottom pivot sits 5
                                // units below the anchor. The 180 degree turn about x flips the
                                // rect so it extends downward across the gap plus 10.
                                rectTransform.eulerAngles = new Vector3(180, 0, 0);
                            }

                            // Passes the prerequisite node first and this node second.
                            connection.Setup(requiredDisplayer, this);
                        }
                    });
                }
            }
        }

        public void SetupEducationProgramConnection(SkillStep skillStep, SkillStep previousStep)
        {
            // Same linking as for technologies, except that prerequisite ids are matched against
            // the education program id of each node in the previous step.
            if (educationProgramTemplate.RequiredTechnology != null && educationProgramTemplate.RequiredTechnology.Length > 0)
            {
                if (previousStep != null)
                {
                    var requiredTechnologyDisplayers = new System.Collections.Generic.List<TechnologyDisplayer>();
                    foreach (var requiredTechnologyId in educationProgramTemplate.RequiredTechnology)
                    {
                        var requiredDisplayer = previousStep.TechnologyDisplayers.Find(x => x.educationProgramTemplate.Id == requiredTechnologyId);
                        if (requiredDisplayer != null)
                        {
                            requiredTechnologyDisplayers.Add(requiredDisplayer);
                        }
                    }

                    if (requiredTechnologyDisplayers.Count == 0)
                    {
                        return;
                    }

                    ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SkillTree/Connection.prefab").OnDone += (x =>
                    {
                        foreach (var requiredDisplayer in requiredTechnologyDisplayers)              
                        {
                           // The list holds only nodes that were found when it was built, so each
                           // one gets its own connection instance.
                           var connection = Instantiate(x.Asset).GetComponent<Connection>();
                           if (skillStep != null)
                           {
                               connection.transform.SetParent(skillStep.transform.parent);
                           }
                           connection.transform.localScale = Vector3.one;

                           var rectTransform = connection.GetComponent<RectTransform>();
                            var middlePool = new Vector2((this.transform.position.x + requiredDisplayer.transform.position.x) / 2f, requiredDisplayer.transform.position.y);
                            if (requiredDisplayer.transform.localPosition.y.IsEqual(this.transform.localPosition.y))
                           {
                               connection.Type = Connection.Types.Straight;
                               rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 80);
                                rectTransform.position = middlePool;
                            }
                           else if (requiredDisplayer.transform.localPosition.y < this.transform.localPosition.y)
                           {
                               connection.Type = Connection.Types.Curved;
                               rectTransform.pivot = new Vector2(0.5f, 0);
                                rectTransform.position = middlePool - new Vector2(0, 15);
                                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (this.transform.localPosition.y - requiredDisplayer.transform.localPosition.y) + 10);
                            }
                           else if (requiredDisplayer.transform.localPosition.y > this.transform.localPosition.y)
                           {
                               connection.Type = Connection.Types.Curved;
                               rectTransform.pivot = new Vector2(0.5f, 0);
                                rectTransform.position = middlePool - new Vector2(0, 5);
                                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (requiredDisplayer.transform.localPosition.y - this.transform.localPosition.y) + 10);
                               rectTransform.eulerAngles = new Vector3(180, 0, 0);
                           }

                           connection.Setup(requiredDisplayer, this);
                        }
                    });
                }
            }
        }

        void SetIconColor(TechnologiesTemplate template)
        {
            if (icon == null)
            {
                return;
            }

            // The argument is ignored. Any unlock event re-checks this node's own stored
            // technology, so unrelated unlocks just reapply the current state.
            var isUnlocaked = GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(technologyTemplate.Id);
            icon.color = (isUnlocaked) ? Color.green : Color.white;
        }

        void SetIconColor(EducationProgramTemplate template)
        {
            if (icon == null)
            {
                return;
            }

            // Same rule for education programs: the stored template is checked, not the event's
            // argument.
            var isUnlocaked = GameManager.Instance.EducationProgramUpgrades.IsEducationProgramUnlocked(educationProgramTemplate.Id);
            icon.color = (isUnlocaked) ? Color.green : Color.white;
        }

        void ShowUnlockPopup()
        {
            // Opens the technology popup when the technology template has a name, otherwise the
            // education program popup if that template is set. With neither, the click does
            // nothing.
            if (technologyTemplate.Name != null)
            {
                PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new Popups.Helper.Upgrades.UpgradeViewData(technologyTemplate));
            }
            else if (educationProgramTemplate != null)
            {
                PopupManager.Instance.ShowPopup<UpgradeUnlockPopup>(new Popups.Helper.Upgrades.UpgradeViewData(educationProgramTemplate));
            }
        }
    }
}
