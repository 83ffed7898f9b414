/*
 * Keeps one persistent manager that saves and loads the player's save file, runs the lives and
 * energy counters, polls the inbox and fetches game configuration. Awake keeps the first instance
 * across scenes and loads user data once; quitting saves it again. Lives regrow one every 1800
 * seconds, tracked in UserData.timeOfNextLife as a Time.realtimeSinceStartup deadline, where -1
 * means full, and time spent offline is credited on load. Game config is read from local storage
 * first, then replaced from the server when the server reports a newer version.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// This is the wait before the first inbox poll and between later checks, in seconds.
    /// </summary>
    private const float inboxLoadingTime = 10f;
    public static DataManager instance;
    /// <summary>
    /// While this is true, the poll loop keeps waiting instead of requesting.
    /// </summary>
    public bool pauseLoadingInbox;

    #region Data Io

    public static int serverGameDataVersion = -1;
    /// <summary>
    /// These flags let UpdateNewestGameData start each config load at most once per run.
    /// </summary>
    public static bool loadedGameConfigFromLocal = false;
    public static bool loadingGameConfigFromServer = false;
    public static bool loadedGameConfigFromServer = false;

    #endregion

    #region Prepare and save init data

    /// <summary>
    /// Because this is static, LoadInitData does its work only once per process, however often it
    /// is called.
    /// </summary>
    private static bool isLoadedData = false;
    private float memoryWarningTime = 0;

    private void Awake()
    {
        if (instance != null)
        {
            // A second DataManager destroys itself, so the first instance survives scene loads
            // alone.
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadInitData();
            NotificationControl.ClearAll();
        }
    }

    public static void LoadInitData()
    {
        if (isLoadedData)
            return;

        isLoadedData = true;

        LoadUserData();
        LoadTutorial();
    }

    /// <summary>
    /// Saving here keeps the lives timer in step, since SaveUserData turns the live deadline into a
    /// wall-clock time.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveUserData();
        UserData.playerProfile.WriteMiscData(); // write misc data to storage
        NotificationControl.NoficationQuitGameMessage();
    }

    #endregion

    /// <summary>
    /// Field order here must match the indices in LoadUserData. The name is written without
    /// escaping, so a comma in it splits it over the leading fields, which LoadUserData joins back.
    /// </summary>
    public static void SaveUserData()
    {
        // A negative timeOfNextLife means lives are full, so the saved time is now; otherwise it
        // is when the running 30 minutes began, so a restart credits only time no life was
        // granted for.
        if (UserData.timeOfNextLife < 0)
            UserData.lastSavingTime = DateTime.Now;
        else
            UserData.lastSavingTime = DateTime.Now.AddSeconds(UserData.timeOfNextLife - Time.realtimeSinceStartup - 1800);

        // The string holds 15 comma-separated fields, with no comma after the last.
        string data = string.Empty;

        data += UserData.playerProfile.name + ",";
        data += UserData.LIVES + ",";
        data += (UserData.livesCapPurchased ? 1 : 0) + ",";
        data += UserData.MONEY + ",";
        data += UserData.lastSavingTime.Ticks + ",";
        data += (UserData.musicOn ? 1 : 0) + ",";
        data += (UserData.soundOn ? 1 : 0) + ",";
        data += (UserData.isRememberMatchMode ? 1 : 0) + ",";
        data += (int)UserData.matchMode + ",";
        data += (UserData.firstTicketPurchased ? 1 : 0) + ",";
        data += (UserData.secondTicketPurchased ? 1 : 0) + ",";
        data += (UserData.thirdTicketPurchased ? 1 : 0) + ",";
        data += UserData.tournamentProgression.SaveTournamentProgression() + ",";
        data += (UserData.isProFeaturePurchased ? 1 : 0) + ",";
        data += UserData.energyPower;
        // The UTF-32 bytes are stored reversed; LoadUserData reverses them back before decoding.
        byte[] userData = Encoding.UTF32.GetBytes(data);
        Array.Reverse(userData);

        ES2.SaveRaw(userData, "ud.dat");
    }

    public static void LoadUserData()
    {
        if (ES2.Exists("ud.dat"))
        {
            byte[] loadUserData = ES2.LoadRaw("ud.dat");
            Array.Reverse(loadUserData);
            // The data must hold at least 13 fields, and fields 1, 3, 4, 8 and 14 must parse, or
            // loading throws.
            string[] data = Encoding.UTF32.GetString(loadUserData).Split(',');
            // More than the 15 fields written means commas in the name: its parts are joined back.
            if (data.Length > 15)
            {
                string[] fields = new string[15];
                // Example: the name "a,b" makes 16 parts. The first 16-14 = 2 parts are joined
                // back into "a,b", and the last 14 fill indices 1 to 14.
                fields[0] = string.Join(",", data, 0, data.Length - 14);
                Array.Copy(data, data.Length - 14, fields, 1, 14);
                data = fields;
            }

            UserData.playerProfile.SetName(data[0]);

            UserData.LIVES = int.Parse(data[1]);
            UserData.livesCapPurchased = data[2] == "1" ? true : false;

            UserData.MONEY = int.Parse(data[3]);
            UserData.lastSavingTime = new DateTime(long.Parse(data[4]));
            UserData.musicOn = (data[5] == "1") ? true : false;
            UserData.soundOn = (data[6] == "1") ? true : false;
            UserData.isRememberMatchMode = (data[7] == "1") ? true : false;
            UserData.matchMode = (MatchMode)System.Enum.Parse(typeof(MatchMode), data[8]);
            UserData.firstTicketPurchased = data[9] == "1" ? true : false;
            UserData.secondTicketPurchased = data[10] == "1" ? true : false;
            UserData.thirdTicketPurchased = data[11] == "1" ? true : false;
            UserData.tournamentProgression.LoadTournamentProgression(data[12]);
            // With fewer than 15 fields, the pro flag and energy keep their current values.
            if (data.Length >= 15)
            {
                UserData.isProFeaturePurchased = data[13] == "1" ? true : false;
                UserData.energyPower = int.Parse(data[14]);
            }

            UpdateLifeFromLastOpen();
        }
        else
        {
            // With no save file, the next life is due 30 minutes from now and lives are only
            // capped, not raised.
            UserData.lastSavingTime = DateTime.Now;
            UserData.timeOfNextLife = Time.realtimeSinceStartup + 1800;//For next first one
            CapLife();
        }
    }

    private static void UpdateLifeFromLastOpen()
    {
        // A clock at or before the saved time counts as tampering: lives drop to 0 and a fresh
        // 30-minute wait begins.
        if (DateTime.Now <= UserData.lastSavingTime)//Prevent cheating
        {
            UserData.lastSavingTime = DateTime.Now;
            UserData.timeOfNextLife = Time.realtimeSinceStartup + 1800;
            UserData.LIVES = 0;
            return;
        }

        TimeSpan ts = DateTime.Now - UserData.lastSavingTime;
        // One life per 30 minutes offline. Example: 75 minutes gives 2 lives, and the 15 minutes
        // (900 s) already run count toward the next life, which comes 15 minutes from now.
        int addLife = (int)(ts.TotalMinutes / 30);

        UserData.LIVES += addLife;
        // This is the leftover part of the current interval, always under 1800 seconds.
        int remindTimeToSecond = (int)ts.TotalSeconds - (addLife * 30 * 60);
        // The leftover is turned back into a realtime deadline. Because the save stored the start
        // of the running interval, the time between sessions is counted only once.
        UserData.timeOfNextLife = Time.realtimeSinceStartup + 1800 - remindTimeToSecond;
        CapLife();
    }

    #region Load and save tutorial

    public static void SaveTutorial()
    {
        ES2.Save(UserData.isFinishedTutorial, "tutorialFinished");
    }

    public static void LoadTutorial()
    {
        // The first start is the install day; later calls keep it.
        StorageControl.Instance.SaveInitInstallDay(DateTime.Now);

        // Without the key, isFinishedTutorial keeps its current value.
        if (ES2.Exists("tutorialFinished"))
        {
            UserData.isFinishedTutorial = ES2.Load<bool>("tutorialFinished");
        }
    }

    #endregion

    #region Method for update every minute

    public static void AddTimeLife()
    {
        UserData.LIVES += 1;
        // The deadline moves on from its old value rather than from now, so the regen schedule
        // does not drift.
        UserData.timeOfNextLife += 1800;
        CapLife();
    }

    public static void AddGiftLife()
    {
        UserData.LIVES += 1;
        CapLife();
    }

    public static void CapLife()
    {
        // The cap is 6 once the larger cap is bought and 3 otherwise.
        int maxLife = UserData.livesCapPurchased ? 6 : 3;

        if (UserData.LIVES >= maxLife)
        {
            UserData.LIVES = maxLife;
            // -1 marks lives as full. Below the cap, both the count and the timer are left as they
            // are.
            UserData.timeOfNextLife = -1;
        }
    }

    public static void AddWinMatchLife()
    {
        AddGiftLife();
    }

    public static void ReduceLifeToPlay()
    {
    }

    /// <summary>
    /// This only checks lives and deducts nothing. At zero or below it can show the no-lives
    /// dialog.
    /// </summary>
    public static bool CheckLifeToPlay(bool p_showDialog)
    {
        if (UserData.LIVES > 0)
            return true;

        if (p_showDialog)
            NavigationMenu.current.ShowNoLifeDialog();
        return false;
    }

    #endregion

    #region Game Energy

    public static void AddGiftEnergy()
    {
        UserData.energyPower += 1;
        // Energy is kept between 0 and 10 here and in ReduceEnergy.
        if (UserData.energyPower > 10)
            UserData.energyPower = 10;
    }

    public static void ReduceEnergy()
    {
        UserData.energyPower -= 1;
        if (UserData.energyPower < 0)
            UserData.energyPower = 0;
    }

    #endregion

    #region Native

    public void iOSMemoryWarningReceiver(string msg)
    {
        // Warnings are handled at most once per 20 seconds. The message text is not used.
        if (Time.realtimeSinceStartup - memoryWarningTime < 20)
            return;

        memoryWarningTime = Time.realtimeSinceStartup;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    #endregion

    #region Inbox message

    public void AutoLoadInboxMessages()
    {
        // Stopping by name before starting keeps only one poll loop running.
        StopCoroutine("_AutoLoadInboxMessages");
        StartCoroutine("_AutoLoadInboxMessages");
    }

    private IEnumerator _AutoLoadInboxMessages()
    {
        yield return new WaitForSeconds(inboxLoadingTime);

        // After the first wait, this rechecks every 10 seconds until polling is unpaused and the
        // player is connected. It then sends one request, and the callback starts the next cycle.
        while (pauseLoadingInbox || !SocialController.Instance.isConnected)
        {
            yield return new WaitForSeconds(inboxLoadingTime);
        }

        SocialController.Instance.GetInboxMesssages(OnServerInboxRequestReturn);
    }

    private void OnServerInboxRequestReturn(com.weldezo.server.ServerResponse p_result)
    {
        // The cycle restarts before any early return, so polling continues after errors or empty
        // replies.
        AutoLoadInboxMessages();

        if (p_result.wwwError || p_result.error)
        {
            return;
        }

        string msgsRaw = (string)p_result.output["msgs"];

        if (msgsRaw == null || msgsRaw == string.Empty)
        {
            return;
        }

        // msgs is a comma-separated list, and each entry is parsed by InboxMessageVO.
        var msgs = msgsRaw.Split(new char[] { ',' });
        InboxMessageVO msg;
        com.weldezo.facebook.FacebookUser fbUser;
        List<string> ids = new List<string>();

        for (int i = 0; i < msgs.Length; i++)
        {
            msg = new InboxMessageVO(msgs[i]);
            NotificationControl.ReceiveInboxMessage(msg);

            switch (msg.type)
            {
                case "gift":
                    AddGiftEnergy();
                    break;
                case "beg":
                    // A beg is answered only if the sender is unknown or was last gifted before
                    // today. Each sender is listed once.
                    fbUser = com.weldezo.facebook.FacebookWrapper.Instance.FindUserById(msg.fromId);
                    if (fbUser == null || (fbUser != null && fbUser.lastGiftedDay < SocialController.today))
                    {
                        if (!ids.Contains(msg.fromId))
                            ids.Add(msg.fromId);
                    }
                    break;
            }
        }

        if (SocialController.Instance.isConnected && ids.Count > 0)
        {
            // Every reply goes out in one batched send.
            SocialController.Instance.SendGiftMessage(ids.ToArray());
        }
    }

    #endregion

    public bool isInternetReachable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    #region Data Io

    /// <summary>
    /// Reversing the UTF-16 bytes swaps both the character order and the two bytes inside each
    /// character. EncodeByte and DecodeByte do the same thing, so applying one after the other
    /// gives back the input.
    /// </summary>
    private string EncodeByte(string p_data)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(p_data);
        Array.Reverse(bytes);
        return Encoding.Unicode.GetString(bytes);
    }

    private string DecodeByte(string p_data)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(p_data);
        Array.Reverse(bytes);
        return Encoding.Unicode.GetString(bytes);
    }

    private bool CheckGameDataValid(Hashtable p_data)
    {
        if (p_data == null || !p_data.ContainsKey("v"))
            return false;

        // Only data whose "v" is 1 is accepted.
        int version = (int)p_data["v"];
        if (version != 1)
            return false;

        return true;
    }

    public void UpdateNewestGameData()
    {
        // Local config is applied first. The server is asked only when reachable and no server
        // load has started or finished.
        if (!loadedGameConfigFromLocal)
        {
            LoadLocalGameData();
        }

        if (isInternetReachable && !loadingGameConfigFromServer && !loadedGameConfigFromServer)
        {
            LoadServerGameData();
        }
    }

    private void LoadLocalGameData()
    {
        // The flag is set before the read, so an empty store still counts as loaded.
        loadedGameConfigFromLocal = true;

        string data = StorageControl.gameData;

        if (data == null || data == string.Empty)
            return;

        data = DecodeByte(data);

        Hashtable hashData = JsonSerializer.Decode<Hashtable>(data);
        ParsingGameData(hashData);
    }

    private void LoadServerGameData()
    {
        loadingGameConfigFromServer = true;
        ServerConnection.Instance.GetServerGameDataVersion(OnGetServerGameDataVersion);
    }

    private void OnGetServerGameDataVersion(com.weldezo.server.ServerResponse p_result)
    {
        if (p_result.wwwError || p_result.error)
        {
            // A failure marks the server load as finished, so it is not retried this run.
            loadedGameConfigFromServer = true;
            Debug.LogWarning("Get game data version error!\n" + p_result.errorMessage);
            return;
        }

        serverGameDataVersion = p_result.GetOutputInt("ver", -2);
        int localDataVersion = StorageControl.gameDataVersion;

        // If the server version is not newer, the stored config stays in use.
        if (serverGameDataVersion <= localDataVersion)
        {
            loadedGameConfigFromServer = true;
            return;
        }

        ServerConnection.Instance.GetServerGameData(OnGetServerGameData);
    }

    private void OnGetServerGameData(com.weldezo.server.ServerResponse p_result)
    {
        // The flag is set first, so every exit below ends server loading for this run.
        loadedGameConfigFromServer = true;

        if (p_result.wwwError || p_result.error)
        {
            Debug.LogWarning("Get game data error!\n" + p_result.errorMessage);
            return;
        }

        string getData = p_result.GetOutputString("data", string.Empty);

        if (getData == null || getData.Length == 0)
            return;

        try
        {
            // The payload is base64 text wrapping UTF-8 JSON. A decoding failure is logged and the
            // data dropped.
            byte[] bytes = Convert.FromBase64String(getData);
            getData = Encoding.UTF8.GetString(bytes);
        }
        catch
        {
            Debug.LogWarning("Parse game data error!");
            getData = null;
        }

        if (getData == null || getData == string.Empty)
            return;

        Hashtable hashData = null;

        try
        {
            hashData = JsonSerializer.Decode<Hashtable>(getData);
        }
        catch
        {
            Debug.LogWarning("Parse json game data error!");
            hashData = null;
        }

        if (hashData == null)
            return;

        if (CheckGameDataValid(hashData))
        {
            // The version and reversed JSON are stored only when valid, so LoadLocalGameData can
            // apply them on the next run.
            StorageControl.gameDataVersion = serverGameDataVersion;
            StorageControl.gameData = EncodeByte(getData);
            StorageControl.Save();

            ParsingGameData(hashData);
        }
    }

    private void ParsingGameData(Hashtable p_data)
    {
        if (!CheckGameDataValid(p_data))
            return;

        if (p_data.ContainsKey("characterPrices"))
        {
            // Each entry needs an "id" that matches a billing item. Entries without one, or with
            // an unknown id, are skipped, and "coin" sets that item's coin value.
            ArrayList charPriceData = (ArrayList)p_data["characterPrices"];
            if (charPriceData != null)
            {
                Hashtable item;
                BillingStoreItem billingItem;

                for (int i = 0; i < charPriceData.Count; i++)
                {
                    item = (Hashtable)charPriceData[i];
                    if (item == null || !item.ContainsKey("id"))
                        continue;

                    billingItem = (BillingStoreItem)BillingController.Instance.GetBillingItem((string)item["id"]);
                    if (billingItem == null)
                        continue;

                    billingItem.coins = (int)item["coin"];
                }
            }
        }

        if (p_data.ContainsKey("itemShopInfo"))
        {
            AssetManager.LoadItemInfos((Hashtable)p_data["itemShopInfo"]);
        }

        if (p_data.ContainsKey("AIStats"))
        {
            AssetManager.LoadAIInfos((Hashtable)p_data["AIStats"]);
        }
    }
    #endregion
}
