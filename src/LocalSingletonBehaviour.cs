/*
 * A script with one instance in the loaded scene. I finds that instance, Inited tells whether it has
 * woken and still lives, and DoAwake is the hook subclasses use in place of Awake.
 */
using UnityEngine;

public class LocalSingletonBehaviour<T> : MonoBehaviour where T : LocalSingletonBehaviour<T>
{
    private static T instance;

    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool Inited => instance != null;

    private void Awake()
    {
        instance = (T)this;
        DoAwake();
    }

    public virtual void DoAwake()
    {
    }
}
