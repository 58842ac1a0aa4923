/*
 * A health bar variant that adds a Button reference and inherits everything else from UIHealthBar.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace BE {
public class UIOverdriveBar : UIHealthBar {
    public Button Button;
}

}
