/*
 * Pauses and resumes the running level and shows the pause screen. Escape, a middle click, or
 * losing focus on mobile calls Click, which toggles ManualPause and then shows or hides the menu
 * to match IsPaused. On pausing, ManualPause finds the enabled behaviours, playing audio, trigger
 * colliders, playing particles and non-kinematic rigidbodies under the level container, stops them
 * and records each one. On resuming it restarts only what it recorded, so anything already off
 * before the pause stays off. The class also slides short notice texts in and out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class PauseIngame : MonoBehaviour, IDontPause
{
    public GameObject PauseButton;

    public GameObject OuterInvertButton;
    public GameObject OuterTrajectoryButton;

    public UnityEngine.UI.Button TrajectoryButton;
    public UnityEngine.UI.Button InvertButton;

    public GameObject[] PauseMenuObjs;
    public GameObject ObscureObj;

    public Text NoticeText;
    /// <summary>
    /// Non-empty while a notice is on screen, so a new notice knows to stop the running one.
    /// </summary>
    string strLastNoticeText;

    public float NoticeSpeed = 0.25f;
    public float NoticeLinger = 2f;

    Canvas Canvas;

    /// <summary>
    /// The lists below hold what the last pause stopped, so resuming touches only those objects;
    /// each list is cleared at the start of every pause.
    /// </summary>
    List<MonoBehaviour> Monobehaviors = new List<MonoBehaviour>();
    List<AudioSource> AllAudio = new List<AudioSource>();
    List<Rigidbody2D> Rigidbodies = new List<Rigidbody2D>();
    /// <summary>
    /// RigidbodyVelocities and RigidbodyRotations run parallel to Rigidbodies: one entry per body,
    /// at the same index.
    /// </summary>
    List<Vector2> RigidbodyVelocities = new List<Vector2>();
    List<float> RigidbodyRotations = new List<float>();
    List<Collider2D> CollidersActive = new List<Collider2D>();
    List<ParticleSystem> ParticlesActive = new List<ParticleSystem>();

    public static PauseIngame Instance;

    public bool IsPaused;

	// Use this for initialization
	void Start() {
		Canvas = GetComponent<Canvas>();

        Instance = this;
    }

    void Update() {
        // The key and mouse toggles only work while the pause canvas is shown, no info dialog is
        // open and no camera transition is running.
        if (Canvas.enabled && !Input2.LastInfoDialog)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && Instance && !CamTransition.IsTransitioning)
            {
                Instance.Click();
            }
            //middle click
            else if (Input.GetMouseButtonDown(2) && Instance && !CamTransition.IsTransitioning)
            {
                Instance.Click();
            }
        }
    }

    void OnApplicationFocus(bool isFocused) {
        // On mobile, losing focus during a level pauses it; regaining focus does not unpause.
        if( Application.isMobilePlatform ) {
            if( LevelLoader.LevelCurrent != null && !CamTransition.IsTransitioning ) {
                if( !isFocused && !IsPaused ) {
                    Instance.Click();
                }
            }
        }
    }

    public void ShowNoticeText(string text) {
        if( !string.IsNullOrEmpty(strLastNoticeText) ) {
            // The coroutine was started by name, which is what lets it be stopped by name here.
            StopCoroutine("showNoticeText");
        }

        StartCoroutine("showNoticeText", text);
    }

    System.Collections.IEnumerator showNoticeText(string text) {
        NoticeText.text = strLastNoticeText = text;
        NoticeText.enabled = true;

        var rect = NoticeText.rectTransform;

        // An inset of -width puts the text just off the left edge of its parent before the slide
        // starts.
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -rect.rect.width, rect.rect.width);

        yield return null;

        // Slides in over NoticeSpeed seconds: with 0.25s, the inset at t=0.125 is -width/2. The
        // set after the loop places it at exactly 0 even if the last frame stopped short.
        for( float t=0; t<=NoticeSpeed; t+= Time.deltaTime ) {
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Mathf.Lerp(-rect.rect.width, 0, t / NoticeSpeed), rect.rect.width);
            yield return null;
        }

        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rect.rect.width);

        yield return new WaitForSeconds(NoticeLinger);

        // Slides out to the right, from inset 0 to +width, over the same time.
        for( float t=0; t<=NoticeSpeed; t+= Time.deltaTime ) {
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Mathf.Lerp(0, rect.rect.width, t / NoticeSpeed), rect.rect.width);
            yield return null;
        }

        NoticeText.enabled = false;
        strLastNoticeText = string.Empty;
        yield break;
    }

    public void SetEnabled(bool enable) {
        var canvas = GetComponent<Canvas>();

        if( canvas ) {
            canvas.enabled = enable;
        }
    }

    public void Click() {
        // Levels whose rules set DisablePause ignore every pause request, including loss of focus
        // on mobile.
        if( LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.Rules && LevelLoader.LevelCurrent.Rules.DisablePause ) {
            return;
        }

        ManualPause();

        // Visibility follows IsPaused after the toggle, so the same call both opens and closes the
        // menu.
        SetPauseScreenVisibility(IsPaused);
    }

    public void SetPauseScreenVisibility(bool visible) {
        ObscureObj.GetComponent<Image>().enabled = visible;

        // The pause button is dimmed to half opacity during play and shown in full white while
        // paused.
        PauseButton.GetComponent<Image>().color = visible ? Color.white : new Color(1, 1, 1, 0.5f);

        // The trajectory and invert buttons are hidden while paused, but left alone when the level
        // contains a TutorialMobile.
        if( !LevelLoader.Instance.LevelContainer.GetComponentInChildren<TutorialMobile>() ) {
            TrajectoryButton.gameObject.SetActive(!visible);
            InvertButton.gameObject.SetActive(!visible);
        }

        foreach( GameObject obj in PauseMenuObjs ) {
            obj.SetActive(visible);
        }
    }

    /// <summary>
    /// Clears the paused flag, the menu and the input lock. Unlike ManualPause, it does not restart
    /// the recorded objects.
    /// </summary>
    public void Reset( ) {
        IsPaused = false;

        SetPauseScreenVisibility(false);

        if( XNAGame.IsMobile ) {
            Input2.Instance.ResetTouches();
        }

        Input2.Instance.enabled = !IsPaused;
    }

    public void ManualPause() {
        // Each call flips the state; every section below branches on the new value.
        IsPaused = !IsPaused;

        // Touches are reset on both pause and resume.
        if( XNAGame.IsMobile ) {
            Input2.Instance.ResetTouches();
        }

        Input2.Instance.enabled = !IsPaused;

        // disable behaviours
        if( IsPaused ) {
            Monobehaviors.Clear();
            MonoBehaviour[] behaviours = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<MonoBehaviour>();
            foreach( MonoBehaviour behaviour in behaviours ) {
                // Behaviours marked IDontPause and ones already disabled are left out, so resuming
                // does not switch on something that was off.
                if( behaviour && !(behaviour is IDontPause) && behaviour.enabled ) {
                    behaviour.enabled = false;
                    Monobehaviors.Add(behaviour);
                }
            }
        } else {
            foreach( MonoBehaviour behaviour in Monobehaviors ) {
                if( behaviour ) {
                    behaviour.enabled = true;
                }
            }
        }

        // disable audio
        if( IsPaused ) {
            AllAudio.Clear();
            AudioSource[] sources = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<AudioSource>();
            foreach( AudioSource source in sources ) {
                if( source && source.isPlaying ) {
                    source.Pause();
                    AllAudio.Add(source);
                }
            }
        } else {
            foreach( AudioSource source in AllAudio ) {
                if( source ) {
                    source.Play();
                }
            }
        }

        // disable colliders
        if( IsPaused ) {
            CollidersActive.Clear();

            Collider2D[] colliders = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Collider2D>();
            foreach( Collider2D col in colliders ) {
                // Only enabled trigger colliders are switched off; solid colliders stay on.
                if( col && col.enabled && col.isTrigger ) {
                    CollidersActive.Add(col);
                    col.enabled = false;
                }
            }
        } else {
            foreach( Collider2D col in CollidersActive ) {
                if( col ) {
                    col.enabled = true;
                }
            }
        }

        // disable particles
        if( IsPaused ) {
            ParticlesActive.Clear();

            ParticleSystem[] particles = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<ParticleSystem>();
            foreach( ParticleSystem particle in particles ) {
                if( particle && particle.isPlaying ) {
                    ParticlesActive.Add(particle);
                    particle.Pause();
                }
            }
        } else {
            foreach( ParticleSystem particle in ParticlesActive ) {
                if( particle ) {
                    particle.Play();
                }
            }
        }

        // disable rigidbodies
        if( IsPaused ) {
            RigidbodyVelocities.Clear();
            Rigidbodies.Clear();
            RigidbodyRotations.Clear();

            Rigidbody2D[] rbs = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Rigidbody2D>();
            foreach( Rigidbody2D rb in rbs ) {
                // Kinematic bodies are skipped. Each moving body's linear and angular velocity is
                // saved, then zeroed, and the body is made kinematic so it holds still; resuming
                // restores both values and makes it dynamic again.
                if( rb && !rb.isKinematic ) {
                    Rigidbodies.Add(rb);
                    RigidbodyRotations.Add(rb.angularVelocity);
                    RigidbodyVelocities.Add(rb.velocity);
                    rb.velocity = Vector2.zero;
                    rb.angularVelocity = 0f;
                    rb.isKinematic = true;
                }
            }
        } else {
            // The velocity lists are parallel to Rigidbodies. The index advances for every entry,
            // so a destroyed body keeps its slot and later entries stay aligned.
            int i = 0;
            foreach( Rigidbody2D rb in Rigidbodies ) {
                if( rb ) {
                    rb.velocity = RigidbodyVelocities[i];
                    rb.angularVelocity = RigidbodyRotations[i];
                    rb.isKinematic = false;
                }
                i++;
            }
        }

        Animator[] anims = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Animator>();

        foreach( Animator anim in anims ) {
            if( anim ) {
                // Every animator under the level is frozen at speed 0 and set back to 1 on resume,
                // whatever its speed was before.
                anim.speed = IsPaused ? 0f : 1f;
            }
        }
    }

}
