/*
 * Logs in to the portal server and holds the session. StartAuthorize either logs in automatically
 * with the credentials remembered in PlayerPrefs or shows AuthorizationView. Authorize posts the
 * login form through HttpManager. On success LoggedIn stores the token and user key, saves the
 * remember settings, hides the view, informs Spy and raises OnLoggedIn; on failure LoginFailed
 * shows an error. Later requests add the token through AuthHeaders, and NewWelridexSession ends
 * the session and reloads the "Start" level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/**
  * Вход на учебный портал и обмен с его сервером (TPU)
*/
public class AuthorizationController : Singleton<AuthorizationController>
{
    // Адрес сервера портала
    public string serverUrl = "http://127.0.0.1:8080";

    /// <summary>
    /// NewSessionStarted raises OnLogout before it clears userKey, so listeners can still read the
    /// old UserKey while they save.
    /// </summary>
    public event Action OnLoggedIn;
    public event Action OnLogout;

    // Действия пользователя с сервера (null пока не загружены)
    public string TpuActions_text { get; private set; }

    // Ключ пользователя для PlayerPrefs ("" пока не выполнен вход)
    public string UserKey
    {
        get { return userKey; }
    }

    /// <summary>
    /// Stays empty until a successful login and is emptied again by NewSessionStarted;
    /// OnApplicationQuit and Program.User test its length.
    /// </summary>
    private string userKey = string.Empty;
    private string login;
    /// <summary>
    /// Null before login; AuthHeaders adds the Authorization header only while this is non-empty.
    /// </summary>
    private string token;

    // "Запомнить меня": сохраняется при входе
    private const string RememberKey = "auth_remember";
    private const string LoginKey = "auth_login";
    /// <summary>
    /// Holds an empty string when the user did not ask to be remembered.
    /// </summary>
    private const string PasswordKey = "auth_password";

    /// <summary>
    /// Filled by JsonFx from fields of the same names, e.g. {"token":"t1","user":"u1"}.
    /// </summary>
    private class RestLogin
    {
        public string token;
        public string user;
    }

    private class RestRating
    {
        public int points;
    }

    /**
     * Адрес метода сервера из частей пути
    */
    public static string UrlTpu(params string[] parts)
    {
        return Singleton<AuthorizationController>.inst.serverUrl.TrimEnd('/') + "/" + string.Join("/", parts);
    }

    /**
     * После заставки: автоматический вход с сохранёнными данными или окно входа
    */
    public void StartAuthorize()
    {
        // GetInt returns 0 for a missing key, so on a first run the login window is shown.
        if (PlayerPrefs.GetInt(RememberKey) == 1 && Singleton<AuthorizationView>.inst.enableAutoAuthorization)
        {
            // remember is passed as true so the stored credentials are written again; auto makes a
            // failure show the window.
            Authorize(PlayerPrefs.GetString(LoginKey), PlayerPrefs.GetString(PasswordKey), true, true);
        }
        else
        {
            Singleton<AuthorizationView>.inst.Show();
        }
    }

    /**
     * Вход; auto - автоматический вход (при неудаче показывается окно входа)
    */
    public void Authorize(string login, string password, bool remember, bool auto)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["login"] = login;
        form["password"] = password;

