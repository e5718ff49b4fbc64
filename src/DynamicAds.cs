/*
 * Fetches an advert texture at Start: one coroutine returns JSON, OnGetLink builds a URL from its
 * path and image fields, and OnGetAds puts the download on this renderer's material.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicAds : MonoBehaviour 
{

	public void Start()
	{
		StartCoroutine( Connection.GetAdsImageLink( this.OnGetLink ) );
	}

	public void OnGetLink( string res )
	{
		// A missing key or unparsable reply throws here and is only printed.
		try
		{
			Dictionary<string, object> dict = MiniJSON.Json.Deserialize( res ) as Dictionary<string, object>;
			StartCoroutine( Connection.GetAdsImage( dict[ "path" ] + "/" + dict[ "image" ], this.OnGetAds ) );
		}
		catch( System.Exception err )
		{
			print( err.Message );
		}
	}

	public void OnGetAds( Texture tex )
	{
			renderer.material.mainTexture = tex;
	}

}
