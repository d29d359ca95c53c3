/*
 * Each frame, kills a Critter2 that TopCollide reports on top while it moves downward
 * (DeathType.Impaled), and swallows any exception from the grab.
 */
using UnityEngine;

public class Spikes2 : LevelObject2
{
	TopCollide TopCollider;

	void Start ()
	{
		TopCollider = GetComponent<TopCollide>();
	}
	
	public override LevelObject GenerateType()
	{
		return new Spikes();
	}

	void Update ()
	{
		//Critically wounded because she impaled herself upon the spikes.
		if(TopCollider.FoundCollidingObject)
		{
			try
			{
				Critter2 crit = TopCollider.GrabObject() as Critter2;
				if(crit)
				{
					if(crit.Rigidbody.velocity.y < 0f)
						crit.Kill(DeathType.Impaled);
				}
			}
			catch {}
		}
	}
}
