/*
 * Singleton component that, on Awake, registers itself as Instance and initializes every assigned
 * AbilityDrawble; OpenWindow repeats that initialization on demand.
 */
using UnityEngine;
using Achievements;

public class AbilitysViewer : MonoBehaviour 
{
    public static AbilitysViewer Instance { get; private set; }

    public AbilityDrawble[] abilityDrawbles;

    private void Awake()
    {
        Instance = this;
        OpenWindow();
    }

    public void OpenWindow()
    {
        foreach (AbilityDrawble abilityDrawble in abilityDrawbles)
            abilityDrawble.Init();
    }
}
