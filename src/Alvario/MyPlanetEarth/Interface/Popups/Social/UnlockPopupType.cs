/*
 * Kinds of unlock popup; with no NONE entry, the default is TECHNOLOGY.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    public enum UnlockPopupType
	{
		TECHNOLOGY,
		BUILDING_UPGRADE,
		EDUCATION_PROGRAM,
		GLOBAL_UPGRADE

	}
}
