/*
 * Runs a parents' dialog. Start binds each button to its handler and shows only the panel for the
 * running platform. Opening the dialog adds CloseForParents to the back-button event and closing
 * removes it. The other handlers open web pages, a more-apps page, the rate dialog or a purchase
 * restore.
 */
using UnityEngine;
using UnityEngine.UI;


public class ForParents : MonoBehaviour
{

    public GameObject m_Dialog;

    public Button m_Open;

    public Button m_Close;

    public Button m_MoreAppsIOS;
    public Button m_RateGameIOS;
    public Button m_TermsOfUseIOS;
    public Button m_PrivacyPolicyIOS;
    public Button m_RestoreIOS;

    public Button m_MoreAppsAndroid;
    public Button m_RateGameAndroid;
    public Button m_TermsOfUseAndroid;
    public Button m_PrivacyPolicyAndroid;
    

    public GameObject m_AndroidContent;
    public GameObject m_IOSContent;

    void Start()
    {
        // RemoveAllListeners drops any listeners added from script before one handler is added, so
        // each button gets a single handler from this code.
        m_Open.onClick.RemoveAllListeners();
        m_Open.onClick.AddListener(OpenForParents);

        m_Close.onClick.RemoveAllListeners();
        m_Close.onClick.AddListener(CloseForParents);

        m_TermsOfUseAndroid.onClick.RemoveAllListeners();
        m_TermsOfUseAndroid.onClick.AddListener(() =>
        {
            OpenLink("http://publisher.example/terms-of-use/");
        });

        m_PrivacyPolicyAndroid.onClick.RemoveAllListeners();
        m_PrivacyPolicyAndroid.onClick.AddListener(() =>
        {
            OpenLink("http://publisher.example/privacy-policy/");
        });

        m_MoreAppsAndroid.onClick.RemoveAllListeners();
        m_MoreAppsAndroid.onClick.AddListener(OpenMoreApps);

        m_RateGameAndroid.onClick.RemoveAllListeners();
        m_RateGameAndroid.onClick.AddListener(OpenRateGame);


        m_TermsOfUseIOS.onClick.RemoveAllListeners();
        m_TermsOfUseIOS.onClick.AddListener(() =>
        {
            OpenLink("http://publisher.example/terms-of-use/");
        });

        m_PrivacyPolicyIOS.onClick.RemoveAllListeners();
        m_PrivacyPolicyIOS.onClick.AddListener(() =>
        {
			OpenLink("http://publisher.example/privacy-policy/");
        });

        m_MoreAppsIOS.onClick.RemoveAllListeners();
        m_MoreAppsIOS.onClick.AddListener(OpenMoreApps);

        m_RateGameIOS.onClick.RemoveAllListeners();
        m_RateGameIOS.onClick.AddListener(OpenRateGame);

        m_RestoreIOS.onClick.RemoveAllListeners();
        m_RestoreIOS.onClick.AddListener(RestorePurchase);

        // Only the panel matching the device is shown. On any other platform, including the
        // editor, both panels stay hidden.
        m_AndroidContent.SetActive(Application.platform == RuntimePlatform.Android);
        m_IOSContent.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
    }

    public void OpenForParents()
    {
        // Each open adds one subscription and each close removes one, so they must stay paired or
        // Back will call CloseForParents more than once.
        BackButtonListener.OnBackPressed += CloseForParents;

        // The analytics event is logged only when the dialog is opened from the intro scene.
        if(Application.loadedLevelName == "intro")
            FlurryStats.Instance.LogEvent ("Cover_Page_Clicks", "Clicks", "For_Parents", false);
        m_Dialog.SetActive(true);
    }

    public void CloseForParents()
    {
        m_Dialog.SetActive(false);
        BackButtonListener.OnBackPressed -= CloseForParents;
    }

    public void OpenLink(string link)
    {
        Application.OpenURL(link);
    }

    public void OpenMoreApps()
    {
		// Does nothing until the more-apps location is ready. Once that page is shown, the dialog
		// closes itself.
		if(PSDKSetup.Instance.PSDKMoreApps.IsLocationReady ("moreApps"))
		{
			PSDKSetup.Instance.PSDKMoreApps.Show ("moreApps");
			if(Application.loadedLevelName == "intro")
				FlurryStats.Instance.LogEvent ("Cover_Page_Clicks", "Clicks", "More_Apps", false);
			CloseForParents();
		}      
    }

    public void OpenRateGame()
    {
        RatePageUI.ShowRateSystemDialog();
    }

    public void RestorePurchase()
    {
        StoreService.GetInstance().restoreCompletedTransactions();
    }
}