        // The lambdas capture login, password, remember and auto, so the callbacks get them
        // without extra fields.
        StartCoroutine(Singleton<HttpManager>.inst.PostRequest(UrlTpu("login"), form, new Dictionary<string, string>(),
            (HttpResult result) => LoggedIn(result, login, password, remember),
            (HttpResult result) => LoginFailed(result, auto)));
    }

    void LoggedIn(HttpResult result, string login, string password, bool remember)
    {
        RestLogin answer = JsonReader.Deserialize<RestLogin>(result.text);
        token = answer.token;
        userKey = answer.user;
        this.login = login;

        // Remember flag, login and password are all written before Save, so the next start sees
        // them together.
        PlayerPrefs.SetInt(RememberKey, remember ? 1 : 0);
        PlayerPrefs.SetString(LoginKey, login);
        PlayerPrefs.SetString(PasswordKey, remember ? password : string.Empty);
        PlayerPrefs.Save();

        Singleton<AuthorizationView>.inst.Hide();
        Spy.Inform(Spy.Act.LogOn, login);
        if (OnLoggedIn != null)
            OnLoggedIn();
    }

    void LoginFailed(HttpResult result, bool auto)
    {
        Debug.LogWarning("AuthorizationController: login failed: " + result.error);
        AuthorizationView view = Singleton<AuthorizationView>.inst;
        // An automatic attempt never opened the window, so it is shown before the error is shown.
        if (auto)
            view.Show();
        // 401 - неверный логин или пароль, иначе сервер недоступен
        view.errorText.text = result.error != null && result.error.Contains("401") ? "Неверный логин или пароль" : "Нет связи с сервером";
        view.ShowError();
    }

    /**
     * Отправить запрос серверу: POST через HttpManager, прочие методы (PUT) через HTTP.Request
    */
    public void SendTPU(string method, string url, Dictionary<string, string> headers, string body,
        Action<HttpResult> ok, Action<HttpResult> fail)
    {
        // POST takes a string body through HttpManager; every other method goes through Request
        // below. Both get the token headers.
        if (method == "POST")
            StartCoroutine(Singleton<HttpManager>.inst.PostRequest(url, body, AuthHeaders(headers), ok, fail));
        else
            StartCoroutine(Request(method, url, AuthHeaders(headers), body, ok, fail));
    }

    IEnumerator Request(string method, string url, Dictionary<string, string> headers, string body,
        Action<HttpResult> ok, Action<HttpResult> fail)
    {
        // body is encoded as UTF-8, so it must not be null.
        HTTP.Request req = new HTTP.Request(method, url, Encoding.UTF8.GetBytes(body));
        foreach (var h in headers)
        {
            req.headers.Set(h.Key, h.Value);
        }

        // Waits for Send, then polls isDone once per frame; success means only that no exception
        // was recorded.
        yield return req.Send();
        while (!req.isDone) yield return null;
        if (req.exception == null)
            ok(new HttpResult(req.response.Text, string.Empty));
        else
            fail(new HttpResult(req.exception.ToString(), req.exception.Message));
    }

    // заголовки запроса с токеном сессии
    Dictionary<string, string> AuthHeaders(Dictionary<string, string> headers)
    {
        // Copies the caller's headers so they are not changed; null gives an empty set.
        Dictionary<string, string> h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(token))
            h["Authorization"] = "Bearer " + token;
        return h;
    }

    /**
     * Загрузить действия пользователя, начиная с номера from, в TpuActions_text
    */
    public void GetTpuActions(int from)
    {
        // Reset to null so a poller can tell "loading" from "loaded"; a failure sets it to "" so
        // that wait ends. from=5 requests ".../actions?from=5".
        TpuActions_text = null;
        StartCoroutine(Singleton<HttpManager>.inst.GetRequest(UrlTpu("actions") + "?from=" + from, AuthHeaders(null),
            (HttpResult result) => TpuActions_text = result.text,
            (HttpResult result) =>
            {
                Debug.LogWarning("AuthorizationController: actions not loaded: " + result.error);
                TpuActions_text = string.Empty;
            }));
    }

    /**
     * Очки, начисленные сервером
    */
    public void LoadPlayerRating()
    {
        StartCoroutine(Singleton<HttpManager>.inst.GetRequest(UrlTpu("rating"), AuthHeaders(null),
            (HttpResult result) => MessagesView.ShowMessage("Начислено очков: " + JsonReader.Deserialize<RestRating>(result.text).points),
            (HttpResult result) => MessagesView.ShowMessage("Не удалось получить очки с сервера: " + result.error)));
    }

    /**
     * Новая сессия на сервере: всё накопленное пропадает, игра перезапускается
    */
    public void NewWelridexSession()
    {
        // Posts an empty JSON object through SendTPU, so the current token is sent.
        SendTPU("POST", UrlTpu("session"), null, "{}", NewSessionStarted,
            (HttpResult result) => MessagesView.ShowMessage("Не удалось начать новую сессию: " + result.error));
    }

    void NewSessionStarted(HttpResult result)
    {
        // Spy and OnLogout come before userKey and token are cleared.
        Spy.Inform(Spy.Act.LogOff, login);
        if (OnLogout != null)
            OnLogout();
        userKey = string.Empty;
        token = null;
        // Reloads the first level, which starts the whole login sequence again.
        Application.LoadLevel("Start");
    }

    void OnApplicationQuit()
    {
        // сохранение при выходе делают сами слушатели (их OnApplicationQuit)
        if (userKey.Length > 0)
            Spy.Inform(Spy.Act.LogOff, login);
    }
}
