/*
 * Spawns booty pickups near dying enemies by chance and collects them when tapped. EnemyDie is
 * called with the enemy position; Update raycasts each new first touch and, on hitting a
 * "Booty"-tagged object, counts it, destroys it and plays takeSound.
 */
using UnityEngine;

public class BootyManager : MonoBehaviour {
    public static BootyManager Instance { get; private set; }
    public GameObject bootyPrefab;
    public AudioClip takeSound;
    public int dropChanceCount = 5;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Only the first touch, and only in the frame it begins, is checked.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit))
                {
                    if (hit.transform.gameObject.tag == "Booty") {
                        PlayerInfo.Instance.BootyCountInGame += 1;
                        Destroy(hit.transform.gameObject);
                        BE.BEAudioManager.SoundPlay(takeSound);
                    }
                }
            }
        }
    }

    public void EnemyDie(Vector3 position)
    {
        // Random.Range with ints returns 0 to 99, so <= gives dropChanceCount+1 chances in 100;
        // the default of 5 means 6%.
        if (Random.Range(0, 100) <= dropChanceCount)
        {
            // Booty drops only when ActiveSceneID is at least SceneClearCount.
            if (BE.BESetting.ActiveSceneID >= BE.BESetting.SceneClearCount)
            {
                GameObject bootyObj = Instantiate<GameObject>(bootyPrefab);
                // Scattered up to 5 units on x and z around the enemy, at a fixed height of 1.
                bootyObj.transform.position = new Vector3(position.x + Random.Range(-5f, 5f), 1, position.z + Random.Range(-5f, 5f));
            }
        }
    }
    
}
