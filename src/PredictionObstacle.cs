/*
 * A component that marks a collider as an obstacle, with its bounce and instakill settings.
 */
using UnityEngine;

public class PredictionObstacle : MonoBehaviour
{
	public PredictionType Type;
	public Collider2D Collider;
	public CircleCollider2D CircleCollider;
	public TopCollide TopCollider;
	public float Bounce;
	public bool Instakill;
}
