/*
 * Highlights a PhysObject2 while Target2 reports it as the dragged object. It does this either by
 * playing this object's particle system or, when there is none, through a SpriteOutline added to
 * the PhysObject2's object. The PhysObject2 is looked up on this object first, then on its parent.
 */
using UnityEngine;

public class PhysObjSelect : MonoBehaviour
{
	private ParticleSystem Emitter = null;

	private PhysObject2 PhysObj = null;

	private SpriteOutline Outliner = null;

	void Start ()
	{
		this.PhysObj = GetComponent<PhysObject2>();

		if (!this.PhysObj)
		{
			this.PhysObj = transform.parent.GetComponent<PhysObject2>();
		}

		this.Emitter = GetComponent<ParticleSystem>();

		// Add sprite outline instead.
		if (!this.Emitter && this.PhysObj)
		{
			this.Outliner = this.PhysObj.gameObject.AddComponent<SpriteOutline>();
		}
	}

	void Update ()
	{
		if (!Target2.Instance)
		{
			return;
		}

		if (this.Emitter)
		{
			this.updateEmitter();
		}
		else if (this.Outliner)
		{
			this.updateOutlines();
		}
	}

	void updateEmitter()
	{
		// Starts the emitter when the object is dragged and not yet playing; once dragging ends, a
		// playing emitter is stopped and its particles cleared.
		if (this.Emitter.isPlaying == false && Target2.Instance.DragObject == this.PhysObj)
		{
			this.Emitter.Play();
		}
		else if (!Target2.Instance.DragObject || Target2.Instance.DragObject != this.PhysObj)
		{
			if (this.Emitter.isPlaying)
			{
				this.Emitter.Stop();
				this.Emitter.Clear();
			}
		}
	}

	void updateOutlines()
	{
		this.Outliner.SetVisibility(Target2.Instance.DragObject == this.PhysObj);		
	}
}
