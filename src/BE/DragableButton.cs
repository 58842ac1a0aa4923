using UnityEngine;
using UnityEngine.UI;

public class DragableButton : MonoBehaviour
{
	public Text price;
	public bool wasDragged;
}
