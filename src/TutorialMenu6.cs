/*
 * Steps through the tutorial slides in AllSlides on touches of the next button, then calls
 * TaskOrganizerFMode6.StartTheGame and hides itself. While enabled, the pause button is hidden and
 * the AudioSource uses the button clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMenu6 : MonoBehaviour
{
    private bool TouchEnabled = true;   
    public GameObject PauseMenuButt;
    public Camera ControlsCam;
    public TaskOrganizerFMode6 TaskOrganizerScript;
    public GameObject[] AllSlides;
    private int CurrentSlide = 0;
    private int TotalSlides;
    public GameObject NextScreenButt;
    public Collider NextScreenButtColl;
    public Animation NextScreenButtAnim;
    private AudioSource AudioSound;
    public AudioClip ButtonSoundClip;
    private AudioClip MenuSoundClip;
    public GameObject CompanyNameDisplayBoard;
    public InputField EnterCompanyNameText;

    /// <summary>
    /// Stores the typed name under "CompanyName", the key TaskOrganizerFMode6 checks in Start to
    /// show the board.
    /// </summary>
    public void CompanyNameEntered()
    {
        PlayerPrefs.SetString("CompanyName", EnterCompanyNameText.text);
        CompanyNameDisplayBoard.SetActive(true);
    }

    private void Awake()
    {
        AudioSound = gameObject.GetComponent<AudioSource>();
        MenuSoundClip = AudioSound.clip;
        TotalSlides = AllSlides.Length;        
    }

    private void Update()
    {
        // ChangeScreen clears TouchEnabled and sets it again only when another slide is shown.
        if (!TouchEnabled) { }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch thisTouch = Input.GetTouch(i);
                Ray LocalRay = ControlsCam.ScreenPointToRay(thisTouch.position);
                RaycastHit Hit;
                if (Physics.Raycast(LocalRay, out Hit, 10.0f))
                {
                    if (thisTouch.phase == TouchPhase.Began)
                    {
                        if (Hit.collider == NextScreenButtColl)
                        {
                            ChangeScreen(CurrentSlide + 1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example with 3 slides: from index 1 a press shows index 2; from index 2 the request for 3
    /// reaches TotalSlides, so the game starts and this object is disabled.
    /// </summary>
    private void ChangeScreen(int NewSlide)
    {
        TouchEnabled = false;
        AudioSound.Play();
        NextScreenButtAnim.Play();
        if (NewSlide >= TotalSlides)
        {
            TaskOrganizerScript.StartTheGame();
            gameObject.SetActive(false);
        }
        else if (NewSlide < TotalSlides)
        {
            AllSlides[CurrentSlide].SetActive(false);
            AllSlides[NewSlide].SetActive(true);
            CurrentSlide = NewSlide;
            TouchEnabled = true;
        }
    }

    /// <summary>
    /// Plays the source's own clip once, then switches to the button clip; OnDisable restores the
    /// original clip.
    /// </summary>
    private void OnEnable()
    {
        PauseMenuButt.SetActive(false);
        AudioSound.Play();
        AudioSound.clip = ButtonSoundClip;
    }

    private void OnDisable()
    {
        AudioSound.clip = MenuSoundClip;
        PauseMenuButt.SetActive(true);
    }
}
