/*
 * Destroys its GameObject on enable when demoOnly is set or when hideInBuildsOfType contains
 * Standalone.
 */
using UnityEngine;

public class GameObjectHider : MonoBehaviour
{
    public BuildType[] hideInBuildsOfType;
    public bool demoOnly;

    void OnEnable()
    {
        // demoOnly wins over the build list, which is then not checked at all.
        if (demoOnly)
        {
            Destroy(gameObject);
            return;
        }

        foreach (BuildType type in hideInBuildsOfType)
        {
            switch (type)
            {
                // Only Standalone destroys the object. The Switch, Xbox and MacOS entries keep it.
                case BuildType.Standalone:
                    Destroy(gameObject);
                    break;

                case BuildType.Switch:
                case BuildType.Xbox:
                case BuildType.MacOS:
                    break;
            }
        }
    }
}
