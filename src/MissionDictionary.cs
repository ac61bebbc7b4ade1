/*
 * Declares MissionDictionary as a MonoBehaviour component with no members.
 */
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

public class MissionDictionary : MonoBehaviour
{

}
