using UnityEngine;
#if (UNITY_ANDROID || UNITY_IOS)
using GoogleMobileAds;
using GoogleMobileAds.Api;
#endif

public class GoogleMobileAdsiPhoneExample : MonoBehaviour
{
#if (UNITY_ANDROID || UNITY_IOS)

    private BannerView _smallGameBanner;
    public GameObject smallGameBannerGO;
    private BannerView _bannerViewLoad;
    public GameObject bannerViewLoadGO;
    private BannerView _bannerViewLoad2;
    public GameObject bannerViewLoad2GO;
    private BannerView _bannerViewGameOver;
    public GameObject bannerViewGameOverGO;

    private string bannerSmallGameId;
    private string bannerLoadingId;
    private string bannerLoading2Id;
    private string bannerGameoverId;
    

    // Use this for initialization
    void Start()
    {
        bannerSmallGameId = "YOUR_AD_UNIT_ID_1";
        bannerLoadingId = "YOUR_AD_UNIT_ID_2";
        bannerLoading2Id = "YOUR_AD_UNIT_ID_3";
        bannerGameoverId = "YOUR_AD_UNIT_ID_3";

        bool shouldAddBanners = true;

        if(!RootGameManager.instance.shouldShowAds)
        {
            shouldAddBanners = false;
        }

        if(shouldAddBanners)
        {
            // Small ad game for gameplay
            _smallGameBanner = new BannerView(bannerSmallGameId, AdSize.SmartBanner, AdPosition.Bottom);
            _smallGameBanner.OnAdLoaded += this.HandleBannerAdLoaded;

            _smallGameBanner.LoadAd(new AdRequest.Builder().Build());

            smallGameBannerGO.SetActive(false);

            // Banner loading level screen
            _bannerViewLoad = new BannerView(bannerLoadingId, AdSize.SmartBanner, AdPosition.Bottom);
            _bannerViewLoad.OnAdLoaded += this.HandleBannerAdLoaded;
            _bannerViewLoad.LoadAd(new AdRequest.Builder().Build());
            bannerViewLoadGO.SetActive(false);

            // Banner loading other level screen
            _bannerViewLoad2 = new BannerView(bannerLoading2Id, AdSize.SmartBanner, AdPosition.Bottom);
            _bannerViewLoad2.OnAdLoaded += this.HandleBannerAdLoaded;
            _bannerViewLoad2.LoadAd(new AdRequest.Builder().Build());
            bannerViewLoad2GO.SetActive(false);

            // Banner game over screen
            _bannerViewGameOver = new BannerView(bannerGameoverId, AdSize.Banner, AdPosition.Bottom);
            _bannerViewGameOver.OnAdLoaded += this.HandleBannerAdLoadedGameOverScreen;
            _bannerViewGameOver.LoadAd(new AdRequest.Builder().Build());
            bannerViewGameOverGO.SetActive(false);
        }
        else
        {
            smallGameBannerGO.GetComponent<UITexture>().enabled = false;
        }
    }

    // The native banners outlive the scene unless destroyed with it.
    void OnDestroy()
    {
        if (_smallGameBanner != null)
        {
            _smallGameBanner.Destroy();
            _bannerViewLoad.Destroy();
            _bannerViewLoad2.Destroy();
            _bannerViewGameOver.Destroy();
        }
    }

    #region HANDLER METHODS

    private void HandleBannerAdLoaded(object sender, System.EventArgs args)
    {
        smallGameBannerGO.SetActive(true);

        TimerManager.StartTimer(0.5f, HideSmallGameBanner);
    }

    private void HideSmallGameBanner()
    {
        _smallGameBanner.Hide();
    }

    private void HandleBannerAdLoadedGameOverScreen(object sender, System.EventArgs args)
    {
        bannerViewGameOverGO.SetActive(true);
    }
    #endregion

#endif
}
