using UnityEngine;

public class GlobalFogScroll : MonoBehaviour {

    private float offset;

    public float scrollSpeed = 0.03f;



    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        // Zero speed leaves the global fogUV at its last value.
        if (scrollSpeed != 0.0)
        {
            offset += scrollSpeed * Time.deltaTime;
            Shader.SetGlobalFloat("fogUV", offset);
        }
	}
}
