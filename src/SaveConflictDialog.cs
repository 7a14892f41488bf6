/*
 * Resolves a conflict between saved server data and this device's data. On start it fills two sets
 * of four panels (coins, unlocked categories, victories and failures), one from the JSON in
 * PlayerUtil.playerData and one from local storage. The player's choice then either copies the
 * server values into local storage or uploads the local values. Both paths clear playerData and
 * mark the player logged in, so playerData must still hold the server JSON when Start runs.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleJSON;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class SaveConflictDialog : Dialog
{
    public GameObject exitingData;
    public GameObject newData;

    protected override void Awake()
    {
        base.Awake();

    }

    protected override void Start()
    {
        base.Start();
        ShowExistingData();
        ShowNewData();
    }

    /// <summary>
    /// 展示存到服务器的数据
    /// </summary>
    private void ShowExistingData()
    {
        // int.Parse throws if any of these fields is missing or not a number.
        JSONNode parameterObj = JSON.Parse(PlayerUtil.playerData);

        int coin = int.Parse(parameterObj["coin_count"]);
        int victory = int.Parse(parameterObj["victory_count"]);
        int fail = int.Parse(parameterObj["fail_count"]);
        // The unlock count is the number of comma-separated entries: "a,b,c" gives 3, and an empty
        // string still gives 1.
        int unlockCount = parameterObj["unlock_count"].ToString().Split(',').Length;

        // Children are found by name: Panel holds coins, Panel (1) unlocks, Panel (2) victories
        // and Panel (3) failures. The new-data side must use the same names.
        exitingData.transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = "" + coin;
        exitingData.transform.Find("Panel (1)").transform.Find("Text").GetComponent<Text>().text = "" + unlockCount;
        exitingData.transform.Find("Panel (2)").transform.Find("Text").GetComponent<Text>().text = "" + victory;
        exitingData.transform.Find("Panel (3)").transform.Find("Text").GetComponent<Text>().text = "" + fail;
    }

    private void ShowNewData()
    {
        int coin = CurrencyController.GetBalance();
        int victory = CUtils.GetVictoryCount();
        int fail = CUtils.GetFailCount();
        int unlockCount = CategoryContorller.LoadUnlockCategoryString().Split(',').Length;

        newData.transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = "" + coin;
        newData.transform.Find("Panel (1)").transform.Find("Text").GetComponent<Text>().text = "" + unlockCount;
        newData.transform.Find("Panel (2)").transform.Find("Text").GetComponent<Text>().text = "" + victory;
        newData.transform.Find("Panel (3)").transform.Find("Text").GetComponent<Text>().text = "" + fail;
    }

    /// <summary>
    /// type = 0,选择以服务器数据为准，type == 1,选择以本地数据为准
    /// </summary>
    /// <param name="type"></param>
    public void OnButtonClick(int type)
    {
        //更新主界面数据
        if (type == 0)
        {
            //以服务器为准
            JSONNode parameterObj = JSON.Parse(PlayerUtil.playerData);

            int coin = int.Parse(parameterObj["coin_count"]);
            int victory = int.Parse(parameterObj["victory_count"]);
            int fail = int.Parse(parameterObj["fail_count"]);
            // Streak is applied from the server but is not shown in the panels.
            int streak = int.Parse(parameterObj["streak"]);
            var unlockString = parameterObj["unlock_count"].ToString();
            string[] lockCategory = unlockString.Split(',');

            //更新本地记录的主界面数据
            CUtils.SetVictoryCount(victory);
            CUtils.SetStreakCount(streak);
            CUtils.SetFailCount(fail);
            CurrencyController.SetBalance(coin);

            //更新本地记录解锁的category
            List<CategoryData> catagoryList = CategoryContorller.loadData();
            // With a saved local category list, the server's unlock string is merged into it and
            // the file is rewritten. Otherwise the raw string is stored only when it does not
            // split into exactly four entries.
            if (catagoryList != null)
            {
                catagoryList = PlayerUtil.GetCatagoryList(catagoryList, unlockString);
                BinaryFormatter bf = new BinaryFormatter();
                // File.Create overwrites any existing catagory.dat.
                FileStream file = File.Create(Application.persistentDataPath + "/catagory.dat");
                bf.Serialize(file, catagoryList);
                file.Close();
            }else
            {
                if (lockCategory.Length != 4)
                {
                    CUtils.SaveServerUnlock(unlockString);
                }
            }
        }
        else
        {
            //以本地为准
            NetWorkHallManager.Instance.SaveUserInfo();
        }
        // This is cleared only after both branches, because the server branch reads it above.
        PlayerUtil.playerData = null;
        CUtils.SetLogin(true);
        Close();
    }
}
