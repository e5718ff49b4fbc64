using UnityEngine;

/// <summary>
/// The player stays at z 0 while the world scrolls toward it at the level's speed. A mover rides
/// that scroll and is put away once it is behind the player.
/// </summary>
[AddComponentMenu("Core/Mover")]
public class Mover : MonoBehaviour
{
	public float speed;
	public float behind = -10;

	private LevelManager levelManager;
	private Transform me;

	public void Start()
	{
		me = transform;
		levelManager = Camera.main.GetComponent<LevelManager>();
	}

	public void Update()
	{
		speed = levelManager.speed;
		me.position += Vector3.back * speed * Time.deltaTime;
		if( me.position.z < behind )
			gameObject.SetActive( false );
	}
}
