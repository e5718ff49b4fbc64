/*
 * Holds a float health that Hurt lowers, never below zero, and ResetHealth refills to maxHealth.
 */
using UnityEngine;

[AddComponentMenu("Core/Health")]
public class Health : MonoBehaviour
{
	public float maxHealth = 100;
	public float health = 100;

	public void Hurt( float damage )
	{
		health = Mathf.Max( 0, health - damage );
	}

	public void ResetHealth()
	{
		health = maxHealth;
	}
}
