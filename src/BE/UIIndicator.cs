/*
 * Moves this element each frame to trObject's screen point, then passes its transform to
 * BESetting.instance.MakeUIInsideScreen.
 */
using UnityEngine;

namespace BE
{
public class UIIndicator : MonoBehaviour {

    Transform tr;
    public Transform trObject;

    public Transform air;
    public Transform submarines;

	void Start () 
	{
		tr = transform;

    }

    void Update()
    {
        if (trObject != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(trObject.position);
            screenPos.z = 0;
            tr.position = screenPos;
        }

        BESetting.instance.MakeUIInsideScreen(tr);
    }
}

}
