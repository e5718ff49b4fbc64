using UnityEngine;

/// <summary>
/// On-screen stick: a touch on its texture gives position -1..1 on each axis, measured from the
/// texture's centre to its edges. No touch on it gives zero.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
	public Vector2 position;

	public void Update()
	{
		position = Vector2.zero;
		for( int i = 0; i < Input.touchCount; i++ )
		{
			Vector2 touch = Input.GetTouch( i ).position;
			if( !guiTexture.HitTest( touch ) )
				continue;
			Rect rect = guiTexture.GetScreenRect();
			position.x = Mathf.Clamp( ( touch.x - rect.center.x ) / ( rect.width * 0.5f ), -1, 1 );
			position.y = Mathf.Clamp( ( touch.y - rect.center.y ) / ( rect.height * 0.5f ), -1, 1 );
			return;
		}
	}
}
