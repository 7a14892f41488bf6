/*
 * Drives one category tile. Start finds the child Name, Icon, Lock and UnLock objects and the ruby
 * balance text. OnButtonClick then looks up the tile's CategoryData by its displayed name. On
 * unlock, the callback swaps the lock graphics, runs a fade-in coroutine, marks the data unlocked
 * and saves it through CategoryContorller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Category tile. An unlocked category opens the mode dialog. A locked one opens the unlock dialog
/// and unlocks only when that dialog invokes UnlockConfirmed.
/// </summary>
public class CategoryButton : MonoBehaviour {
    public string name;

    public Image background;

    private Text tvName;

    private GameObject LockImage;
    private GameObject UnLockImage;

    private Text RubyCount;

    public Image icon;

    private CategoryData categoryData;

    public void Start () {
        // Child names must match exactly: Find returns null for a missing child, and GetComponent
        // on it then throws.
        tvName = gameObject.transform.Find("Name").GetComponent<Text>();
        icon = gameObject.transform.Find("Icon").GetComponent<Image>();
        LockImage = gameObject.transform.Find("Lock").gameObject;
        UnLockImage = gameObject.transform.Find("UnLock").gameObject;
        RubyCount = GameObject.FindGameObjectWithTag("RubyBalanceCount").GetComponent<Text>();
    }

    public void OnButtonClick()
    {
        // Recorded globally before any dialog opens; the unlock callback reads it again for
        // logging.
        GameState.category = tvName.text;
        Sound.instance.PlayButton(Sound.Button.Default);

        // Matched by the displayed text, so the Name label must equal a CategoryData.name in
        // catagoryList.
        categoryData = CategoryContorller.instance.catagoryList.Find(data => data.name.Equals(tvName.text));

        if (categoryData.unLock)
        {
            StatisticAnalysis.LogEvent(StatisticAnalysisConfig.CHOOSE_CATEGORY, "type", GameState.category);
            DialogController.instance.ShowDialog(DialogType.GameMode,DialogShow.REPLACE_CURRENT);
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.UnlockCatagory, DialogShow.REPLACE_CURRENT);
            // Assigned with =, not +=, so this replaces any callback an earlier tile left and only
            // the last tile clicked reacts.
            UnLocakDialog.instance.UnlockConfirmed = () => {
                StatisticAnalysis.LogEvent(StatisticAnalysisConfig.UNLOCK_CATEGORY, "type", GameState.category);

                icon.sprite = CUtils.GetSprite(categoryData.icon);
                LockImage.SetActive(false);
                UnLockImage.SetActive(true);
                StartCoroutine(unLocakAnim());
                categoryData.unLock = true;
                CategoryContorller.instance.saveData();
            };
            
        }
    }

    /// <summary>
    /// Runs 20 steps 0.1 s apart, about 2 s in all. Icon alpha rises from 0.05 to 1, and the name's
    /// alpha moves linearly from its starting value to 1; for example, from 0.4 it rises by 0.03
    /// per step.
    /// </summary>
    IEnumerator unLocakAnim() {
        float textColorAlpha = tvName.color.a;
        Debug.Log("this.tvName.color :" + tvName.color.a);

        for (int i = 1; i <= 20; i++)
        {
            icon.color = new Color(1f, 1f, 1f, i / 20f);
            tvName.color = new Color(1f, 1f, 1f, textColorAlpha + ((1f - textColorAlpha) / 20 * i));
            int ballance = 25;
            if (ballance > 0)
            {
                CurrencyController.DebitBalance(ballance);
            }
            yield return new WaitForSeconds(0.1f);
        }

    }
}
