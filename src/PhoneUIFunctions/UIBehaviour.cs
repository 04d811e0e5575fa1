/*
 * Drives the phone UI from one MonoBehaviour. Start fetches the AnimatorConfig and UIManager
 * singletons, builds the animator config and the UI, shows login and prepares textures. Update and
 * OnGUI forward each pass to UIManager, the PvP screens and an optional CAFetchNews component.
 * CreateNonbattleUI builds the two non-battle screens across frames behind a loading bar. The Buy
 * and SetCountry methods each forward one string to a PhoneUIFunctions handler.
 */
using STAR;
using STAR.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBehaviour : MonoBehaviour
{
	private AnimatorConfig m_cAnimatorConfig;
    private UIManager m_cUIManager;

    public GUISkin UISkin;

    // Use this for initialization
    void Start()
    {
        m_cAnimatorConfig = Singleton<AnimatorConfig>.Instance;
        m_cUIManager = Singleton<UIManager>.Instance;

        // The animator config is created before the UI. Start also fills the two fields that
        // Update and OnGUI dereference, and Unity runs Start before those callbacks.
        m_cAnimatorConfig.Create();
        m_cUIManager.CreateUI();
        PhoneUIFunctions.Login.Show();
		PhoneUIFunctions.Battle.InitUnitTextures();

        PhoneUIFunctions.Lineup.InitHighlightTextures();
    }

	// Update is called once per frame
	void Update ()
    {
        m_cUIManager.Update();

        PhoneUIFunctions.PvP.Update();
        PhoneUIFunctions.PvPPrepare.Update();
	}

    void OnGUI()
    {
        // The skin is set on every GUI pass, before drawing, so UIManager's controls draw with
        // UISkin.
        GUI.skin = UISkin;
        m_cUIManager.Draw();

        // The component is looked up on each pass; when it is absent, nothing is drawn for it.
        CAFetchNews fetch_news = gameObject.GetComponent<CAFetchNews>();
        if (fetch_news != null)
        {
            fetch_news.Draw();
        }
    }

    void OnApplicationQuit()
    {
        CANewConnector.Shutdown();
    }

    public void CoroutineCreateNonbattleUI(System.Action action)
    {
        StartCoroutine(CreateNonbattleUI(action));
    }
    /// <summary>
    /// The progress steps are 0, then 0.5 after ChooseLevel, then 1.0 after Lineup. The loading
    /// screen is hidden before the callback runs, so the callback comes last.
    /// </summary>
    IEnumerator CreateNonbattleUI(System.Action action)
    {
        PhoneUIFunctions.Loading.Show();
        PhoneUIFunctions.Loading.SetProgress(0.0f);

        Singleton<UIManager>.Instance.CreateUI("ChooseLevel");

        PhoneUIFunctions.Loading.SetProgress(0.5f);

        // Yielding suspends until the next frame, so the two CreateUI calls happen on separate
        // frames.
        yield return 1;
        Singleton<UIManager>.Instance.CreateUI("Lineup");
        PhoneUIFunctions.Loading.SetProgress(1.0f);
        PhoneUIFunctions.Loading.Hide();
        action();
    }

    void BuySuccess(string strMessage)
    {
        PhoneUIFunctions.InAppPurchase.BuySuccess(strMessage);
    }

    void BuyFail(string strMessage)
    {
        PhoneUIFunctions.InAppPurchase.BuyFail(strMessage);
    }

    void BuyCancel(string strMessage)
    {
        PhoneUIFunctions.InAppPurchase.BuyCancel(strMessage);
    }

    void SetCountry(string strMessage)
    {
        PhoneUIFunctions.Login.SetCountry(strMessage);
    }
}

public delegate void UIEventFunction();

namespace PhoneUIFunctions
{
    public enum ForceType { Neutral, Alien, Enemy, Mine, ForceCount }
    public enum UseSkillType { EnemyScale, EnemySingle, AlienScale, AlienSingle, UseSkillCount }
}
