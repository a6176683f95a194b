using System.Collections.Generic;
using UnityEngine;

public class GameEngineBuildSettings : MonoBehaviour
{
#if UNITY_EDITOR
    public string build_scheme;
    public TextAsset iosBuildFile;
#endif
    [ReadOnly]
    [SerializeField]
    public string activeConfigurationName;
    [SerializeField]
    public List<GameEngineBuildConfiguration> configurations;
    [System.NonSerialized, HideInInspector]
    public GameEngineBuildConfiguration activeConfiguration;

    public static GameEngineBuildSettings getPrefab()
    {
        return (Resources.Load("GameEngineBuildSettings") as GameObject).GetComponent<GameEngineBuildSettings>();
    }

    public GameEngineBuildConfiguration GetActiveConfiguration()
    {
        foreach(GameEngineBuildConfiguration conf in this.configurations)
        {
            if(conf.configurationName == this.activeConfigurationName)
            {
                return conf;
            }
        }
        return null;
    }
}
