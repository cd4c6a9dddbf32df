/*
 * On Start, sets the shape radius of every child particle system to half of range and gives each
 * child particle renderer a randomly chosen material from rootMat.
 */
using UnityEngine;

public class RootParticle : MonoBehaviour
{
    [SerializeField]
    Material[] rootMat;
    [SerializeField] float range = 1f;
    ParticleSystem[] part;
    ParticleSystemRenderer[] rnd;
    

    void Start()
    {
        part = GetComponentsInChildren<ParticleSystem>();
        rnd = GetComponentsInChildren<ParticleSystemRenderer>();

        foreach(ParticleSystem ss in part)
        {
            var shape = ss.shape;
            shape.radius = range / 2;
        }

        foreach(ParticleSystemRenderer rr in rnd)
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked.
            rr.material = rootMat[Random.Range(0, rootMat.Length)];
        }
    }

    // Update is called once per frame

    void Update()
    {
        
    }
}
