using UnityEngine;

public class Pinch : MonoBehaviour {

	private Camera							camera;

	public float							perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float							orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
	public float							minFieldSize = 30f;
	public float							maxFieldSize = 60f;
	public float							minAngle = 50f;
	public float							maxAngle = 60f;

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A positive value zooms out (fingers moving together); a negative value zooms in.
		float deltaMagnitudeDiff = 0f;

		if (Input.touchCount == 2) {
			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			 deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
		}

		// PC Scroll Wheel 
		if (Input.mouseScrollDelta.y != 0) {
			// In the same frame the wheel overrides a pinch. One notch up (+1) gives -5, which
			// zooms in.
			deltaMagnitudeDiff = Input.mouseScrollDelta.y * -5;
		}

		if (deltaMagnitudeDiff != 0) {
			// ... change the orthographic size based on the change in distance between the touches.
			if (camera.orthographic) {
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				// Make sure the orthographic size never drops below zero.
				camera.orthographicSize = Mathf.Max (camera.orthographicSize, 0.1f);
			} else {
				camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				// Field of view stays within minFieldSize..maxFieldSize.
				camera.fieldOfView = Mathf.Clamp (camera.fieldOfView, minFieldSize, maxFieldSize);

				float rate = 0.5f;
				if (minFieldSize != maxFieldSize) {
					// Tilt degrees per field-of-view degree. The defaults give (60 - 50) / (60 -
					// 30) = 1/3.
					rate = (maxAngle - minAngle) / (maxFieldSize - minFieldSize);
				}

				// Tilt follows the unclamped delta, so it can keep moving after the field of view
				// hits its limit. eulerAngles.x reads 0..360, so an upward pitch reads near 360
				// and clamps to maxAngle.
				float angle = camera.transform.rotation.eulerAngles.x + (deltaMagnitudeDiff * perspectiveZoomSpeed * rate);
				angle = Mathf.Clamp (angle, minAngle, maxAngle);
				Vector3 euler = camera.transform.rotation.eulerAngles;

				camera.transform.rotation =  Quaternion.Euler(angle, euler.y, euler.z);
			}
		}
	}
}
