/*
 * Runs a Unity main menu as a MonoBehaviour. A small state machine in Update fades the panels in,
 * scrolls a background between a level grid, a start screen and a row of side-sliding panels, and
 * handles quitting and the return from a video. Button callbacks change shared fields such as
 * scroll targets, the state and guard flags, and Update and the coroutines then animate from them.
 * Progress for 30 levels is kept in PlayerPrefs under btLevelN and btLevelNMedalM keys, and the
 * handlers that rewrite those keys call refreshLevelButtons afterwards. Every mixer write is
 * capped by the on/off settings that setSoundAndMusic reads, and Start runs that first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class engineMenu : MonoBehaviour
{
    /// <summary>
    /// States stepped through by Update's switch. INIT and PLAY_VIDEO each last one frame.
    /// SELECT_SHIP does nothing until a button handler changes the state.
    /// </summary>
    public enum FSM_MENU
    {
        INIT,
        SCREEN_START,
        PLAY_VIDEO,
        PLAYING_VIDEO,
        SELECT_SHIP,
        EXIT_TO_QUIT,
    }

    public CanvasGroup canvasGroupStartScreen;
    public CanvasGroup canvasGroupSelectLevel;
    public UnityEngine.UI.GridLayoutGroup gridLayerGroupSelectLevel;
    public CanvasGroup canvasGroupSelectShip;
    public CanvasGroup canvasGroupArch;
    public CanvasGroup canvasGroupAllForFade;
    /// <summary>
    /// Width-to-height ratio that turns the camera's viewport height (cacheTwiceOrthoSize) into the
    /// horizontal distance one arch panel slides.
    /// </summary>
    public static float RATIOSCREENS7 = 9f / 16f;
    /// <summary>
    /// Panels of the horizontal slider. archMiddle0Position indexes the one sitting at x = 0, and
    /// the index wraps at both ends.
    /// </summary>
    public RectTransform[] rectCanvasGroupArchMiddles;
    /// <summary>
    /// Vertical menu step: 0 is the start screen, -1 is reached with btDown and 1 with btUp. The
    /// two handlers keep it within -1..1.
    /// </summary>
    public int startScreenPosition = 0;
    public int archMiddle0Position = 0;
    public int selectLevelMiddle0Position = 0;
    /// <summary>
    /// Index of the arch panel sliding out. It is saved before archMiddle0Position changes so both
    /// panels can be animated in the same loop.
    /// </summary>
    public int from;
    public FSM_MENU fsm = FSM_MENU.INIT;
    /// <summary>
    /// Guard flags read by the button handlers. isFading is set for the life of a FadeFromTo, and
    /// isSelecting lasts from an arch button press until its slide ends.
    /// </summary>
    public bool isFading = false;
    public bool isMoving = false;
    public bool isSelecting = false;
    public float HeightWorldFromTwiceOrthoSize;
    /// <summary>
    /// World height of the camera viewport: 2 * orthographicSize scaled by the camera rect height,
    /// cached in Start.
    /// </summary>
    public float cacheTwiceOrthoSize;

    /// <summary>
    /// When set during SCREEN_START, Update fades the start screen out and enters PLAY_VIDEO.
    /// </summary>
    public bool bPlayVideoRequested = false;
    public bool bPlayingVideo = false;

    public Container pc;
    /// <summary>
    /// Current mixer level, its target and the lerp rate that Update uses to ramp music and clicks.
    /// Values use the mixer's decibel scale, with -80 as silence.
    /// </summary>
    public float audioMixerVolume;
    public float audioMixerVolumeTarget;
    public float audioMixerVolumeTargetSpeed;
    public AudioSource audioLevelMusic;
    public Sprite sprLevelLocked;
    public Sprite sprLevelUnlock;
    public Sprite sprLevelLastSelected;
    public Transform[] tBtLevels;
    public Transform tBtVideoIntro;
    public Transform tBtVideoEnd1;
    public Transform tBtVideoEnd2;
    public Transform tBtVideoEnd3;
    public Text txtBtVideoEnd1;
    public Text txtBtVideoEnd2;
    public Text txtBtVideoEnd3;
    public Transform tBtPleaseWaitLoading;
    public Transform tBtSelectALevel;
    public Transform tBtTouchToPlay;
    public Text textInput;
    public float witnessHEIGHT;

    // BACKGROUND //
    public GameObject GO_BCKG;
    public Material mat_BCKG;
    /// <summary>
    /// Background scroll position in 0..1 and its goal. 0 shows the level grid, 0.5 the start
    /// screen and 1 the arch panels. The shader receives twice this value.
    /// </summary>
    public float percentUVFrom_BCKG;
    public float percentUVTarget_BCKG;
    /// <summary>
    /// Cached Shader.PropertyToID of _ScrollY, so per-frame SetFloat calls skip the string lookup.
    /// </summary>
    public int _MyFloatIDScroll_BCKG;
    public GameObject GObtDown;
    public GameObject GObtUp;
    public AudioSource soundClick;
    public CanvasGroup grBKG;
    public CanvasGroup grBtUpDown;
    public CanvasGroup grPleaseWaitLoading;
    public Text txtTipOfTherDay;
    /// <summary>
    /// Set once loading begins, so repeated taps on quick play start only one load.
    /// </summary>
    bool bAvoidRepeat = false;
    /// <summary>
    /// Upper caps in decibels taken from the sound and music settings: 0 when on, -80 when off.
    /// Every mixer write takes Mathf.Min with one of them.
    /// </summary>
    private float audioMixerVolumeFromPauseMUSIC;
    private float audioMixerVolumeFromPauseFX;

    /// <summary>
    /// setSoundAndMusic runs first because every mixer write below reads the caps it sets.
    /// </summary>
    void Start()
    {
        // Ensure Time scaling is at normal.
        Time.timeScale = 1;

        //Apply Sound and Music Player params.
        setSoundAndMusic();

        // Deactivate the loading blocked dialog
        grPleaseWaitLoading.gameObject.SetActive(false);



        fsm = FSM_MENU.INIT;

        archMiddle0Position = 0;
        selectLevelMiddle0Position = 0;
        startScreenPosition = 0;

        witnessHEIGHT = Camera.main.rect.height;

        // Full world height seen through the camera. orthographicSize is half the view height and
        // rect.height scales it to the viewport; for example, size 5 with rect height 1 gives 10.
        cacheTwiceOrthoSize = 2f * Camera.main.orthographicSize * Camera.main.rect.height;
        HeightWorldFromTwiceOrthoSize = 0.25f * Camera.main.orthographicSize * (2560f / AspectUtility.screenHeight);
        bPlayVideoRequested = false;
        bPlayingVideo = false;
        // Picks the profile data by device language, and any language not listed falls back to the
        // default profile. pc.Profils later supplies the loading tip for the chosen level.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                pc = Container.Load("Profil_newFR"); break;
            case SystemLanguage.German:
                pc = Container.Load("Profil_newDE"); break;
            case SystemLanguage.Spanish:
                pc = Container.Load("Profil_newES"); break;
            case SystemLanguage.Portuguese:
                pc = Container.Load("Profil_newPT"); break;
            default:
                pc = Container.Load("Profil"); break;
        }

        // Music starts at the 5 dB target with no ramp pending. The writes below still cap it, so
        // the mixer gets 0 with music on and -80 with it off.
        audioMixerVolumeTarget = 5.0f;
        audioMixerVolumeTargetSpeed = 0.95f;
        audioMixerVolume = 5.0f;
        audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
        soundClick.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));



        // Keeps the background Image's material so Update can drive its _ScrollY property.
        mat_BCKG = GO_BCKG.GetComponent<Image>().material;
        _MyFloatIDScroll_BCKG = Shader.PropertyToID("_ScrollY");

        // Starting just below the 0.5 target makes Update's scroll branch run once SCREEN_START is
        // reached. 0.499 steps past 0.5, the sign check snaps it back to 0.5, and the panels get
        // their start layout: start screen at 0.5 screen heights, level grid at -0.5 and arch at
        // 1.5.
        percentUVFrom_BCKG = 0.499f;
        percentUVTarget_BCKG = 0.5f;
        GObtDown.SetActive(true);
        GObtUp.SetActive(true);
        GO_BCKG.SetActive(true);

        // A missing key is written with a default of 1, so later reads of usefinterval find a
        // value.
        int usefinterval;
        if (PlayerPrefs.HasKey("usefinterval"))
        {
            usefinterval = PlayerPrefs.GetInt("usefinterval");
        }
        else
        {
            usefinterval = 1;
            PlayerPrefs.SetInt("usefinterval", usefinterval);
        }

        // GetInt returns 0 for a missing key. The clamp maps that or any out-of-range value into
        // 1..3 for the label only, leaving the stored value unchanged; for example, 0 shows as 1
        // and 7 shows as 3.
        int inputType = PlayerPrefs.GetInt("inputType");
        inputType = Mathf.Clamp(inputType, 1, 3);
        textInput.text = "Input " + inputType;

        // Caches the label inside each bonus button. btPreVideoEnd and btPreUnVideoEnd recolor
        // these labels.
        txtBtVideoEnd1 = tBtVideoEnd1.Find("TextTheEnd1").GetComponent<Text>();
        txtBtVideoEnd2 = tBtVideoEnd2.Find("TextTheEnd2").GetComponent<Text>();
        txtBtVideoEnd3 = tBtVideoEnd3.Find("TextTheEnd3").GetComponent<Text>();

        {
            txtBtVideoEnd1.text = "Bonus 1";
            txtBtVideoEnd2.text = "Bonus 2";
            txtBtVideoEnd3.text = "Bonus 3";
            // Localizes the three fixed labels, with English for any language not listed.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.French:
                    tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Chargement...";
                    tBtSelectALevel.gameObject.GetComponent<Text>().text = "Choisis une mission";
                    tBtTouchToPlay.gameObject.GetComponent<Text>().text = "Appuie pour jouer";
                    break;
                case SystemLanguage.German:
                    tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Bitte warte auf das Laden";
                    tBtSelectALevel.gameObject.GetComponent<Text>().text = "Wahle ein Level";
                    tBtTouchToPlay.gameObject.GetComponent<Text>().text = "Beruhren zum Spielen";
                    break;
                case SystemLanguage.Spanish:
                    tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Por favor, espere mientras carga";
                    tBtSelectALevel.gameObject.GetComponent<Text>().text = "Selecciona un nivel";
                    tBtTouchToPlay.gameObject.GetComponent<Text>().text = "Toca para jugar";
                    break;
                case SystemLanguage.Portuguese:
                    tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Aguarde carregamento";
                    tBtSelectALevel.gameObject.GetComponent<Text>().text = "Selecione uma fase";
                    tBtTouchToPlay.gameObject.GetComponent<Text>().text = "Toque para jogar!";
                    break;
                default:
                    tBtPleaseWaitLoading.gameObject.GetComponent<Text>().text = "Please wait loading...";
                    tBtSelectALevel.gameObject.GetComponent<Text>().text = "Select a Level";
                    tBtTouchToPlay.gameObject.GetComponent<Text>().text = "Touch to Play";
                    break;
            }
        }

        // Builds the level grid and the bonus button states from saved progress before the first
        // Update.
        refreshLevelButtons();

    }

    void Update()
    {
        #region SC_MIXER_VOLUME   

        // Each frame closes a fraction Time.deltaTime * speed of the remaining gap, which gives an
        // ease-out approach. For example, going from -80 to 5 at 60 fps, the first step is about
        // 85 * 0.0158 ≈ 1.3 dB. Both channels are rewritten through their caps.
        if (audioMixerVolumeTarget != audioMixerVolume)
        {

            audioMixerVolume = Mathf.Lerp(audioMixerVolume, audioMixerVolumeTarget, Time.deltaTime * audioMixerVolumeTargetSpeed);
            audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
            soundClick.outputAudioMixerGroup.audioMixer.SetFloat("volumeFXParam", Mathf.Min(audioMixerVolumeFromPauseFX, audioMixerVolume));
        }

        #endregion

        // Every case returns, so exactly one state acts per frame.
        switch (fsm)
        {
            default:
                return;

            // Shows the start, level and arch panels with ship select hidden, and starts a
            // two-second fade-in of the whole menu. The state moves on at once, so this runs once
            // per entry.
            case FSM_MENU.INIT:
                fsm = FSM_MENU.SCREEN_START;
                canvasGroupStartScreen.gameObject.SetActive(true);
                canvasGroupSelectLevel.gameObject.SetActive(true);
                canvasGroupSelectShip.gameObject.SetActive(false);
                canvasGroupArch.gameObject.SetActive(true);
                StartCoroutine(FadeFromTo(canvasGroupAllForFade, 0f, 1f));

                return;

            case FSM_MENU.SCREEN_START:
                // Escape starts a fade-out and switches to EXIT_TO_QUIT, which calls
                // Application.Quit on the next Update.
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    // FSM_MENU
                    fsm = FSM_MENU.EXIT_TO_QUIT;
                    StartCoroutine(FadeFromTo(canvasGroupAllForFade, 1f, 0f));
                }
                else if (bPlayVideoRequested)
                {
                    bPlayVideoRequested = false;
                    fsm = FSM_MENU.PLAY_VIDEO;
                    StartCoroutine(FadeFromTo(canvasGroupStartScreen, 1.0f, 0f));
                }
                else
                {
                    // Scrolls at 0.5 per second, so a full step between 0.5 and 0 or 1 takes one
                    // second. If the sign of the remaining gap flips after the step, the value
                    // overshot and is snapped to the target, which also stops this branch from
                    // running on later frames.
                    if (percentUVFrom_BCKG != percentUVTarget_BCKG)
                    {
                        float signPre = Mathf.Sign(percentUVTarget_BCKG - percentUVFrom_BCKG);

                        percentUVFrom_BCKG += 0.5f * Time.deltaTime * signPre;

                        if (signPre != Mathf.Sign(percentUVTarget_BCKG - percentUVFrom_BCKG))
                        {
                            percentUVFrom_BCKG = percentUVTarget_BCKG;
                        }

                        mat_BCKG.SetFloat(_MyFloatIDScroll_BCKG, percentUVFrom_BCKG * 2f);

                        // Panels are placed in screen-height units H from p: start screen at y =
                        // -H(2p - 1.5), level grid at y = -H(2p - 0.5), and arch one H above the
                        // start screen. At p = 0.5 the start screen sits at 0.5H, at p = 0 the
                        // grid does, and at p = 1 the arch does.
                        canvasGroupStartScreen.transform.position = new Vector3(canvasGroupStartScreen.transform.position.x, -AspectUtility.screenHeight * (-0.5f + (percentUVFrom_BCKG * 2f) - 1f), canvasGroupStartScreen.transform.position.z);
                        canvasGroupSelectLevel.transform.position = new Vector3(canvasGroupSelectLevel.transform.position.x, -AspectUtility.screenHeight * (-0.5f + (percentUVFrom_BCKG * 2f) + 0f), canvasGroupSelectLevel.transform.position.z);
                        canvasGroupArch.transform.position = new Vector3(canvasGroupArch.transform.position.x, canvasGroupStartScreen.transform.position.y + AspectUtility.screenHeight, canvasGroupArch.transform.position.z);
                    }
                }
                return;

            // Marks playback as active so PLAYING_VIDEO waits for input before leaving.
            case FSM_MENU.PLAY_VIDEO:
                {
                    bPlayingVideo = true;
                    fsm = FSM_MENU.PLAYING_VIDEO;
                }
                return;

            case FSM_MENU.PLAYING_VIDEO:
                {
                    // While bPlayingVideo is set, stays in this state until a left mouse press or
                    // an Escape release. It then returns to INIT, which re-shows the panels, and
                    // fades the start screen back in.
                    if (bPlayingVideo)
                    {
                        bool bEscapeUp = Input.GetKeyUp(KeyCode.Escape);
                        if (!Input.GetMouseButtonDown(0) && !bEscapeUp )
                            return;
                    }

                    fsm = FSM_MENU.INIT;
                    StartCoroutine(FadeFromTo(canvasGroupStartScreen, 0f, 1f));
                }
                return;

            case FSM_MENU.SELECT_SHIP:
                {
                 
                }
                return;

            // Application.Quit is ignored in the editor, so there the state stays here and calls
            // it every frame.
            case FSM_MENU.EXIT_TO_QUIT:
                {
                    Application.Quit();
                }
                return;
        }


    }

    /// <summary>
    /// Fades a CanvasGroup's alpha between two values over two seconds, because time advances at
    /// half of deltaTime. Both keyframes have flat tangents, so the change eases in and out. The
    /// loop stops at the first time at or past 1 without sampling it, so the line after the loop
    /// sets the exact end value.
    /// </summary>
    IEnumerator FadeFromTo(CanvasGroup cg, float from, float to)
    {
        isFading = true;

        AnimationCurve curve = new AnimationCurve(new Keyframe(0, from), new Keyframe(1f, to));
        float time = 0f;
        while (time < 1f)
        {
            cg.alpha = curve.Evaluate(time);
            time += Time.deltaTime * 0.5f;
            yield return null;
        }

        cg.alpha = curve.Evaluate(1f);

        // The arch handlers refuse input while this is set.
        isFading = false;
    }

    /// <summary>
    /// Slides the arch panels one step. Positive deltax brings the previous index in from the right
    /// while the current panel leaves to the left; negative deltax mirrors this. The slide takes
    /// one second of deltaTime and clears isSelecting at the end; the arch buttons set that flag
    /// before starting the slide.
    /// </summary>
    IEnumerator DoTheLateralSlidingArch(float deltax)
    {
        // << 0 | 1 | 2 >>
        from = archMiddle0Position;

        if (deltax > 0)
        {
            archMiddle0Position--;
        }
        else
        {
            archMiddle0Position++;
        }

        // Wraps the new index at both ends. With 3 panels, 0 decremented becomes 2 and 2
        // incremented becomes 0.
        if (archMiddle0Position < 0)
        {
            archMiddle0Position = rectCanvasGroupArchMiddles.Length - 1;
        }
        else if (archMiddle0Position > rectCanvasGroupArchMiddles.Length - 1)
        {
            archMiddle0Position = 0;
        }

        AnimationCurve curveArchMiddle0Position;
        AnimationCurve curveArchMiddleFrom;

        if (deltax > 0)
        {
            // Parks the panels in the loop's range, other than the incoming one, one panel width
            // to the right, the side the new panel enters from. The width is cacheTwiceOrthoSize *
            // 9/16; for example, a view height of 10 world units gives 5.625.
            for (int k = 0; k != rectCanvasGroupArchMiddles.Length - 1; k++)
            {
                if (k != archMiddle0Position)
                {
                    rectCanvasGroupArchMiddles[k].position = new Vector3(cacheTwiceOrthoSize * RATIOSCREENS7, rectCanvasGroupArchMiddles[k].position.y, rectCanvasGroupArchMiddles[k].position.z);
                }
            }

            // The outgoing panel moves from 0 to -width and the incoming one from +width to 0,
            // both on eased two-key curves.
            curveArchMiddleFrom = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, -cacheTwiceOrthoSize * RATIOSCREENS7));
            curveArchMiddle0Position = new AnimationCurve(new Keyframe(0f, cacheTwiceOrthoSize * RATIOSCREENS7), new Keyframe(1f, 0f));
        }
        else
        {
            for (int k = 0; k != rectCanvasGroupArchMiddles.Length - 1; k++)
            {
                if (k != archMiddle0Position)
                {
                    rectCanvasGroupArchMiddles[k].position = new Vector3(-cacheTwiceOrthoSize * RATIOSCREENS7, rectCanvasGroupArchMiddles[k].position.y, rectCanvasGroupArchMiddles[k].position.z);
                }
            }

            // Mirror case: the outgoing panel exits to the right and the incoming one arrives from
            // the left.
            curveArchMiddleFrom = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, cacheTwiceOrthoSize * RATIOSCREENS7));
            curveArchMiddle0Position = new AnimationCurve(new Keyframe(0f, -cacheTwiceOrthoSize * RATIOSCREENS7), new Keyframe(1f, 0f));

        }

        // Only x is written; each panel keeps its y and z. The writes after the loop pin both
        // panels exactly at their end points.
        float time = 0f;
        while (time < 1f)
        {
            rectCanvasGroupArchMiddles[from].position = new Vector3(curveArchMiddleFrom.Evaluate(time), rectCanvasGroupArchMiddles[from].position.y, rectCanvasGroupArchMiddles[from].position.z);
            rectCanvasGroupArchMiddles[archMiddle0Position].position = new Vector3(curveArchMiddle0Position.Evaluate(time), rectCanvasGroupArchMiddles[archMiddle0Position].position.y, rectCanvasGroupArchMiddles[archMiddle0Position].position.z);

            time += Time.deltaTime;
            yield return null;
        }

        rectCanvasGroupArchMiddles[from].position = new Vector3(curveArchMiddleFrom.Evaluate(1f), rectCanvasGroupArchMiddles[from].position.y, rectCanvasGroupArchMiddles[from].position.z);
        rectCanvasGroupArchMiddles[archMiddle0Position].position = new Vector3(curveArchMiddle0Position.Evaluate(1f), rectCanvasGroupArchMiddles[archMiddle0Position].position.y, rectCanvasGroupArchMiddles[archMiddle0Position].position.z);

        isSelecting = false;
    }

    // GENERIC METHODS //
    public void btVideoIntro()
    {
        soundClick.PlayScheduled(0.0);
        // Swaps current and target so that, once the app resumes, Update ramps music from -80 back
        // to the level held before the tap.
        audioMixerVolumeTarget = audioMixerVolume;
        audioMixerVolume = -80.0f;

        // On handheld platforms PlayFullScreenMovie pauses the app until the movie ends.
        // CancelOnInput lets a touch stop it early.
        Handheld.PlayFullScreenMovie("FINAL04output.mp4",
            Color.black,
            FullScreenMovieControlMode.CancelOnInput);

    }

    public void btVideoEnd1()
    {
        soundClick.PlayScheduled(0.0);
        // Plays a bonus movie after the click sound, without the music ramp that btVideoIntro sets
        // up.
        Handheld.PlayFullScreenMovie("Video2.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);

    }
    public void btVideoEnd2()
    {
        soundClick.PlayScheduled(0.0);
        Handheld.PlayFullScreenMovie("Video1.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }
    public void btVideoEnd3()
    {
        soundClick.PlayScheduled(0.0);
        Handheld.PlayFullScreenMovie("Video3.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    /// <summary>
    /// Steps the vertical menu toward -1 by setting a scroll range that Update animates. Going 0 →
    /// -1 scrolls 0.5 to 0 and disables the down button; going 1 → 0 scrolls 1 to 0.5 and
    /// re-enables up. At -1 only the click plays. Presses are ignored while isSelecting or isMoving
    /// is set.
    /// </summary>
    public void btDown()
    {
        if (isSelecting || isMoving)
            return;

        soundClick.PlayScheduled(0.0);
        if (startScreenPosition > -1)
        {
            startScreenPosition--;
            if (startScreenPosition == -1)
            {
                // At the bottom both buttons' texts fade to 0. In the middle branch below, they
                // fade back to 1.
                GObtDown.GetComponent<btFlick>().bInteractable = false;

                // Fading para  GObtDown
                if (GObtDown.GetComponent<btFlick>().bTextStart)
                {
                    GObtDown.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtDown.GetComponent<btFlick>().percentAlphaTextTarget = 0f;
                }

                // Fading para  GObtUp
                if (GObtUp.GetComponent<btFlick>().bTextStart)
                {
                    GObtUp.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtUp.GetComponent<btFlick>().percentAlphaTextTarget = 0f;
                }

                // The start value is set outright, so a press during a running scroll restarts it
                // from this fixed point.
                percentUVFrom_BCKG = 0.5f;
                percentUVTarget_BCKG = 0.0f;

            }
            else
            {
                GObtUp.GetComponent<btFlick>().bInteractable = true;

                // Fading para  GObtDown
                if (GObtDown.GetComponent<btFlick>().bTextStart)
                {
                    GObtDown.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtDown.GetComponent<btFlick>().percentAlphaTextTarget = 1f;
                }

                // Fading para  GObtUp
                if (GObtUp.GetComponent<btFlick>().bTextStart)
                {
                    GObtUp.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtUp.GetComponent<btFlick>().percentAlphaTextTarget = 1f;
                }

                percentUVFrom_BCKG = 1f;
                percentUVTarget_BCKG = 0.5f;
            }
        }
    }
    /// <summary>
    /// Mirror of btDown. Going 0 → 1 scrolls 0.5 to 1 and disables up; going -1 → 0 scrolls 0 to
    /// 0.5 and re-enables down. At 1 only the click plays.
    /// </summary>
    public void btUp()
    {
        if (isSelecting || isMoving)
            return;

        soundClick.PlayScheduled(0.0);

        if (startScreenPosition < 1)
        {
            startScreenPosition++;
            if (startScreenPosition == 1)
            {
                GObtUp.GetComponent<btFlick>().bInteractable = false;

                // Fading para  GObtDown
                if (GObtDown.GetComponent<btFlick>().bTextStart)
                {
                    GObtDown.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtDown.GetComponent<btFlick>().percentAlphaTextTarget = 0f;
                }

                // Fading para  GObtUp
                if (GObtUp.GetComponent<btFlick>().bTextStart)
                {
                    GObtUp.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtUp.GetComponent<btFlick>().percentAlphaTextTarget = 0f;
                }

                percentUVFrom_BCKG = 0.5f;
                percentUVTarget_BCKG = 1.0f;
            }
            else
            {
                GObtDown.GetComponent<btFlick>().bInteractable = true;

                // Fading para  GObtDown
                if (GObtDown.GetComponent<btFlick>().bTextStart)
                {
                    GObtDown.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtDown.GetComponent<btFlick>().percentAlphaTextTarget = 1f;
                }

                // Fading para  GObtUp
                if (GObtUp.GetComponent<btFlick>().bTextStart)
                {
                    GObtUp.GetComponent<btFlick>().percentAlphaText -= 0.001f;
                    GObtUp.GetComponent<btFlick>().percentAlphaTextTarget = 1f;
                }

                percentUVFrom_BCKG = 0f;
                percentUVTarget_BCKG = 0.5f;
            }
        }
    }


    public void btLeftArch()
    {
        if (isSelecting || isFading || isMoving)
            return;

        // isSelecting is set before the coroutine starts, so further presses are rejected until
        // the one-second slide clears it. Left passes -1, which advances to the next index.
        isSelecting = true;
        StartCoroutine(DoTheLateralSlidingArch(-1f));

    }
    public void btRightArch()
    {
        if (isSelecting || isFading || isMoving)
            return;

        isSelecting = true;
        StartCoroutine(DoTheLateralSlidingArch(1f));
    }

    /// <summary>
    /// idlevel is 1-based and is stored 0-based. A button passing 3 saves currentLevel 2, the index
    /// that refreshLevelButtons and loadInGameScene use.
    /// </summary>
    public void btSelectLevel(int idlevel)
    {
        soundClick.PlayScheduled(0.0);

        PlayerPrefs.SetInt("currentLevel", idlevel - 1);
        canvasGroupStartScreen.gameObject.SetActive(false);
        canvasGroupSelectLevel.gameObject.SetActive(false);

        // Music is forced to -80 dB and stopped; btBackFromShipSelect restarts it.
        audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, -80f));
        audioLevelMusic.Stop();

        canvasGroupSelectShip.gameObject.SetActive(true);
        canvasGroupArch.gameObject.SetActive(false);
        GObtDown.SetActive(false);
        GObtUp.SetActive(false);
        GO_BCKG.SetActive(false);

        // SELECT_SHIP has no per-frame work, so the menu waits for a button handler.
        fsm = FSM_MENU.SELECT_SHIP;
    }

    /// <summary>
    /// Undoes btSelectLevel's panel switch and restarts music at 5 dB, capped by the music setting.
    /// It refreshes the grid so the level just chosen shows as current, and returns to SCREEN_START
    /// rather than INIT, so no fade-in runs.
    /// </summary>
    public void btBackFromShipSelect()
    {
        canvasGroupStartScreen.gameObject.SetActive(true);
        canvasGroupSelectLevel.gameObject.SetActive(true);
        canvasGroupSelectShip.gameObject.SetActive(false);
        canvasGroupArch.gameObject.SetActive(true);

        GObtDown.SetActive(true);
        GObtUp.SetActive(true);
        GO_BCKG.SetActive(true);

        audioLevelMusic.PlayScheduled(0.0);
        audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, 5f));

        refreshLevelButtons();
        fsm = FSM_MENU.SCREEN_START;
    }

    /// <summary>
    /// Gives the progress keys usable values before loading. currentLevel defaults to 0, and
    /// currentPERSO is set to 1 when it is missing or 0.
    /// </summary>
    public void btQuickPlay()
    {
        if (bAvoidRepeat)
            return;

        soundClick.PlayScheduled(0.0);

        if (!PlayerPrefs.HasKey("currentLevel"))
        {
            PlayerPrefs.SetInt("currentLevel", 0);
        }

        if (!PlayerPrefs.HasKey("currentPERSO"))
        {
            PlayerPrefs.SetInt("currentPERSO", 1);
        }
        else
        {
            if (PlayerPrefs.GetInt("currentPERSO") == 0)
            {
                PlayerPrefs.SetInt("currentPERSO", 1);
            }
        }

        // Ends any running fade or arch slide so it stops writing alphas and positions while the
        // load sequence runs.
        StopAllCoroutines();
        StartCoroutine(loadInGameScene("JMcFloyd2.0"));
    }

    /// <summary>
    /// Runs the exit sequence on unscaled time, so it does not depend on Time.timeScale. It spends
    /// one second fading the menu panels out, one second fading the loading panel in, and one
    /// second fading the background while music ramps to -80 dB. It then waits on an asynchronous
    /// scene load.
    /// </summary>
    IEnumerator loadInGameScene(string scene)
    {
        canvasGroupStartScreen.interactable = false;
        canvasGroupSelectLevel.interactable = false;
        canvasGroupSelectShip.interactable = false;
        canvasGroupArch.interactable = false;
        
        grBtUpDown.interactable = false;

        // Second guard: a coroutine started while a load is already running exits after disabling
        // input again.
        if (bAvoidRepeat)
        {
            yield return null;
            yield break;
        }

        bAvoidRepeat = true;

        float percentAlpha = 1f;
        grPleaseWaitLoading.alpha = 0;

        // currentLevel is 0-based, matching the Profils index; the tip shows that level's
        // Objective2.
        txtTipOfTherDay.text = pc.Profils[PlayerPrefs.GetInt("currentLevel")].Objective2;


        // Each loop counts down from 1 by unscaled frame time and clamps at 0, so the != 0 test
        // ends it. At 60 fps this takes about 60 frames.
        while (percentAlpha != 0)
        {
            percentAlpha -= Time.unscaledDeltaTime;
            if (percentAlpha < 0) percentAlpha = 0;

            canvasGroupStartScreen.alpha = percentAlpha;
            canvasGroupSelectLevel.alpha = percentAlpha;
            canvasGroupSelectShip.alpha = percentAlpha;
            canvasGroupArch.alpha = percentAlpha;
            grBtUpDown.alpha = percentAlpha;

            yield return null;
        }

        percentAlpha = 1f;
        grPleaseWaitLoading.gameObject.SetActive(true);

        float percentAlphaLoad = 1f;

        while (percentAlphaLoad != 0)
        {
            percentAlphaLoad -= Time.unscaledDeltaTime;
            if (percentAlphaLoad < 0) percentAlphaLoad = 0;
            grPleaseWaitLoading.alpha = 1f - percentAlphaLoad;
            yield return null;
        }

        // GRBKG
        percentAlpha = 1f;
        // Setting the target as well makes Update's own ramp head the same way between the
        // coroutine's writes.
        audioMixerVolumeTarget = -80f;

        float savVol = audioMixerVolume;

        while (percentAlpha != 0)
        {
            percentAlpha -= Time.unscaledDeltaTime;
            if (percentAlpha < 0) percentAlpha = 0;

            grBKG.alpha = percentAlpha;

            // Linear ramp from the saved level. At half faded with 5 dB saved, the volume is 5 +
            // (-80 - 5) * 0.5 = -37.5 dB.
            audioMixerVolume = Mathf.Lerp(savVol, audioMixerVolumeTarget, (1f - percentAlpha));
            audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, audioMixerVolume));
            yield return null;
        }


        // Disabling the source ends the music before the scene switch.
        audioLevelMusic.enabled = false;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(scene);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Deletes the unlock keys for levels 1..30, then rewrites every level: level 1 unlocked,
    /// levels 2..30 locked and all medals 0. currentLevel is set to 0, so level 1 shows as current.
    /// </summary>
    public void btResetLevels()
    {
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;
            {
                string name = "btLevel" + i;
                if (PlayerPrefs.HasKey(name))
                {
                    PlayerPrefs.DeleteKey(name);
                }
            }
        }
        PlayerPrefs.SetInt("currentLevel", 0);

        {
            PlayerPrefs.SetInt("btLevel1", 1);
            PlayerPrefs.SetInt("btLevel1Medal1", 0);
            PlayerPrefs.SetInt("btLevel1Medal2", 0);
            PlayerPrefs.SetInt("btLevel1Medal3", 0);
        }

        for (int k = 1; k != 30; k++)
        {
            int i = k + 1;
            {
                string name = "btLevel" + (i);
                PlayerPrefs.SetInt(name, 0);
                PlayerPrefs.SetInt(name + "Medal1", 0);
                PlayerPrefs.SetInt(name + "Medal2", 0);
                PlayerPrefs.SetInt(name + "Medal3", 0);
            }
        }
        refreshLevelButtons();
    }

    /// <summary>
    /// True only if each of the 30 levels has a nonzero Medal1. A missing key reads as 0, so any
    /// level never saved makes it false. The scan stops at the first miss.
    /// </summary>
    public bool isAtLeastAllMedals1()
    {
        bool bret = true;
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;
            string name = "btLevel" + i;

            if (PlayerPrefs.GetInt(name + "Medal1") == 0)
            {
                bret = false;
                break;
            }
        }
        return bret;
    }

    /// <summary>
    /// Same scan over the Medal2 keys; the result gates the second bonus button.
    /// </summary>
    public bool isAtLeastAllMedals2()
    {
        bool bret = true;
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;
            string name = "btLevel" + i;

            if (PlayerPrefs.GetInt(name + "Medal2") == 0)
            {
                bret = false;
                break;
            }
        }
        return bret;
    }
    /// <summary>
    /// Same scan over the Medal3 keys; the result gates the third bonus button.
    /// </summary>
    public bool isAtLeastAllMedals3()
    {
        bool bret = true;
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;
            string name = "btLevel" + i;

            if (PlayerPrefs.GetInt(name + "Medal3") == 0)
            {
                bret = false;
                break;
            }
        }
        return bret;
    }

    /// <summary>
    /// Unlocks all 30 levels with only the first medal each. currentLevel is rewritten on every
    /// pass, so it ends at 29 and level 30 shows as current. Afterwards isAtLeastAllMedals1 is
    /// true.
    /// </summary>
    public void btUnlockLevels1()
    {
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;

            string name = "btLevel" + i;
            PlayerPrefs.SetInt(name, 1);
            PlayerPrefs.SetInt(name + "Medal1", 1);
            PlayerPrefs.SetInt(name + "Medal2", 0);
            PlayerPrefs.SetInt(name + "Medal3", 0);
            PlayerPrefs.SetInt("currentLevel", (k));
        }

        refreshLevelButtons();
    }

    /// <summary>
    /// Same as btUnlockLevels1 but also sets each second medal, which satisfies the first two medal
    /// checks.
    /// </summary>
    public void btUnlockLevels2()
    {
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;

            string name = "btLevel" + i;
            PlayerPrefs.SetInt(name, 1);
            PlayerPrefs.SetInt(name + "Medal1", 1);
            PlayerPrefs.SetInt(name + "Medal2", 1);
            PlayerPrefs.SetInt(name + "Medal3", 0);
            PlayerPrefs.SetInt("currentLevel", (k));
        }
        refreshLevelButtons();
    }

    /// <summary>
    /// Same as btUnlockLevels1 with all three medals set, so every bonus button becomes enabled.
    /// </summary>
    public void btUnlockLevels3()
    {
        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;

            string name = "btLevel" + i;
            PlayerPrefs.SetInt(name, 1);
            PlayerPrefs.SetInt(name + "Medal1", 1);
            PlayerPrefs.SetInt(name + "Medal2", 1);
            PlayerPrefs.SetInt(name + "Medal3", 1);
            PlayerPrefs.SetInt("currentLevel", (k));
        }
        refreshLevelButtons();
    }

    public void btUnlockRndLevels()
    {
        // Random.Range on ints excludes its maximum, so between 1 and 30 levels get unlocked.
        int iRand = UnityEngine.Random.Range(1, 31);

        for (int k = 0; k != iRand; k++)
        {
            int i = k + 1;
            string name = "btLevel" + i;
            PlayerPrefs.SetInt(name, 1);
            int m3 = UnityEngine.Random.Range(0, 2); // < 2
            // m2 is drawn from m3..1, so a third medal always comes with a second; for example, m3
            // = 1 forces m2 = 1. Medal 1 is always set.
            int m2 = UnityEngine.Random.Range(m3, 2);
            int m1 = 1;
            PlayerPrefs.SetInt(name + "Medal1", m1);
            PlayerPrefs.SetInt(name + "Medal2", m2);
            PlayerPrefs.SetInt(name + "Medal3", m3);
            // currentLevel ends at iRand - 1, the last unlocked level.
            PlayerPrefs.SetInt("currentLevel", (k));
        }

        // The remaining levels are locked with no medals.
        for (int k = iRand; k != 30; k++)
        {
            int i = k + 1;
            string name = "btLevel" + i;
            PlayerPrefs.SetInt(name, 0);
            PlayerPrefs.SetInt(name + "Medal1", 0);
            PlayerPrefs.SetInt(name + "Medal2", 0);
            PlayerPrefs.SetInt(name + "Medal3", 0);
        }

        refreshLevelButtons();
    }

    /// <summary>
    /// Rebuilds the level button array and redraws every button from PlayerPrefs, then enables the
    /// bonus video buttons from the medal checks.
    /// </summary>
    public void refreshLevelButtons()
    {
        tBtLevels = new Transform[30];

        for (int k = 0; k != 30; k++)
        {
            int i = k + 1;

            string name = "btLevel" + (i);
            // Buttons are found by child name btLevel1..btLevel30 under the grid, so index k
            // matches level k + 1 and the 0-based currentLevel.
            tBtLevels[k] = gridLayerGroupSelectLevel.gameObject.transform.Find(name);

            // A level with no saved key is written as 0, meaning locked.
            int levelStatus = 0;
            if (PlayerPrefs.HasKey(name))
            {
                levelStatus = PlayerPrefs.GetInt(name);
            }
            else
            {
                PlayerPrefs.SetInt(name, levelStatus);
            }

            // The current level overrides its saved status with 2, so its button is enabled even
            // when its key says locked.
            if (k == PlayerPrefs.GetInt("currentLevel"))
                levelStatus = 2;

            // Status 0 gives the locked sprite, a disabled button, no medals and a black label.
            // Status 1 gives the unlocked sprite, an enabled button and each medal image shown
            // when its key is exactly 1. Status 2 is the same as 1 with the last-selected sprite
            // and a white label.
            switch (levelStatus)
            {
                case 0:
                    tBtLevels[k].gameObject.GetComponent<Image>().sprite = sprLevelLocked;
                    tBtLevels[k].gameObject.GetComponent<Button>().interactable = false;
                    tBtLevels[k].Find("ImageMedal1").GetComponent<Image>().enabled = false;
                    tBtLevels[k].Find("ImageMedal2").GetComponent<Image>().enabled = false;
                    tBtLevels[k].Find("ImageMedal3").GetComponent<Image>().enabled = false;
                    tBtLevels[k].Find("Text").GetComponent<Text>().color = Color.black;
                    break;
                case 1:
                    tBtLevels[k].gameObject.GetComponent<Image>().sprite = sprLevelUnlock;
                    tBtLevels[k].gameObject.GetComponent<Button>().interactable = true;
                    if (PlayerPrefs.GetInt(name + "Medal1") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal1").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal1").GetComponent<Image>().enabled = false;
                    }
                    if (PlayerPrefs.GetInt(name + "Medal2") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal2").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal2").GetComponent<Image>().enabled = false;
                    }
                    if (PlayerPrefs.GetInt(name + "Medal3") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal3").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal3").GetComponent<Image>().enabled = false;
                    }

                    tBtLevels[k].Find("Text").GetComponent<Text>().color = new Color(122f / 255f, 106f / 255f, 106f / 255f, 1f);
                    break;
                case 2:
                    tBtLevels[k].gameObject.GetComponent<Image>().sprite = sprLevelLastSelected;
                    tBtLevels[k].gameObject.GetComponent<Button>().interactable = true;
                    if (PlayerPrefs.GetInt(name + "Medal1") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal1").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal1").GetComponent<Image>().enabled = false;
                    }
                    if (PlayerPrefs.GetInt(name + "Medal2") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal2").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal2").GetComponent<Image>().enabled = false;
                    }
                    if (PlayerPrefs.GetInt(name + "Medal3") == 1)
                    {
                        tBtLevels[k].Find("ImageMedal3").GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        tBtLevels[k].Find("ImageMedal3").GetComponent<Image>().enabled = false;
                    }

                    tBtLevels[k].Find("Text").GetComponent<Text>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
                    break;

            }
        }

        // Each bonus button is enabled only when every level holds the matching medal.
        if (isAtLeastAllMedals1())
        {
            tBtVideoEnd1.gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            tBtVideoEnd1.gameObject.GetComponent<Button>().interactable = false;
        }

        if (isAtLeastAllMedals2())
        {
            tBtVideoEnd2.gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            tBtVideoEnd2.gameObject.GetComponent<Button>().interactable = false;
        }

        if (isAtLeastAllMedals3())
        {
            tBtVideoEnd3.gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            tBtVideoEnd3.gameObject.GetComponent<Button>().interactable = false;
        }

        // Runs after the interactable flags are set, because btPreUnVideoEnd picks label colors
        // from them.
        btPreUnVideoEnd(0);
        btPreUnVideoEnd(1);
        btPreUnVideoEnd(2);
    }

    public void btPreSelectLevel(int idLevel)
    {
        // idLevel is 1-based. tBtLevels must already be filled by refreshLevelButtons, which Start
        // does.
        tBtLevels[idLevel - 1].Find("Text").GetComponent<Text>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
    }

    public void btPreUnSelectLevel(int idLevel)
    {
        // Restores a level label after btPreSelectLevel: white for the current level, a tint for
        // unlocked levels (any nonzero key) and black for locked ones.
        if (idLevel - 1 == PlayerPrefs.GetInt("currentLevel"))
            tBtLevels[idLevel - 1].Find("Text").GetComponent<Text>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
        else
            if (PlayerPrefs.GetInt("btLevel" + idLevel) != 0)
            tBtLevels[idLevel - 1].Find("Text").GetComponent<Text>().color = new Color(0.6117f, 0.4705f, 0.4705f, 1f);
        else
            tBtLevels[idLevel - 1].Find("Text").GetComponent<Text>().color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f);

    }

    public void btPreVideoIntro()
    {
        tBtVideoIntro.Find("Text").GetComponent<Text>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
    }

    public void btPreUnVideoIntro()
    {
        tBtVideoIntro.Find("Text").GetComponent<Text>().color = new Color(0.6117f, 0.4705f, 0.4705f, 1f);
    }

    public void btPreVideoEnd(int idbt)
    {
        // 0 and 1 pick the first two bonus labels; any other value picks the third.
        switch (idbt)
        {
            case 0:
                txtBtVideoEnd1.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
                break;
            case 1:
                txtBtVideoEnd2.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
                break;
            default:
                txtBtVideoEnd3.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
                break;
        }
    }

    public void btPreUnVideoEnd(int idbt)
    {
        // Button.IsInteractable also returns false when an enclosing CanvasGroup blocks
        // interaction, so the label turns black in that case too.
        switch (idbt)
        {            
            case 0:
                if (tBtVideoEnd1.gameObject.GetComponent<Button>().IsInteractable())
                {
                    txtBtVideoEnd1.color = new Color(0.6117f, 0.4705f, 0.4705f, 1f);
                }
                else
                {
                    txtBtVideoEnd1.color = new Color(0f, 0f, 0f, 1f);
                }
                break;
            case 1:
                if (tBtVideoEnd2.gameObject.GetComponent<Button>().IsInteractable())
                {
                    txtBtVideoEnd2.color = new Color(0.6117f, 0.4705f, 0.4705f, 1f);
                }
                else
                {
                    txtBtVideoEnd2.color = new Color(0f, 0f, 0f, 1f);
                }
                break;
            default:
                if (tBtVideoEnd3.gameObject.GetComponent<Button>().IsInteractable())
                {
                    txtBtVideoEnd3.color = new Color(0.6117f, 0.4705f, 0.4705f, 1f);
                }
                else
                {
                    txtBtVideoEnd3.color = new Color(0f, 0f, 0f, 1f);
                }
                break;
        }
    }

    public void BtInput3()
    {
        // Saves the chosen input scheme and updates the label. Start clamps the stored value to
        // 1..3 when showing it.
        PlayerPrefs.SetInt("inputType", 3);
        textInput.text = "Input 3";
    }

    public void BtInput2()
    {
        PlayerPrefs.SetInt("inputType", 2);
        textInput.text = "Input 2";
    }

    public void BtInput1()
    {
        PlayerPrefs.SetInt("inputType", 1);
        textInput.text = "Input 1";
    }

    /// <summary>
    /// After PlayFullScreenMovie returns, waits for the end of the frame, then restarts music at 5
    /// dB capped by the music setting.
    /// </summary>
    public IEnumerator PlayVideoCoroutine(string videoPath)
    {
        Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.CancelOnInput);
        // Wait until end of frame when the playback is finished.
        yield return new WaitForEndOfFrame();
        Debug.Log("Video playback completed.");
        audioLevelMusic.PlayScheduled(0.0);
        audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, 5f));
    }

    public void dontPlayVideoButMusic()
    {
        // Restarts music the same way as PlayVideoCoroutine, without a video.
        audioLevelMusic.PlayScheduled(0.0);
        audioLevelMusic.outputAudioMixerGroup.audioMixer.SetFloat("volumeMusicParam", Mathf.Min(audioMixerVolumeFromPauseMUSIC, 5f));
    }

    public void setSoundAndMusic()
    {
        // Missing keys default to 1, meaning on. On gives a 0 dB cap and off gives -80 dB, so the
        // Mathf.Min in every mixer write keeps a disabled channel at -80 whatever the ramp value.
        if (PlayerPrefs.HasKey("SF_SOUND").Equals(false))
        {
            PlayerPrefs.SetInt("SF_SOUND", 1);
        }

        if (PlayerPrefs.GetInt("SF_SOUND") == 1)
        {
            audioMixerVolumeFromPauseFX = 0f;
        }
        else
        {
            audioMixerVolumeFromPauseFX = -80f;
        }

        if (PlayerPrefs.HasKey("SF_MUSIC").Equals(false))
        {
            PlayerPrefs.SetInt("SF_MUSIC", 1);
        }

        if (PlayerPrefs.GetInt("SF_MUSIC") == 1)
        {
            audioMixerVolumeFromPauseMUSIC = 0f;
        }
        else
        {
            audioMixerVolumeFromPauseMUSIC = -80f;
        }
    }
}
