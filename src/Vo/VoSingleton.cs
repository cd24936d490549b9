using UnityEngine;

/// <summary>A MonoBehaviour of which the scene holds one, reached through <see cref="I"/>.</summary>
public class VoSingleton<T> : MonoBehaviour where T : VoSingleton<T>
{
    public static T I { get; private set; }

    public virtual void Awake()
    {
        I = (T)this;
    }
}
