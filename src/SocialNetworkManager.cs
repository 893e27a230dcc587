/*
 * Keeps one persistent instance across scenes and wraps SocialServices for Facebook and Twitter.
 * Login methods raise the logged event when the login call reports success. Each post method
 * builds the game or score message and sends it through PostMessage, which logs in first if needed
 * and raises the network's posted event when the post succeeds.
 */
using UnityEngine;
using System;

/// <summary>
/// Facebook and Twitter: login and posting the game or a score. Posting logs in first when needed; a post that went
/// out raises the network's posted event (the "share the game" achievement).
/// </summary>
public class SocialNetworkManager : MonoBehaviour
{
	public static SocialNetworkManager instance = null;

	public Action E_evntFacebookLogged;
	public Action E_evntTwitterLogged;
	public Action E_evntFacebookPosted;
	public Action E_evntTwitterPosted;

	public string shareGameMessage = "Playing a fast arcade space shooter on my phone. Come and try it!";
	public string shareScoreMessage = "I just scored {0} points in this arcade space shooter. Can you beat it?";

	void Awake()
	{
		// A second copy is destroyed, so events are always wired on the first instance.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public bool CheckFacebookIsLogged()
	{
		return SocialServices.IsLogged(SocialServices.Facebook);
	}

	public bool CheckTwitterIsLogged()
	{
		return SocialServices.IsLogged(SocialServices.Twitter);
	}

	public void LoginFacebook()
	{
		if (SocialServices.Login(SocialServices.Facebook) && E_evntFacebookLogged != null)
			E_evntFacebookLogged();
	}

	public void LoginTwitter()
	{
		if (SocialServices.Login(SocialServices.Twitter) && E_evntTwitterLogged != null)
			E_evntTwitterLogged();
	}

	public void PostInFacebook()
	{
		PostMessage(SocialServices.Facebook, shareGameMessage);
	}

	public void PostScoreToFacebookWall(int score)
	{
		PostMessage(SocialServices.Facebook, string.Format(shareScoreMessage, score));
	}

	public void PostInTwitter()
	{
		PostMessage(SocialServices.Twitter, shareGameMessage);
	}

	public void PostScoreInTwitter(int score)
	{
		PostMessage(SocialServices.Twitter, string.Format(shareScoreMessage, score));
	}

	private void PostMessage(string network, string message)
	{
		bool facebook = (network == SocialServices.Facebook);
		// The post is attempted whatever the login result was.
		if (!SocialServices.IsLogged(network))
		{
			if (facebook) LoginFacebook();
			else LoginTwitter();
		}

		if (SocialServices.Post(network, message))
		{
			// Any network other than Facebook is treated as Twitter here.
			Action posted = facebook ? E_evntFacebookPosted : E_evntTwitterPosted;
			if (posted != null) posted();
		}
	}
}
