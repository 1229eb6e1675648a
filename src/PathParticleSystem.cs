/*
 * Each frame pulls the live particles of this object's particle system toward the offset from this
 * object to target1, more strongly as each particle nears the end of its life.
 */
using UnityEngine;


public class PathParticleSystem : MonoBehaviour {

	#region Public var

	public Transform target1;
	public float easeAmount = 10f;
    public float easeLowClamp = 0.4f;
    public float easeHighClamp = 0.6f;
    #endregion
	
	#region Methods
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
			Trail ();
	}

    void Trail()
    {
        var particles = new ParticleSystem.Particle[transform.GetComponent<ParticleSystem>().particleCount + 1];
        int particleCount = transform.GetComponent<ParticleSystem>().GetParticles(particles);

        Vector3 directionVector = target1.position - transform.position;

        for (int i = 0; i < particleCount; i++)
        {
            // This is the remaining lifetime over the start lifetime, scaled; with the default
            // clamps it is three times the remaining fraction, so ease stays zero until a third of
            // the life is left and reaches 7 at a tenth.
            var lifetime = particles[i].lifetime * (1f - easeLowClamp) / (particles[i].startLifetime * (easeHighClamp - easeLowClamp));

            var ease = Mathf.Lerp(easeAmount, 0, lifetime);
            particles[i].position = Vector3.Lerp(particles[i].position, directionVector, (Time.deltaTime * ease));
        }

        transform.GetComponent<ParticleSystem>().SetParticles(particles, particleCount);
    }
    
    /// <summary>
    /// With the control point at the midpoint, this quadratic reduces to (1 - t) * P0 + t * P2, a
    /// straight-line interpolation.
    /// </summary>
    Vector3 Bezier(Vector3 P0, Vector3 P2, float t)
	{
		var P1 =  (P0+P2)/2;

		var L1a = (1 - t) * P0 + t * P1;
		var L1b = (1 - t) * P1 + t * P2;

		return (1 - t) * L1a + t * L1b;
	}
	#endregion
	
} // class PathParticleSystem
