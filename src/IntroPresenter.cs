/*
 * Shows an intro or outro screen for Duration seconds, or until the player taps, then loads the
 * loading1 scene with SceneToLoad and a menu panel queued for it. Awake and OnDestroy publish and
 * clear this object as the shared instance. Until Start sets started, Run only resets alpha and
 * time scale. So the OnEnable that comes before Start does no more than that, and Start runs it
 * fully only when RunOnStart is set; later enables run it fully.
 */
using UnityEngine;
using System.Collections;

public class IntroPresenter : IntroPresenterInterface
{
	private bool started = false;

    public bool RunOnStart = false;
    public bool IsOutro = false;
    public float Duration = 20;
    Color opaque = Color.white;
    public string SceneToLoad = "gameMenu";
    public string PanelToOpen = string.Empty;

    public override string showOnFinish
    {
        get { return PanelToOpen; }
        set { PanelToOpen = value; }
    }
    

    public static IntroPresenter Instance = null;
    
    void Awake()
    {
        Instance = this;
        IntroPresenterInterface.IfaceInstance = this;
    }

    void OnDestroy()
    {
        Instance = null;
        IntroPresenterInterface.IfaceInstance = null;
    }
    
    void OnEnable()
    {
        Run();
    }


    void Run()
    {
        opaque.a = 0;
        Time.timeScale = 1;
        if(!started)
            return;
        // Stored as soon as a showing runs, which lets OmmitIntroButton go straight to its
        // destination panel afterwards.
        SessionManagerInterface.StoreData("SkipIntro", 1);
        
        UIManager.instance.AddMouseTouchPtrListener(OnInput);

        StartCoroutine(WaitForEnd());
        
        if (IsOutro)
        {
            SessionManagerInterface.StoreData("OutroSeen", 1);
        }

        // One-shot flag, cleared here so only this showing redirects to the campaign menu.
        if (IntroPresenterInterface.FromPlayButton)
        {
            PanelToOpen = "CampaignMenu";
            IntroPresenterInterface.FromPlayButton = false;
        }
    }

    public IEnumerator WaitForEnd()
    {
     
        yield return new WaitForSeconds(Duration);

        Close();
    }

    void Start()
    {
        started = true;
        if (RunOnStart)
        {
            Run();
        }
    }

    void OnInput(POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Close();
        }
    }

    void Close()
    {
        // Unregistered first so later taps don't call Close again.
        UIManager.instance.RemoveMouseTouchPtrListener(OnInput);
        LoadingScene.levelToLoad = SceneToLoad;
        if (SessionManagerInterface.singleton)
        {
            SessionManagerInterface.singleton.gameMenuReturnPanel = PanelToOpen;
            if (IsOutro)
            {
                SessionManagerInterface.singleton.EnableCampaignFinishedMessage();
            }            
        }
        Application.LoadLevel("loading1");
    }
}
