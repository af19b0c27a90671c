// Stand-in for Stan's Assets' Twitter plugin (SPTwitter, TwitterPostingTask, TWResult), written from this project's
// callers: Init and the sign-in answer on a later frame (GAME_TWITTER_REFUSE=1 refuses the sign-in), posts of a
// signed-in user are kept in memory and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TWResult
{
    public bool IsSucceeded { get; private set; }
    public string data { get; private set; }

    public TWResult(bool succeeded, string data)
    {
        IsSucceeded = succeeded;
        this.data = data;
    }
}

public class TwitterPostingTask
{
    public event Action<TWResult> ActionComplete = delegate { };

    internal void Complete(TWResult result)
    {
        ActionComplete(result);
    }
}

public class SPTwitter : SA.Common.Pattern.Singleton<SPTwitter>
{
    public event Action<TWResult> OnTwitterInitedAction = delegate { };
    public event Action<TWResult> OnAuthCompleteAction = delegate { };
    public event Action<TWResult> OnPostingCompleteAction = delegate { };

    private bool inited;
    private readonly List<string> posts = new List<string>();

    /// <summary>True once the user has signed in to Twitter in this session.</summary>
    public bool IsAuthed { get; private set; }

    public void Init()
    {
        Later(() =>
        {
            inited = true;
            OnTwitterInitedAction(new TWResult(true, ""));
        });
    }

    public void AuthenticateUser()
    {
        Later(() => OnAuthCompleteAction(SignIn()));
    }

    private TWResult SignIn()
    {
        if (!inited)
        {
            return new TWResult(false, "Twitter is not initialized");
        }
        IsAuthed = Setting("GAME_TWITTER_REFUSE") != "1";
        return IsAuthed ? new TWResult(true, Environment.UserName) : new TWResult(false, "The user refused the Twitter sign-in");
    }

    /// <summary>Posts the text, signing the user in first when needed; the task answers on a later frame.</summary>
    public TwitterPostingTask PostWithAuthCheck(string text)
    {
        TwitterPostingTask task = new TwitterPostingTask();
        Later(() =>
        {
            TWResult result = IsAuthed ? new TWResult(true, "") : SignIn();
            if (result.IsSucceeded)
            {
                posts.Add(text);
                Debug.Log("[Twitter] posted (" + posts.Count + "): " + text);
                result = new TWResult(true, text);
            }
            task.Complete(result);
            OnPostingCompleteAction(result);
        });
        return task;
    }
}
