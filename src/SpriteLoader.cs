/*
 * Keeps its object across scene loads until Suicide destroys it.
 */
using UnityEngine;

public class SpriteLoader : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Suicide()
    {
        Destroy(gameObject);
    }
}
