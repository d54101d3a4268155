/*
 * Base for login requests to the account service: the device UUID and package name are added to
 * every form, and on success the cookie is stored and the JSON reply is parsed into LoginResult
 * before the base handler runs.
 */
using UnityEngine;

public abstract class WUAuthentication : TorlatraRequest
{
	public class LoginResult : Torlatra.Result
	{
		public string	pid;
		public string	name;
		public int		token;
	}
	protected LoginResult	m_result;
	
	/// <summary>
	/// Valid only after a successful reply, because m_result is null until then.
	/// </summary>
	public    string	PID		{ get { return m_result.pid; } }
	public    string	NAME	{ get { return m_result.name; } }
	public    int		TOKEN	{ get { return m_result.token; } }

	protected const string	TAG_EMAIL		= "email";
	protected const string	TAG_PASSWORD	= "password";
	protected const string	TAG_NAME		= "name";
	
	protected override WWW  _Request(string url, WWWForm data)
	{
		data.AddField( TAG_UUID			, MELDATOPluginManager.GetUUID() );
		data.AddField( "package_name"	, MELDATOPluginManager.GetPackageName() );
		
		return base._Request( url, data );
	}
	
	protected override void OnRequestSuccess(WWW www)
	{
		SetCookieInfo( www );
		
		m_result = JsonFx.Json.JsonReader.Deserialize<LoginResult>( www.text );
		
		base.OnRequestSuccess( www );
	}
}
