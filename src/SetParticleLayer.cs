/*
 * Sets the sorting layer and order on the renderer of this object's particle system or, with
 * AllChildren, on every particle system in this object and its children.
 */
using System;
using UnityEngine;

public class SetParticleLayer : MonoBehaviour
{
	public int OrderInLayer = 0;

	public bool RandomizeOrderInLayer = false;

	public bool AllChildren = false;

	public string LayerName = "ParticlesFront";
	
	void Start()
	{

		if (!this.AllChildren)
		{
			ParticleSystem ps = this.GetComponent<ParticleSystem>();

			ps.GetComponent<Renderer>().sortingLayerName = this.LayerName;
			// A random order picks from 0 to 9998, since the integer Random.Range excludes its
			// upper bound.
			ps.GetComponent<Renderer>().sortingOrder = (this.RandomizeOrderInLayer) ? UnityEngine.Random.Range(0, 9999) : this.OrderInLayer;
		}

		else
		{
			ParticleSystem[] psArray = this.GetComponentsInChildren<ParticleSystem>();

			foreach (ParticleSystem ps in psArray)
			{
				ps.GetComponent<Renderer>().sortingLayerName = this.LayerName;
				ps.GetComponent<Renderer>().sortingOrder = (this.RandomizeOrderInLayer) ? UnityEngine.Random.Range(0, 9999) : this.OrderInLayer;
			}
		}
	}
}
