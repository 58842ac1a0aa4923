/*
 * Holds references to one health bar's text, sliders and underwater image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
public class UIHealthBar : MonoBehaviour
{
    public Text Text;
    public Slider Health;
    public Slider Shield;

    public Image Underwater;
}

}
