using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    static ParticleManager instance;

    public List<ParticleSystem> Particles;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the effect of that index in the current scene.
    /// </summary>
    public static void SpawnParticles(int index)
    {
        instance.Particles[index].Play();
    }
}
