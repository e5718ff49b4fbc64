/*
 * Each server call is a coroutine that the caller has to run, for example with StartCoroutine, and
 * nothing is sent until then. A request sends a POST when it has form fields and a GET when it has
 * none. It waits on the WWW request and hands the callback either the response text or "404".
 * isGuest and userID are static and shared by all calls, so they must be set before the progress,
 * score and purchase calls, which send userID as user_id.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's client of its server, whose base address comes from GAME_SERVER_URL. Every call is a
/// coroutine; a failed request answers "404". Guests play offline: their progress stays in the
/// PlayerPrefs string "dat" and a guest's purchase answers "-1".
/// </summary>
public static class Connection
{
	public static bool isGuest;
	public static string userID;

	private static string Url( string path )
	{
		// The path is appended as it is, so a base address taken from the variable must end with a
		// slash, as the default does.
		return ( Environment.GetEnvironmentVariable( "GAME_SERVER_URL" ) ?? "http://localhost:8080/" ) + path;
	}

	private static WWWForm Form( params string[] fields )
	{
		WWWForm form = new WWWForm();
		// Fields come as name/value pairs, so Form("username", u, "password", p) adds two fields.
		for( int i = 0; i < fields.Length; i += 2 )
			form.AddField( fields[ i ], fields[ i + 1 ] );
		return form;
	}

	private static WWW Send( string path, WWWForm form )
	{
		return form == null ? new WWW( Url( path ) ) : new WWW( Url( path ), form );
	}

	private static string Answer( WWW www )
	{
		// Any transport or HTTP error turns into the text "404", so the callback cannot tell which
		// error happened.
		return string.IsNullOrEmpty( www.error ) ? www.text : "404";
	}

	private static IEnumerator Request( string path, WWWForm form, Action<string> callback )
	{
		WWW www = Send( path, form );
		yield return www;
		callback( Answer( www ) );
	}

	public static IEnumerator LogIn( string username, string password, Action<string> callback )
	{
		return Request( "login", Form( "username", username, "password", password ), callback );
	}

	public static IEnumerator Register( string username, string password, string referral, string email, Action<string> callback )
	{
		return Request( "register", Form( "username", username, "password", password, "email", email, "referral", referral ), callback );
	}

	public static IEnumerator LoadScore( Action<string> callback )
	{
		return Request( "scores", null, callback );
	}

	public static IEnumerator LoadProgress( Action<string> callback )
	{
		if( isGuest )
		{
			// A guest's data is not fetched from the server, and null goes to PlayerData.Load in
			// place of a server text.
			PlayerData.Load( null, callback );
			yield break;
		}
		WWW www = Send( "progress/load", Form( "user_id", userID ) );
		yield return www;
		// Only a successful response reaches PlayerData.Load. A failed one reports "404" straight
		// to the callback.
		if( Answer( www ) == "404" )
			callback( "404" );
		else
			PlayerData.Load( www.text, callback );
	}

	public static IEnumerator SaveProgress( string data, Action callback )
	{
		// A guest's save is written at once, without waiting for any request.
		if( isGuest )
			PlayerPrefs.SetString( "dat", data );
		else
			yield return Send( "progress/save", Form( "user_id", userID, "data", data ) );
		// The callback runs whether or not the save request succeeded, because its answer is never
		// read.
		callback();
	}

	public static IEnumerator SubmitScore( string score, Action callback )
	{
		if( !isGuest )
			yield return Send( "score", Form( "user_id", userID, "score", score ) );
		// For a guest, no score is sent, but the callback still runs.
		callback();
	}

	public static IEnumerator Purchase( string item, string description, int price, Action<string> callback )
	{
		if( isGuest )
		{
			callback( "-1" );
			yield break;
		}
		WWW www = Send( "purchase", Form( "user_id", userID, "item", item, "description", description, "price", price.ToString() ) );
		yield return www;
		callback( Answer( www ) );
	}

	public static IEnumerator GetAdsImageLink( Action<string> callback )
	{
		return Request( "ads", null, callback );
	}

	public static IEnumerator GetAdsImage( string url, Action<Texture> callback )
	{
		WWW www = new WWW( url );
		yield return www;
		// When the download fails, the callback is never called.
		if( string.IsNullOrEmpty( www.error ) )
			callback( www.texture );
	}
}
