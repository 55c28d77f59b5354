using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Sound;
using UnityEngine.Events;
using EduUtils.Visual;

/// <summary>
/// Game controller for the parrot level: keeps a fresh clone of OriginalLevel, wires the parrot's
/// end and death events to die(GOOD_GAME) and die(BAD_GAME), and lets the reload button rebuild the level.
/// </summary>
public class HappyParrotMainScript : MainGameScript
{
    [SerializeField]
    private AudioClip bombFX;
    [SerializeField]
    private AudioClip boardFX;
    [SerializeField]
    private AudioClip starFX;
    [SerializeField]
    private AudioClip badFX;
    [SerializeField]
    private AudioClip clickFX;
    [SerializeField]
    private LifeHUD lifeHUD;
    public Transform ReloadButton;    
    public ParrotEventController parrot;
    public ParticleSystemCleaner explodeFX;
    public Transform OriginalLevel;
    private Transform CloneLevel;    
    [HideInInspector]
    public SoundManager sManager;
    [HideInInspector]
    public SoundClip bombFXClip;
    [HideInInspector]
    public SoundClip boardFXClip;
    [HideInInspector]
    public SoundClip starFXClip;
    [HideInInspector]
    public SoundClip badFXClip;
    [HideInInspector]
    public SoundClip clickFXClip;
    public event UnityAction DoResset;

    // Start is called before the first frame update
    void Start()
    {
        // Resetting first means the five clips below are the only ones registered for this scene.
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bombFXClip = sManager.addSound(bombFX, "SFX");
        boardFXClip = sManager.addSound(boardFX, "SFX");
        starFXClip = sManager.addSound(starFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");



        // The reload button is ignored once canClick goes false, which the parrot sets on reaching
        // the finish.
        ReloadButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += RessetMap;
        parrot.EndGameEvent += DoEndGame;
        parrot.OnDie += TakeLifeEvent;
        ShowLevel();
        // The parrot is enabled and made Dynamic only after 0.5 s, once the first cloned level is
        // in place.
        Invoke("ShowParrot", 0.5f);
    }

    void TakeLifeEvent()
    {
        // die(BAD_GAME) is called only when the remaining lives drop to zero or below; otherwise the
        // level is rebuilt after the explosion effect ends.
        if (lifeHUD.decreaseLifes() <= 0)
        {
            Debug.Log("END GAME BAD!");
            die(BAD_GAME);
        }
    }

    /// <summary>
    /// Always plays from a new copy of OriginalLevel, so stars destroyed in the last attempt come
    /// back; DoResset then moves the parrot to its saved start.
    /// </summary>
    public void ShowLevel()
    {
        if (CloneLevel != null)
            Destroy(CloneLevel.gameObject);
        CloneLevel = Instantiate(OriginalLevel, Vector3.zero, Quaternion.identity);
        CloneLevel.gameObject.SetActive(true);
        DoResset?.Invoke();
    }

    void ShowParrot()
    {
        parrot.gameObject.SetActive(true);
        // Switching to Dynamic is what starts gravity acting on the parrot.
        parrot.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic; ;
    }

    void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        die(GOOD_GAME);
    }

    public bool canClick = true;
    void RessetMap(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.clicked && canClick)
        {
            // Sounds are stopped before the rebuild so effects from the abandoned attempt do not
            // keep playing.
            sManager.StopAll();
            ShowLevel();
        }
    }
}
