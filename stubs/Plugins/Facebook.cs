// Stand-in for the Facebook Unity SDK 6.x (FB, FBResult, the delegates, Facebook.HttpMethod): a local sign-in whose Graph API answers from what this run posted.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

// A reply: given text and error, or those of a finished WWW (and its texture).
public class FBResult
{
    readonly WWW www_;
    readonly string text_, error_;

    public FBResult(WWW www) { www_ = www; }
    public FBResult(string text, string error) { text_ = text; error_ = error; }

    public string Text { get { return www_ != null ? www_.text : text_; } }
    public string Error { get { return www_ != null ? www_.error : error_; } }
    public Texture2D Texture { get { return www_ != null ? www_.texture : null; } }
}

public static class FB
{
    public const string LocalUserId = "100000000000001", LocalUserName = "Local Player";
    static readonly HashSet<string> granted_ = new HashSet<string>();
    static long? score_;
    static int requests_;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    static void Answer(string call, FBResult r, FacebookDelegate callback)
    {
        Debug.Log("[FB] " + call + " -> " + (r.Error != null ? "error: " + r.Error : r.Text));
        callback?.Invoke(r);
    }
    static FBResult Reply(object o) { return new FBResult(JsonSerializer.Serialize(o), null); }

    // A new run: nobody signed in, nothing posted.
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        IsLoggedIn = false; UserId = ""; granted_.Clear(); score_ = null;
        Debug.Log("[FB] Init() -> initialized");
        onInitComplete?.Invoke();
    }

    /// <summary>
    /// Signs in at once as the fixed local user and adds the scope's names to the granted set,
    /// unlike the SDK, which shows a sign-in dialog.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        IsLoggedIn = true; UserId = LocalUserId;
        granted_.UnionWith((scope ?? "").Split(',').Select(s => s.Trim()).Where(s => s != ""));
        Answer("Login(" + scope + ")", Reply(new { is_logged_in = true, user_id = UserId, granted_scopes = string.Join(",", granted_) }), callback);
    }

    public static void Logout()
    {
        IsLoggedIn = false; UserId = ""; granted_.Clear();
        Debug.Log("[FB] Logout() -> logged out");
    }

    /// <summary>
    /// Answers locally, never over the network: only the permissions, posting a score and reading
    /// scores are known, and any other request gets an error.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        string path = query.Split('?')[0].TrimEnd('/');
        FBResult r;
        if (!IsLoggedIn) r = new FBResult(null, "An active access token must be used to query information about the current user.");
        else if (method == Facebook.HttpMethod.GET && path == "/me/permissions")
            r = Reply(new { data = granted_.Select(p => new { permission = p, status = "granted" }) });
        else if (method == Facebook.HttpMethod.POST && path == "/me/scores")
        {
            if (!granted_.Contains("publish_actions")) r = new FBResult(null, "(#200) Requires extended permission: publish_actions");
            else if (formData == null || !formData.TryGetValue("score", out string s) || !long.TryParse(s, out long score)) r = new FBResult(null, "(#100) The parameter score is required");
            else { score_ = score; r = Reply(new { success = true }); }
        }
        else if (method == Facebook.HttpMethod.GET && path.EndsWith("/scores"))
            r = Reply(new { data = score_ == null ? new object[0] : new object[] { new { user = new { id = LocalUserId, name = LocalUserName }, score = score_.Value } } });
        else r = new FBResult(null, "(#803) Unsupported request: " + method + " " + query);
        Answer("API(" + method + " " + query + (formData != null ? " " + string.Join("&", formData.Select(p => p.Key + "=" + p.Value)) : "") + ")", r, callback);
    }

    /// <summary>
    /// Succeeds at once with a counted request id and no dialog, unlike the SDK.
    /// </summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        FBResult r = IsLoggedIn ? Reply(new { request = (++requests_).ToString(), to = to ?? new string[0] }) : new FBResult(null, "Not logged in");
        Answer("AppRequest(" + title + ": " + message + ")", r, callback);
    }
}
