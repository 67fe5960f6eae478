/*
 * Main menu that removes some mode entries by platform, signs in to the social service, sets up
 * ads, and sends each mode button to its play screen. Each mode button plays the enter sound, logs
 * an analytics event and replaces this menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using RennoTo.Util;

public class PMainController : GBaseController
{

    public GameObject p9Obj;
    public GameObject pgObj;
    public GameObject adObj;

    protected bool banner_all;


    protected override void OnPush(object d)
    {
        base.OnPush(d);
        KDebug.Log("PmainController OnPush");
        CheckPlat();
        RennoTo.Social.KGameSocial.GetInstance().Authenticate();
		// Ad clicks are given an empty handler.
		KADS.Instance.adClickAction = (type, content) => { };

        // The ad tip shows only when the remote flag is set; it is hidden by default.
        adObj.SetActive(KPluginController.GetUMBool("ad_tip",false));
        KADS.Instance.ShowInterstitialADTime(KPluginController.GetUMFloat("ad_time",180.0f));

		KADS.Instance.ShowAD(true);
    }

    protected void CheckPlat()
    {
        // On the CN platform outside the editor, each entry is destroyed unless its remote flag is
        // set to false; the second argument is the fallback value when the flag is unset.
        if(KPlat.isCNPlat && !Application.isEditor)
        {
            if(KPluginController.GetUMBool("lock_pg",true))
            {
                DestroyImmediate(pgObj);
            }

            if(KPluginController.GetUMBool("lock_p9",true))
            {
                DestroyImmediate(p9Obj);
            }
        }
    }

    protected override void OnPop (object obj)
    {
        base.OnPop(obj);

    }

    public void OnPai9Click()
    {
        Umeng.Analytics.Event("EVT_P9_ENTER");
        RennoTo.KAudio.PlaySFX("enter");
        ReplaceMenu("play");
    }

    public void OnPKClick()
    {
        RennoTo.KAudio.PlaySFX("enter");
        Umeng.Analytics.Event("EVT_PK_ENTER");
        ReplaceMenu("pkplay");
    }


    public void OnPGClick()
    {
        RennoTo.KAudio.PlaySFX("enter");
        Umeng.Analytics.Event("EVT_PG_ENTER");
        ReplaceMenu("pgplay");
    }

    public void OnP5Click()
    {
        RennoTo.KAudio.PlaySFX("enter");
        Umeng.Analytics.Event("EVT_P5_ENTER");
        ReplaceMenu("p5play");
    }
    

    public override bool OnBackPress ()
    {
        // Back on the main menu quits the app.
        Application.Quit();
        return true;
    }

}
