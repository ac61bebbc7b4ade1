/*
 * Builds one tier of a skill tree display. Setup sets the header from the first template's
 * TechStep, then loads the TechnologyDisplayer prefab asynchronously. When the load is done, it
 * creates one displayer per template under content, in DisplayInt order, and then invokes the
 * callback. The connection methods walk the collected displayers, passing this step and the
 * previous one, so they should run only after that callback has fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class SkillStep : MonoBehaviour
    {
        #region References
        
        [Header("SkillStep References")]
        [SerializeField] private TextMeshProUGUI headerText = null;
        [SerializeField] private Transform content = null;
        
        #endregion

        #region Runtimevalues
        
        [Header("SkillStep Runtimevalues")]
        [SerializeField] private List<TechnologyDisplayer> technologyDisplayers = new List<TechnologyDisplayer>();

        public List<TechnologyDisplayer> TechnologyDisplayers => technologyDisplayers;
        
        #endregion
        
        #region InternStatic

        /// <summary>
        /// Loads this step's own prefab; callers instantiate it and then call one of the Setup
        /// overloads.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/SkillTree/SkillStep.prefab");
        }
        
        #endregion
        
        #region Setup

        public void Setup(List<TechnologiesTemplate> technologiesTemplates, Action<SkillStep> setupCallback)
        {
            // Null or empty input returns before the header, the list or the callback is touched,
            // so setupCallback is never invoked in that case.
            if (technologiesTemplates == null || !technologiesTemplates.Any())
            {
                return;
            }
            
            // Read from the first element in incoming order, before the sort below runs.
            headerText.text = "Stufe " + technologiesTemplates.First().TechStep;
            // The list is replaced immediately, so TechnologyDisplayers stays empty until the
            // prefab load's OnDone handler runs.
            technologyDisplayers = new List<TechnologyDisplayer>();
            TechnologyDisplayer.LoadResource().OnDone += x =>
            {
                // Ascending and stable: DisplayInt values 3, 1, 2 yield displayers created as
                // children of content in the order 1, 2, 3.
                technologiesTemplates = technologiesTemplates
                    .OrderBy(template => template.DisplayInt)
                    .ToList();
                foreach (var technologiesTemplate in technologiesTemplates)
                {
                    var technologyDisplayer =
                        Instantiate(x.Asset, content).GetComponent<TechnologyDisplayer>();
            
                    technologyDisplayer.Setup(technologiesTemplate);
                    technologyDisplayers.Add(technologyDisplayer);
                }
                // Fires only after every displayer exists, which makes it the earliest safe point
                // to set up connections.
                setupCallback?.Invoke(this);
            };
        }
        
        // Diese Methode legt den Anzeigeinhalt des Skillsteps fest
        public void Setup(List<EducationProgramTemplate> educationPrograms, Action<SkillStep> setupCallback)
        {
            // Same early return as the technology overload, again without invoking the callback.
            if (educationPrograms == null || !educationPrograms.Any())
            {
                return;
            }
            
            headerText.text = "Stufe " + educationPrograms.First().TechStep;
            technologyDisplayers = new List<TechnologyDisplayer>();
            TechnologyDisplayer.LoadResource().OnDone += x =>
            {
                educationPrograms = educationPrograms
                    .OrderBy(template => template.DisplayInt)
                    .ToList();
                foreach (var educationProgram in educationPrograms)
                {
                    var technologyDisplayer =
                        Instantiate(x.Asset, content).GetComponent<TechnologyDisplayer>();
            
                    technologyDisplayer.Setup(educationProgram);
                    technologyDisplayers.Add(technologyDisplayer);
                }
                setupCallback?.Invoke(this);
            };
        }
        
        // Diese Methode erzeugt die Verbindungen zwischen den Technologien in diesem Step
        public void SetupTechnologyConnections(SkillStep previousStep)
        {
            // Each displayer receives both steps and builds its own links from them.
            foreach (var technologyDisplayer in technologyDisplayers)
            {
                technologyDisplayer.SetupTechnologyConnection(this, previousStep);
            }
        }
        
        // Diese Methode erzeugt die Verbindungen zwischen den Bildungsprogrammen in diesem Step
        public void SetupEducationProgramConnections(SkillStep previousStep)
        {
            foreach (var technologyDisplayer in technologyDisplayers)
            {
                technologyDisplayer.SetupEducationProgramConnection(this, previousStep);
            }
        }

        #endregion
    }
}
