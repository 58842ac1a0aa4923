/*
 * Draggable ground marker that pulls its laser beam toward it at moveSpeed per second on the
 * horizontal plane. Mouse down and up switch TimeMachine between the ability and normal states,
 * tracked by the static dragged flag. When the beam is gone, any drag in progress is ended and the
 * marker destroys itself.
 */
using UnityEngine;

public class BeamTarget : MonoBehaviour {
	public AbilityLaserBeam laser;
	public float moveSpeed = 10f;
	public static bool dragged = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (laser == null)
		{
			if (dragged)
			{
				OnMouseUp();
			}
			Destroy(gameObject);
			return;
		}
		Vector3 objectPos = laser.transform.position;
		Vector3 targPos = transform.position;
		Vector3 destPos = new Vector3(targPos.x, objectPos.y, targPos.z);
		laser.transform.position = Vector3.MoveTowards(objectPos, destPos, Time.deltaTime * moveSpeed);
	}

	void OnMouseDrag()
	{
		Vector3 objectPos = transform.position;
		// The marker's own screen depth is reused so the cursor maps to a point at that same
		// depth.
		float distance = Camera.main.WorldToScreenPoint(objectPos).z;
		
		Vector3 rayPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,distance));
		
		
		Vector3 destPos = new Vector3(rayPoint.x, objectPos.y, rayPoint.z); 

		transform.position = destPos; 
		
	}
	//↑ перетягивание



	void OnMouseDown() {
		TimeMachine.Instance.SetEvent(TimeMachine.EventState.ability);
		dragged = true;

	}
	void OnMouseUp() {
		TimeMachine.Instance.SetEvent(TimeMachine.EventState.normal);
		dragged = false;
		
	}
}
