/*
 * The scene's one camera has a shaker: for a definition's duration it moves its object each frame
 * to a random x-y offset, scaled by strength, from a rest position, then puts it back there.
 */
using System;
using UnityEngine;

public class WorldCamera : VoSingleton<WorldCamera>
{
    public Shaker shaker;
}

[Serializable]
public class ShakeDefinition
{
    public float strength = 1f;
    public float duration = 0.3f;
}

/// <summary>Shakes its object by a definition's strength for its duration, then puts it back.</summary>
public class Shaker : MonoBehaviour
{
    Vector3 restPosition;
    float timeLeft;
    float strength;

    public void Shake(ShakeDefinition shake)
    {
        // Only a fresh shake saves the rest position, so a shake arriving mid-shake does not take
        // a jittered spot as its rest.
        if (timeLeft <= 0)
            restPosition = transform.localPosition;
        timeLeft = shake.duration;
        strength = shake.strength;
    }

    void Update()
    {
        if (timeLeft <= 0)
            return;
        timeLeft -= Time.deltaTime;
        Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength;
        transform.localPosition = timeLeft > 0 ? restPosition + offset : restPosition;
    }
}
