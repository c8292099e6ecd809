using UnityEngine;

/// <summary>
/// Noise class for turbocharger.
/// </summary>
class Noise{

	Vector2 seed;
	float speed;

	/// <summary>
	/// Initializes a new instance of the <see cref="Noise"/> class.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public Noise(float speed){
		// A random start keeps separate instances out of step.
		seed = new Vector2(Random.value, Random.value);
		this.speed = speed;
	}

	/// <summary>
	/// Update the noise and gets new value.
	/// </summary>
	/// <returns>The update.</returns>
	public float Update(){
		seed += Vector2.one * speed * Time.deltaTime;
		// Maps Perlin output from 0..1 to -1..1; 0.75 gives 0.5.
		return Mathf.PerlinNoise(seed.x,seed.y) * 2 - 1;
	}
		
}
