/*
 * Gives a menu canvas an Escape-to-go-back action. While its canvas and raycaster are on and no
 * blocker sits above it, Escape flings this canvas away through CamTransition, enables
 * PreviousCanvas and starts the named coroutines on TargetBehaviour. With AndroidQuit set, the
 * same Escape also quits the application.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class PreviousMenu : MonoBehaviour, IBlockable
{
    public Canvas PreviousCanvas;
    public Canvas myCanvas;

    public MonoBehaviour TargetBehaviour;
    public string[] TargetRoutines;

    public bool AndroidQuit;

    GraphicRaycaster raycaster;

    bool IsBlocked;

    Transform checkTransform;

    /// <summary>
    /// Counts the parents above this object, up to 12, and compares that count with the blocker's
    /// depth. With 2 parents and a blocker at depth 3, the menu is blocked. At equal depth it is
    /// blocked only when the blocker's sibling index is higher than this object's.
    /// </summary>
    public void OnReceiveBlockingUpdate(BlockInfo info) {
        if( !info.IsBlocked ) {
            IsBlocked = false;
            return;
        }

        int self = 0;
        checkTransform = transform;
        // climb towards the root
        for( self = 0; self < 12; self++ ) {
            if( !checkTransform.parent ) {
                break;
            }
            checkTransform = checkTransform.parent;
        }

        if( self < info.Depth) {
            IsBlocked = true;
        } else if( self == info.Depth && info.Sibling > transform.GetSiblingIndex() ) {
            IsBlocked = true;
        } else {
            IsBlocked = false;
        }
    }

    void Start() {
        if( !myCanvas ) {
            myCanvas = GetComponent<Canvas>();
        }

        raycaster = GetComponent<GraphicRaycaster>();
    }

    void Update() {
        if( !myCanvas.enabled ) {
            return;
        }
        if( raycaster && !raycaster.enabled ) {
            return;
        }
        if( IsBlocked ) {
            return;
        }

        if( myCanvas && PreviousCanvas && myCanvas.enabled ) {
            if( !CamTransition.IsTransitioning && Input.GetKeyDown(KeyCode.Escape) ) {
                CamTransition.Instance.Fling(myCanvas);
                PreviousCanvas.enabled = true;
                if( TargetBehaviour ) {
                    foreach( string coroutine in TargetRoutines ) {
                        TargetBehaviour.StartCoroutine(coroutine);
                    }
                }
            }
        }

        // Checked after the back action, so with both set, one Escape press does both.
        if (AndroidQuit && myCanvas && myCanvas.enabled) {
            if (!CamTransition.IsTransitioning && Input.GetKeyDown(KeyCode.Escape)) {
                Application.Quit();
            }
        }
    }
}
