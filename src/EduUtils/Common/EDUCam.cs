using UnityEngine;

namespace EduUtils.Common
{
	// Sits on the main camera and gives the scripts the camera and the mouse.
	public class EDUCam : MonoBehaviour
	{
		public static EDUCam Instance;
		public Camera attachedCamera;

		// The mouse in screen pixels.
		public Vector3 mousePosition { get { return Input.mousePosition; } }

		void Awake()
		{
			Instance = this;
			attachedCamera = GetComponent<Camera>();
		}
	}
}
