/*
 * The levels of the start, as the host builds them: "Start" holds Starter; "Main" holds
 * MainController and the Grid objects, the logo splash, the login screen, Spy, HttpManager with
 * its controller, the DEBUG prefab as a resource, and what they touch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Program replaces this from its first argument before Register; BuildMain copies it into
    /// AuthorizationController.serverUrl.
    /// </summary>
    public static string ServerUrl = "http://127.0.0.1:8080";
    /// <summary>
    /// Root objects of the level being built, kept inactive until Activate.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        // Each level name is bound to the builder that creates its objects.
        EngineHost.RegisterLevel("Start", BuildStart);
        EngineHost.RegisterLevel("Main", BuildMain);
    }

    /// <summary>
    /// Created inactive, as in Unity, so the scripts added to it do not wake until every object and
    /// field is set; Activate switches all roots on together.
    /// </summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// SetParent with false keeps the local position instead of the world one.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static void Activate()
    {
        foreach (GameObject go in roots) go.SetActive(true);
        // Cleared so the next level starts with no leftover roots.
        roots.Clear();
    }

    public static void BuildStart()
    {
        GameObject starter = Root("Starter");
        GameObject error = Ui("Error", starter, false);
        error.AddComponent<Image>();
        Label("ErrorText", error, "Недостаточно видеопамяти");
        // Error starts inactive and is handed to Starter before the root wakes.
        starter.AddComponent<Starter>().Error = error;
        Activate();
    }

    public static void BuildMain()
    {
        // The portal, its HTTP and the activity log.
        GameObject services = Root("Services");
        Ui("HttpController", services).AddComponent<HttpWWWController>();
        Ui("HttpManager", services).AddComponent<HttpManager>();
        // serverUrl is set while the root is inactive, so it is in place before the controller
        // runs.
        Ui("AuthorizationController", services).AddComponent<AuthorizationController>().serverUrl = ServerUrl;
        Ui("Spy", services).AddComponent<Spy>();
        Ui("CommonData", services).AddComponent<CommonData>().collections = new List<CollectionGroup>();
        Ui("CommonMessages", services).AddComponent<CommonMessages>();
        GameObject audio = Ui("AudioController", services);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioListener>();
        AudioController audioController = audio.AddComponent<AudioController>();
        // Empty clip arrays, so the controller has nothing to play but never sees null.
        audioController.sounds = new AudioClip[0];
        audioController.musics = new AudioClip[0];
        Ui("LocationCollectionsManager", services).AddComponent<LocationCollectionsManager>();

        // MainController and the Grid objects.
        GameObject main = Root("Main");
        main.AddComponent<MainController>();
        main.AddComponent<PlayerController>();
        main.AddComponent<MissionSelectionController>();
        EnviromentController env = main.AddComponent<EnviromentController>();
        env.MissonSelectionEnviroment = Ui("MissonSelectionEnviroment", main);
        env.Camera = Ui("Camera", main);
        env.Camera.AddComponent<Camera>();
        env.MissionSelectCanvas = Ui("MissionSelectCanvas", main);
        UIController ui = main.AddComponent<UIController>();
        ui.BlackoutImage = Ui("Blackout", main).AddComponent<Image>();
        GameObject missionManager = Ui("MissionManager", main);
        MissionManager missions = missionManager.AddComponent<MissionManager>();
        // Starts inactive; the mission manager shares the camera and menu canvas with
        // EnviromentController.
        missions.missionRoot = Ui("MissionRoot", main, false);
        missions.mainCamera = env.Camera;
        missions.menuObject = env.MissionSelectCanvas;

        // The logo splash, then the login screen.
        GameObject canvas = Root("Canvas");
        GameObject login = Ui("Authorization", canvas);
        AuthorizationView view = login.AddComponent<AuthorizationView>();
        // Inactive until AuthorizationView shows it; Program.LoginShown waits on this object being
        // active.
        view.authorizationPanel = Ui("LoginPanel", login, false).AddComponent<Image>();
        GameObject panel = view.authorizationPanel.gameObject;
        Label("Title", panel, "Вход на учебный портал");
        view.loginField = Ui("Login", panel).AddComponent<InputField>();
        view.passwordField = Ui("Password", panel).AddComponent<InputField>();
        view.rememberParams = Ui("Remember", panel).AddComponent<Toggle>();
        Label("RememberLabel", view.rememberParams.gameObject, "Запомнить меня");
        view.loginButton = Ui("LoginButton", panel).AddComponent<Button>();
        // Each button's onClick is wired to the view method it triggers.
        view.loginButton.onClick.AddListener(view.Login);
        Label("LoginLabel", view.loginButton.gameObject, "Войти");
        view.registerButton = Ui("RegisterButton", panel).AddComponent<Button>();
        view.registerButton.onClick.AddListener(view.Register);
        Label("RegisterLabel", view.registerButton.gameObject, "Регистрация");
        // Starts inactive; LoginFailed fills errorText and shows it.
        view.errorPanel = Ui("ErrorPanel", login, false).AddComponent<Image>();
        view.errorText = Label("ErrorText", view.errorPanel.gameObject, string.Empty);
        Button close = Ui("CloseError", view.errorPanel.gameObject).AddComponent<Button>();
        close.onClick.AddListener(view.CloseError);
        EventSystem events = Ui("EventSystem", canvas).AddComponent<EventSystem>();
        // The login field gets the first selection.
        events.firstSelectedGameObject = view.loginField.gameObject;

        GameObject logos = Ui("StartLogoShow", canvas);
        logos.AddComponent<Image>();
        StartLogoShow show = logos.AddComponent<StartLogoShow>();
        // Two logo frames, inactive at first, each with durations of 1 s in, 1.5 s held and 1 s
        // out, 3.5 s in all.
        show.Logos = new[] { "Logo1", "Logo2" }.Select(name => new StartLogoShow.StartLogoFrame
        {
            Logo = Ui(name, logos, false).AddComponent<Image>(),
            DurationIn = 1f, Duration = 1.5f, DurationOut = 1f
        }).ToArray();

        // The DEBUG prefab is registered as a resource before the roots are activated.
        EngineHost.RegisterResource("DEBUG", BuildDebug());
        Activate();
    }

    // The DEBUG prefab: its menu (child 0) with a panel of action lines, the line prefab, and the log views.
    public static GameObject BuildDebug()
    {
        var prefab = new GameObject("DEBUG", typeof(RectTransform));
        EngineHost.MakeAsset(prefab);
        // Menu is created first, so it is child 0, which DEBUG.Start reads as its menu.
        GameObject menu = Ui("Menu", prefab);
        // DEBUG finds this panel by its VerticalLayoutGroup.
        Ui("Panel", menu).AddComponent<VerticalLayoutGroup>();
        DEBUG debug = prefab.AddComponent<DEBUG>();
        // The line template sits under the prefab, not under the panel; FillDEBUG clones it into
        // Panel.
        debug.Line = Ui("Line", prefab);
        debug.Line.AddComponent<Button>();
        Label("Text", debug.Line, string.Empty);
        // Both log views start inactive and are opened by ShowHideLog and ShowSpy.
        debug.LOG = DebugView("Log", menu);
        debug.LOGSPY = DebugView("SpyLog", menu);
        return prefab;
    }

    static DebugText DebugView(string name, GameObject parent)
    {
        GameObject view = Ui(name, parent, false);
        // Each view holds its object, its text and a scrollbar that the log handlers reset to 0.
        return new DebugText { OBJECT = view, TEXT = Label("Text", view, string.Empty), SCROLL = Ui("Scroll", view).AddComponent<Scrollbar>() };
    }
}
