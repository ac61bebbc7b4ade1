/*
 * A serializable mission record that extends Mission with the giving character's name, a money
 * reward, ecology, social and economy reward amounts, a multiplier and an action string. All of
 * these are exposed through plain get/set properties with no validation. A static helper chooses
 * the icon for a mission from its character name and loads it into a given Image.
 */
using System;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    [Serializable]
    public class CharacterMission : Mission
    {
        /// <summary>
        /// LoadIcon reads this name to choose the mission icon.
        /// </summary>
        private string character;
        private int rewardMoney;
        private float ecologyReward;
        private float socialReward;
        private float economyReward;
        private float multiplier;
        private string action;

        public string Character
        {
            get
            {
                return character;
            }
            set
            {
                character = value;
            }
        }
        
        public float EcologyReward
        {
            get
            {
                return ecologyReward;
            }
            set
            {
                ecologyReward = value;
            }
        }
        public float SocialReward
        {
            get
            {
                return socialReward;
            }
            set
            {
                socialReward = value;
            }
        }
        public float EconomyReward
        {
            get
            {
                return economyReward;
            }
            set
            {
                economyReward = value;
            }
        }
        public float Multiplier
        {
            get
            {
                return multiplier;
            }
            set
            {
                multiplier = value;
            }
        }
        
        public int RewardMoney
        {
            get 
            {
                return rewardMoney;
            }
            set 
            {
                rewardMoney = value;
            }
        }

        public string Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }

        /// <summary>
        /// Character must be non-null because ToLower is called on it, which also makes matching
        /// case-insensitive. Three names have dedicated icons, and any other name falls back to the
        /// generic poll icon.
        /// </summary>
        public static void LoadIcon(CharacterMission mission, Image icon)
        {
            switch (mission.Character.ToLower())
            {
                case "martha":
                    IconLoader.LoadIcon("IcnEconomy", icon);
                    break;
                case "theo":
                    IconLoader.LoadIcon("IcnHUD_Social_one", icon);
                    break;
                case "erina":
                    IconLoader.LoadIcon("IcnHUD_Ecology", icon);
                    break;
                default:
                    IconLoader.LoadIcon("icn_poll", icon);
                    break;
            }
        }
    }
}
