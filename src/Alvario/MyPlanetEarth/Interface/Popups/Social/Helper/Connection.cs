/*
 * Draws a line between two technology displayers and colours it green or red depending on whether
 * the origin's technology or education program is unlocked. Setup stores both ends, subscribes to
 * both unlock events on GameManager, and then paints at once through the same handlers with a null
 * argument. The handlers ignore their argument and query the current unlock state again, so any
 * later unlock repaints the line. OnDestroy removes both subscriptions so the upgrade objects stop
 * calling into a destroyed component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social.Helper
{
    public class Connection : MonoBehaviour
    {
        public enum Types
        {
            Straight, 
            Curved }
        
        #region References
        
        [Header("Connection References")]
        [SerializeField] private GameObject straightConnection;
        [SerializeField] private GameObject curvedConnection;
        /// <summary>
        /// Every image in this list gets the same colour, so a line made of several segments
        /// changes colour as one.
        /// </summary>
        [SerializeField] private List<Image> images;

        #endregion
        
        #region Runtimevalues
        
        [Header("Connection Runtimevalues")]
        [SerializeField] private Types type;
        [SerializeField] private TechnologyDisplayer originDisplayer;
        [SerializeField] private TechnologyDisplayer targetDisplayer;
        
        /// <summary>
        /// Only this setter switches the visuals: Curved shows curvedConnection and hides the
        /// straight one, and every other value does the reverse. Writing the serialized field
        /// directly changes neither object.
        /// </summary>
        public Types Type
        {
            get => type;
            set
            {
                type = value;
                
                if (value == Types.Curved)
                {
                    straightConnection.SetActive(false);
                    curvedConnection.SetActive(true);
                }
                else
                {
                    curvedConnection.SetActive(false);
                    straightConnection.SetActive(true);
                }
                
            }
        }
        
        #endregion

        private void OnDestroy()
        {
            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked -= SetTechnologyState;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked -= SetEducationState;
        }

        public void Setup(TechnologyDisplayer originDisplayer, TechnologyDisplayer targetDisplayer)
        {
            this.originDisplayer = originDisplayer;
            this.targetDisplayer = targetDisplayer;

            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += SetTechnologyState;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked += SetEducationState;
            // The first paint runs technology first, then education. If the origin carries both
            // templates, the education colour is the one left on the images.
            SetTechnologyState(null);
            SetEducationState(null);
        }

        private void SetTechnologyState(TechnologiesTemplate template)
        {
            // Leaves the colours unchanged when there is no origin or it holds no technology
            // template, so SetEducationState alone colours education-only lines.
            if (originDisplayer == null || originDisplayer.TechnologyTemplate == null) return;
            Color color = GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(originDisplayer.TechnologyTemplate.Id) ? Color.green : Color.red;
            foreach (var image in images)
            {
                image.color = color;
            }
        }

        private void SetEducationState(EducationProgramTemplate template)
        {
            // Mirrors SetTechnologyState but checks the education template; it also runs on every
            // education unlock, not only the origin's.
            if (originDisplayer == null || originDisplayer.EducationTemplate == null) return;
            Color color = GameManager.Instance.EducationProgramUpgrades.IsEducationProgramUnlocked(originDisplayer.EducationTemplate.Id) ? Color.green : Color.red;
            foreach (var image in images)
            {
                image.color = color;
            }
        }
    }
}
