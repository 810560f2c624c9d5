/*
 * A lazily created singleton that picks which Android ad to play after a death and turns the
 * Android completion callbacks into game actions. Each Set overload registers the instance once
 * with UnityRecive.AllAndroidReceive and stores callbacks that AndroidReceive later invokes. With
 * three or more deaths, an interstitial or a short video is tried first. Otherwise, or after such
 * an ad finishes, revival is offered through the AdsPanel if it is allowed and a long video is
 * ready. The flags and actions are shared fields, so a callback always uses whatever the latest
 * Set stored.
 */
using UnityEngine;
using System;

public class AdvertisementStrategy : IAndroidReceive
{

    private static AdvertisementStrategy instance;

    /// <summary>
    /// Created on first access, with no other construction path; every get also logs.
    /// </summary>
    public static AdvertisementStrategy Instance
    {
        get
        {
            Debug.Log("-------AdvertisementStrategy------Get--->>Instance");
            if (instance == null)
            {
                Debug.Log("-------AdvertisementStrategy------Get--->>Instance----->>22222");
                instance = new AdvertisementStrategy();
                
            }
            return instance;
        }
    }

    private Action onClosed;
    private Action changeResurgence;
    private Action resurgenceGame;
    private Action dieCountNormalize;

    private bool isResurgenceGame;
    private bool isCanPlayResurgenceAdvertisement;
    /// <summary>
    /// Shared by both Set overloads so the instance is added to the receiver list only once.
    /// </summary>
    private bool isInterFaceAddList = false;

    public void Set(int _dieCount, bool _isResurgenceGame, Action _dieCountNormalize ,Action _changeResurgence, Action _onClosed, Action _resurgenceGame)
    {
        if(isInterFaceAddList == false)
        {
            //加入到监听列表
            UnityRecive.AllAndroidReceive.Add(this);
            isInterFaceAddList = true;
        }
        Debug.Log("-------AdvertisementStrategy--------->>Set");
        isCanPlayResurgenceAdvertisement = true;
        isResurgenceGame = _isResurgenceGame;
        dieCountNormalize = _dieCountNormalize;
        changeResurgence = _changeResurgence;
        onClosed = _onClosed;
        resurgenceGame = _resurgenceGame;
        // Example: a death count of 3 goes to the death ad, and a count of 2 goes straight to the
        // revival offer.
        if (_dieCount>=3)
        {
            PlayDieAdvertisement();
        }
        else
        {
            PlayResurgenceAdvertisement();
        }
    }

    /// <summary>
    /// The lighter overload turns the revival offer off, so the later ad callbacks only call
    /// dieCountNormalize. It plays nothing when fewer than three deaths are passed. It leaves the
    /// other stored actions unchanged.
    /// </summary>
    public void Set(int _dieCount, Action _dieCountNormalize)
    {
        if (isInterFaceAddList == false)
        {
            UnityRecive.AllAndroidReceive.Add(this);
            isInterFaceAddList = true;
        }
        isCanPlayResurgenceAdvertisement = false;
        dieCountNormalize = _dieCountNormalize;
        if (_dieCount < 3)
        {
            return;
        }
        // Range(1, 11) yields the integers 1–10, and values up to 8 give an 80% preference for an
        // interstitial.
        bool isInterstitiwis = UnityEngine.Random.Range(1, 11) <= 8;

        bool isInterstitiwisReady = UnityRecive.Jo.Call<bool>("InterstitiwisHasReady");
        bool isShortVideoReady = UnityRecive.Jo.Call<bool>("ShortVideoHasReady");


        // Priority: the preferred interstitial if it is ready, else a short video, else an
        // interstitial anyway; if neither is ready, nothing plays.
        if (isInterstitiwis && isInterstitiwisReady)
        {
            UnityRecive.Jo.Call("PlayInterstitiwis");
        }
        else if (isShortVideoReady)
        {
            UnityRecive.Jo.Call("PlayShortVideo");
        }
        else if (isInterstitiwisReady)
        {
            UnityRecive.Jo.Call("PlayInterstitiwis");
        }

    }

    private void PlayDieAdvertisement()
    {
        bool isInterstitiwis = UnityEngine.Random.Range(1, 11) <= 8;
        Debug.Log("isInterstitiwis-------->");
        Debug.LogWarning(isInterstitiwis);

        bool isInterstitiwisReady = UnityRecive.Jo.Call<bool>("InterstitiwisHasReady");
        bool isShortVideoReady = UnityRecive.Jo.Call<bool>("ShortVideoHasReady");


        if (isInterstitiwis && isInterstitiwisReady)
        {
            UnityRecive.Jo.Call("PlayInterstitiwis");
        }
        else if (isShortVideoReady)
        {
            UnityRecive.Jo.Call("PlayShortVideo");
        }
        else if (isInterstitiwisReady)
        {
            UnityRecive.Jo.Call("PlayInterstitiwis");
        }
        else
        {
            // Unlike the overload above, having no ad ready falls through to the revival offer.
            PlayResurgenceAdvertisement();
        }
    }

    private void PlayResurgenceAdvertisement()
    {
        // Revival is skipped, ending with onClosed, when this game already used it, when the
        // lighter Set disabled it, or when no long video is ready.
        if (isResurgenceGame || isCanPlayResurgenceAdvertisement == false)
        {
            onClosed();
            return;
        }


        bool isLongVideoReady = UnityRecive.Jo.Call<bool>("LongVideoHasReady");

        if (!isLongVideoReady)
        {
            onClosed();
            return;
        }


        // The order is resurgenceGame, onClosed, changeResurgence; callers of the panel index into
        // this array by position.
        Action[] act = new Action[] { resurgenceGame, onClosed, changeResurgence };

        NotificationManager.Notify(GameAgentEvent.AdsPanelShow, null);
        Singleton<ContextManager>.Instance.UIActive(new BaseContext(UIType.AdsPanel), act);

    }

    public void AndroidReceive(AndroidReceiveData androidReceiveData)
    {
        switch (androidReceiveData.androidType)
        {
            case AndroidType.InterstitiwisResp:

                Debug.Log("------------>插屏回调");

                // After an interstitial or a short video, the death count is reset. The revival
                // offer then follows only if the full Set enabled it.
                dieCountNormalize();

                if (isCanPlayResurgenceAdvertisement)
                    PlayResurgenceAdvertisement();

                break;
            case AndroidType.ShortVideoResp:

                Debug.Log("------------>短视频回调");

                dieCountNormalize();

                if (isCanPlayResurgenceAdvertisement)
                    PlayResurgenceAdvertisement();
                break;

            case AndroidType.LongVideoResp:

                Debug.Log("------------>长视频回调");

                // Set before the actions run, so a later revival check closes instead of offering
                // again, until a new Set passes a different value.
                isResurgenceGame = true;

                changeResurgence();

                resurgenceGame();

                break;

        }
    }
}
