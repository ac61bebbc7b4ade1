/*
 * Every frame, turns this object to the game camera's rotation so it faces the camera like a
 * billboard, with its up matching the camera's up.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface
{
	using UnityEngine;

	public class RotateWithCamera : MonoBehaviour 
	{
		[SerializeField]
		private bool invertXAchsis;
		
		private Vector3 directionVector;

		private void Start()
		{
			// Vector3.back points the object's forward toward the camera; invertXAchsis picks
			// forward, turning it to face away.
			if (invertXAchsis)
			{
				directionVector = Vector3.forward;
			}
			else
			{
				directionVector = Vector3.back;
			}
			
			Rotate();
		}

		// Update is called once per frame
		private void Update ()
		{
			Rotate();
		}

		private void Rotate()
		{
			var camRot = GameManager.Instance.Camera.transform.rotation;
			var target = transform.position + camRot * directionVector;
			transform.LookAt( target, camRot * Vector3.up );
		}
	}
}
