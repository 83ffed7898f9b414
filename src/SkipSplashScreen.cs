/*
 * Runs the first-launch loading flow: the first Start in the process either marks data as ready
 * (off Android) or begins the expansion-file path, and Update waits for a short delay, the data
 * flag and the bad-word filter before it initialises game data and loads the HomeScreen scene
 * asynchronously. The static isOpenFirstTime flag makes every later instance hide the loading UI
 * and do nothing. dataLoaded is the handoff between the loaders, which set it, and Update, which
 * polls it. SetDownloadingProgress and SetLoadingScreenProgress both write lblMessage and
 * progressBar, one for downloads and one for the rotating loading texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkipSplashScreen : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads; only the first instance to reach Start
    /// does the loading work.
    /// </summary>
    public static bool isOpenFirstTime = true;
	
    [SerializeField]
    private bool quit;
	
    [SerializeField]
    private GameObject loadingContainer;
	
    [SerializeField]
    private UILabel lblMessage;
	
    [SerializeField]
    private UILabel lblError;
	
    [SerializeField]
    private UISprite progressBar;

    /// <summary>
    /// Update does nothing until this scaled-time countdown passes, and both the quit check and the
    /// data check wait for it.
    /// </summary>
    [SerializeField]
    private float delay = .1f;
	
    /// <summary>
    /// Set once game data is available, either off Android, from the saved OBB flag, or after a
    /// successful load; Update polls it.
    /// </summary>
    private bool dataLoaded;
    /// <summary>
    /// Set as the first step of LoadHomeScreen, so Update starts that coroutine only once.
    /// </summary>
    private bool loadingHomeScreen;
    /// <summary>
    /// Set by SetLoadingScreenProgress after the last text has shown; LoadHomeScreen waits for it
    /// before allowing scene activation.
    /// </summary>
    private bool loadingTextFinished;
    private string assetBundlePath;
    private int assetBundleVersion;
    private uint assetBundleCRC;

    /// <summary>
    /// The number of texts sets how the 0.85 progress span is divided in SetLoadingScreenProgress.
    /// </summary>
    private string[] loadingTexts = new string[] {
        "Tying shoe laces... ",
        "Stretching body... ",
        "Swinging racket... ",
        "Bouncing balls... ",
        "Charging power shots!" 
    };

    private int loadingTextMax;
    private int loadingTextIndex;
    private float loadingTextTimer;

    private string expPath;
    private string logtxt;
    /// <summary>
    /// alreadyLogged limits the logging and first loadLevel start in DownloadOBB to one per
    /// instance; downloadStarted lets only one loadLevel coroutine do the load.
    /// </summary>
    private bool alreadyLogged;
    private bool downloadStarted;
	
    void Start ()
    {

        // Any later instance hides the loading UI and skips all loading.
        if (!SkipSplashScreen.isOpenFirstTime) {
            loadingContainer.SetActive (false);
            return;
        }
        SkipSplashScreen.isOpenFirstTime = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Off Android no expansion file is fetched, so data counts as loaded at once.
        if (!GooglePlayDownloader.RunningOnAndroid ()) {
            dataLoaded = true;
            loadingContainer.SetActive (false);
        } else {
            DownloadOBB ();
        }
    }

    void Update ()
    {
        if (loadingHomeScreen)
            return;

        delay -= Time.deltaTime;
        if (delay > 0)
            return;

        if (quit) {
            Application.Quit ();
            return;
        }

        // Both the data and the bad-word filter must be ready; the init calls run a single time
        // because LoadHomeScreen sets loadingHomeScreen before its first yield.
        if (dataLoaded && Crosstales.BadWord.BadWordFilter.isInitalized) {
            DataManager.LoadInitData ();
            GameConfig.Initialize ();
            DataManager.instance.UpdateNewestGameData ();
            DataManager.instance.AutoLoadInboxMessages ();
            StartCoroutine (LoadHomeScreen ());
        }
    }

    IEnumerator LoadHomeScreen ()
    {
        // Set before the first yield, so StartCoroutine has already set it when Update returns.
        loadingHomeScreen = true;
        loadingContainer.SetActive (true);
        lblError.text = string.Empty;
        loadingTextIndex = 0;
        loadingTextTimer = Time.realtimeSinceStartup;
        SetLoadingScreenProgress (0f);

        yield return null;

        AsyncOperation asyncScreen = Application.LoadLevelAsync ("HomeScreen");
        // Activation is held back so the scene does not switch until the loading texts have
        // cycled.
        asyncScreen.allowSceneActivation = false;

        // Passing 1 reaches every text's target, so texts advance only at the 0.4 s spacing: five
        // texts take a little over 2 s before loadingTextFinished is set.
        while (!loadingTextFinished) {
            SetLoadingScreenProgress (1f);
            yield return null;
        }

        asyncScreen.allowSceneActivation = true;

        // The texts restart at index 0 here and advance again as the scene progress passes each
        // target.
        while (!asyncScreen.isDone) {
            SetLoadingScreenProgress (asyncScreen.progress);
            yield return null;
        }
    }

    /// <summary>
    /// Reads only the reachability state Unity reports, not whether a request will succeed.
    /// </summary>
    public bool isInternetReachable {
        get {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    private void CheckAssetBundle ()
    {
        // A saved path longer than 5 characters counts as a cached bundle, and its saved version
        // and CRC are reused; uint.Parse needs the saved CRC to be a numeric string.
        if (PlayerPrefs.GetString ("AssetBundle_Path", string.Empty).Length > 5) {
            loadingContainer.SetActive (false);
            lblError.text = string.Empty;

            StartCoroutine (LoadCachedAssetBundle (PlayerPrefs.GetString ("AssetBundle_Path"),
                                                      PlayerPrefs.GetInt ("AssetBundle_Version"),
                                                      uint.Parse (PlayerPrefs.GetString ("AssetBundle_CRC"))));
        } else {
            // Otherwise the config file is fetched to learn the bundle's path, version and CRC.
            string assetBundleConfigPath = "https://assets.example/tennis/tennis.cfg";
            StartCoroutine (LoadAssetBundleConfig (assetBundleConfigPath));
        }
    }

    private void LoadedAssetBundle (AssetBundle p_assetBundle, string p_error, bool p_downloadDirectlyNotCache)
    {
        // A null bundle or a non-empty error both count as failure: dataLoaded is false, so Update
        // never proceeds and the message stays on screen.
        if (p_assetBundle == null || (p_error != null && p_error != string.Empty)) {
            dataLoaded = false;
            loadingContainer.SetActive (false);
            SetDownloadingProgress (0f);
            lblMessage.text = "Data corrupted!";
            lblError.text = string.Empty;
            Debug.LogError ("---> Asset bundle file is corrupted: " + p_error);
        } else {
            // Only a fresh download writes the keys that CheckAssetBundle reads.
            if (p_downloadDirectlyNotCache) {
                // Save info to make sure we load from cache next time
                PlayerPrefs.SetString ("AssetBundle_Path", assetBundlePath);
                PlayerPrefs.SetInt ("AssetBundle_Version", assetBundleVersion);
                PlayerPrefs.SetString ("AssetBundle_CRC", assetBundleCRC.ToString ());
                PlayerPrefs.Save ();
            }
			
            dataLoaded = true;
            // The bundle is registered under the name "tennis" before data is flagged ready.
            AssetManager.SetLoadedBundle ("tennis", p_assetBundle);
            AssetManager.isLoaded = true;
            loadingContainer.SetActive (false);
        }
    }

    private IEnumerator LoadCachedAssetBundle (string p_assetBundlePath, int p_version, uint p_crc)
    {
        WWW www;
        www = WWW.LoadFromCacheOrDownload (p_assetBundlePath, p_version, p_crc);
        while (!www.isDone) {
            SetDownloadingProgress (www.progress);
            yield return null;
        }
        SetDownloadingProgress (1f);
        LoadedAssetBundle (www.assetBundle, www.error, false);
    }

    private IEnumerator LoadAssetBundleConfig (string p_assetBundleConfigPath)
    {
        SetDownloadingProgress (0f);
		
        // Polls reachability every second while showing the hint, then waits a further 2 s before
        // the request.
        while (!isInternetReachable) {
            lblError.text = "Please make sure you have internet connectivity and try again.";
            yield return new WaitForSeconds (1);
        }
        lblError.text = string.Empty;
        yield return new WaitForSeconds (2);

        WWW www;
        www = new WWW (p_assetBundleConfigPath);
        yield return www;
        // Any non-empty error ends the coroutine in the same failure state that LoadedAssetBundle
        // uses.
        if (www.error != null && www.error != string.Empty) {
            dataLoaded = false;
            loadingContainer.SetActive (false);
            SetDownloadingProgress (0f);
            lblMessage.text = "Data corrupted!";
            lblError.text = string.Empty;
            Debug.LogError ("---> Config file is corrupted: " + www.error);
            yield break;
        }

        // The JSON must hold android_path, android_ver and android_crc, cast as a string, an int
        // and a numeric string.
        Hashtable data = JsonSerializer.Decode<Hashtable> (www.text);
        www.Dispose ();
		
        assetBundlePath = (string)data ["android_path"];
        assetBundleVersion = (int)data ["android_ver"];
        assetBundleCRC = uint.Parse ((string)data ["android_crc"]);

        // The fields set above are what LoadedAssetBundle saves to PlayerPrefs after this
        // download.
        StartCoroutine (LoadAssetBundle (assetBundlePath, assetBundleVersion, assetBundleCRC));
    }
	
    private IEnumerator LoadAssetBundle (string p_assetBundlePath, int p_version, uint p_crc)
    {
        SetDownloadingProgress (0f);
		
        while (!isInternetReachable) {
            lblError.text = "Please make sure you have internet connectivity and try again.";
            yield return new WaitForSeconds (1);
        }
        lblError.text = string.Empty;
        yield return new WaitForSeconds (2);

        WWW www;
        www = WWW.LoadFromCacheOrDownload (p_assetBundlePath, p_version, p_crc);
        // Progress is sampled every 0.5 s, not every frame.
        while (!www.isDone) {
            SetDownloadingProgress (www.progress);
            yield return new WaitForSeconds (0.5f);
        }
		
        yield return new WaitForSeconds (.1f);
        SetDownloadingProgress (1f);
        // true marks a fresh download, so the bundle info gets saved.
        LoadedAssetBundle (www.assetBundle, www.error, true);
    }

    private void SetDownloadingProgress (float p_progress)
    {
        // Truncates to a whole percent: 0.456 shows 45%.
        int percent = (int)(p_progress * 100);
        lblMessage.text = "Downloading game data... " + percent.ToString () + "%";
        if (progressBar != null) {
            progressBar.fillAmount = p_progress;
        }
    }

    private void SetLoadingScreenProgress (float p_progress)
    {
        loadingTextMax = loadingTexts.Length;
        // Each text's threshold is its (index+1)/count share of 0.85; with 5 texts these are 0.17,
        // 0.34, 0.51, 0.68 and 0.85.
        float target = (float)(loadingTextIndex + 1) / loadingTextMax;
        target *= 0.85f;
        // Advances at most one text per call, and only 0.4 s after the last change; past the last
        // text it wraps to 0 and sets loadingTextFinished.
        if (p_progress >= target && Time.realtimeSinceStartup - loadingTextTimer > 0.4f) {
            loadingTextIndex++;
            loadingTextTimer = Time.realtimeSinceStartup;
            if (loadingTextIndex > loadingTextMax - 1) {
                loadingTextIndex = 0;
                loadingTextFinished = true;
            }
        }
        lblMessage.text = loadingTexts [loadingTextIndex];

        if (progressBar != null) {
            progressBar.fillAmount = p_progress;
        }
    }

    private void DownloadOBB ()
    {
        lblError.text = string.Empty;
		
        // A DownloadedOBB flag of 1, written by loadLevel on success, skips the whole OBB step.
        if (PlayerPrefs.GetInt ("DownloadedOBB") == 1) {
            dataLoaded = true;
            loadingContainer.SetActive (false);
            return;
        }
        //exit
        if (!GooglePlayDownloader.RunningOnAndroid ()) {
            lblMessage.text = "Use GooglePlayDownloader only on Android device!";
            return;
        }
		
        expPath = GooglePlayDownloader.GetExpansionFilePath ();
        // With no expansion path nothing is started, so dataLoaded stays false and this message
        // stays.
        if (expPath == null) {
            lblMessage.text = "External storage is not available!";
            //exit
			
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath (expPath);
			
            // If the main OBB already exists, loadLevel loads it; alreadyLogged keeps this to one
            // start per instance.
            if (!alreadyLogged) {
                alreadyLogged = true;
                log("expPath = " + expPath);
                log("Main = " + mainPath);
                if (mainPath != null) {
                    log("Main = " + mainPath.Substring(expPath.Length));
                    StartCoroutine(loadLevel());
                }
            }
            // With no main OBB, FetchOBB is asked to download it and loadLevel polls until the
            // file appears.
            if (mainPath == null) {
                lblMessage.text = "The game needs to download 200MB of game content. It's recommanded to use WIFI connexion.";
                GooglePlayDownloader.FetchOBB ();
                StartCoroutine (loadLevel ());
            }
        }
    }

    void log (string t)
    {
        // logtxt grows with every call and is only held in memory.
        logtxt = logtxt + t + "\n";
        print ("MYLOG " + t);
    }

    protected IEnumerator loadLevel ()
    {
        // Wait for the Bundle to be ready
        string mainPath;
        // Polls every 0.5 s with no time limit until the main OBB path is reported.
        do {
            yield return new WaitForSeconds (0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
            log ("waiting mainPath " + mainPath);
        } while (mainPath == null);

        // Only the first loadLevel to get here performs the load.
        if (!downloadStarted) {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            log ("downloading " + uri);
            WWW www;

            www = WWW.LoadFromCacheOrDownload (uri, 0);

            while (!www.isDone) {
                SetDownloadingProgress (www.progress);
                yield return new WaitForSeconds (0.5f);
            }

            yield return new WaitForSeconds (.1f);
            SetDownloadingProgress (1f);

            // Here only a null error counts as failure; on success the saved flag lets DownloadOBB
            // skip this step on later launches.
            if (www.error != null) {
                log ("wwww error " + www.error);
                lblMessage.text = "Data corrupted!";
            } else {
                PlayerPrefs.SetInt ("DownloadedOBB", 1);
                dataLoaded = true;
            }
            www.Dispose ();
        }
    }


}
