using BE;
using UnityEngine;
using UnityEngine.UI;

// The menu's dam button: a drag from it to the map lays dams from the current platform toward the
// release point, shown in its price text while dragging. A tap without a drag leaves wasDragged unset.
public class DragableButton : MonoBehaviour
{
	public Text price;
	public bool wasDragged;
	// Reach of the round button on the screen and the move (pixels) that starts a drag.
	public float radius = 40;
	public float dragSlop = 20;

	bool dragging;
	Vector2 pressPosition;

	void Update()
	{
		Platform platform = BEBuildRoot.instance.CurrenPlatform;
		if (Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
			dragging = platform && Vector2.Distance(pressPosition, transform.position) < radius;
			wasDragged = false;
		}
		if (!dragging || !platform)
			return;
		Vector3 point = GroundPoint(platform.transform.position.y);
		if (Input.GetMouseButton(0))
		{
			wasDragged |= Vector2.Distance(pressPosition, Input.mousePosition) > dragSlop;
			price.text = (platform.DamCount(point) * platform.GetOneDamPrice()).ToString();
			return;
		}
		dragging = false;
		price.text = platform.GetOneDamPrice().ToString();
		if (wasDragged)
			platform.AddDams(point);
	}

	static Vector3 GroundPoint(float height)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		return ray.origin + ray.direction * ((height - ray.origin.y) / ray.direction.y);
	}
}
