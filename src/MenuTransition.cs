/*
 * Captures the screen into a 512×512 texture on a postcard object placed over the camera view;
 * FlingPostcard then shrinks the postcard and slides it off screen. The postcard is built by a
 * coroutine started from Awake (unless ManuallySnap is set) or from SnapNew, and it stays hidden
 * until the fling runs. The static IsTransitioning flag is raised for the whole fling, and capture
 * waits for it to clear, so no snapshot is taken mid-fling.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Postcard-to-menu transition.
/// </summary>
public class MenuTransition : MonoBehaviour, IDontPause
{

    public static MenuTransition Instance;

    public GameObject PostcardPrefab;
    public GameObject Postcard;
    private Renderer[] PostcardRenderers;

    public float ShrinkTime;
    public float ShrinkSize = 0.67f;
    public float PauseTime;
    public float FlingTime;

    public bool ManuallySnap;
    public bool DeleteWhenDone;

    public static int Order = 1;

    private void Awake()
    {
        // Each Awake overwrites this, so Instance points at the last MenuTransition to wake.
        Instance = this;
        canvas = GetComponent<Canvas>();
        if (!ManuallySnap) CreatePostcard(0);
    }

    public void SnapNew(float delay)
    {
        // Cancelling a fling here also clears IsTransitioning, because the coroutine's own reset
        // at its end will no longer run.
        if (flingRoutine != null)
        {
            StopCoroutine(flingRoutine);
            flingRoutine = null;
            IsTransitioning = false;
        }
        if (Postcard) Destroy(Postcard);
        CreatePostcard(delay);
    }

    public void CreatePostcard(float delay)
    {
        StartCoroutine(createPostcard(delay));
    }

    IEnumerator createPostcard(float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        if (canvas)
        {
            while (!canvas.enabled || IsTransitioning) yield return null;
        }
        // WaitForEndOfFrame lets the frame finish rendering, which ReadPixels needs in order to
        // copy the finished screen.
        yield return new WaitForEndOfFrame();

        texMenuSnapshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, true);
        texMenuSnapshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        // Resizing samples bilinearly; at 512 wide, column 256 reads u = 256/512 = 0.5 of the
        // source.
        texMenuSnapshot = ResizeTexture(texMenuSnapshot, 512, 512);
        texMenuSnapshot.anisoLevel = 0;
        texMenuSnapshot.filterMode = FilterMode.Bilinear;
        texMenuSnapshot.Apply();

        if (PostcardPrefab)
            Postcard = (GameObject)Instantiate(PostcardPrefab);
        else
            Postcard = (GameObject)Instantiate(LevelPrefabs.Instance.Postcard);
        Postcard.name = "Postcard " + (Order++);
        PostcardRenderers = Postcard.GetComponentsInChildren<Renderer>();
        foreach (Renderer mr in PostcardRenderers) mr.enabled = false;

        Postcard.transform.position = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, CamMobile.Instance.GetComponent<Camera>().nearClipPlane + 10));
        // The postcard is scaled to the camera's full width and height (twice the orthographic
        // size) and placed 10 units past the near plane.
        Postcard.transform.localScale = new Vector3(CamMobile.Width, CamMobile.Instance.Camera.orthographicSize * 2, 1);

        Postcard.GetComponent<Renderer>().materials[0].mainTexture = texMenuSnapshot;
    }

    Texture2D ResizeTexture(Texture2D texture, int newWidth, int newHeight)
    {
        Texture2D result = new Texture2D(newWidth, newHeight);
        Color[] resultPixels = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            for (int x = 0; x < newWidth; x++)
            {
                resultPixels[y * newWidth + x] = texture.GetPixelBilinear((float)x / newWidth, (float)y / newHeight);
            }
        }
        result.SetPixels(resultPixels);
        result.Apply();
        result.name = texture.name;
        return result;
    }

    private Coroutine flingRoutine;

    public void FlingPostcard()
    {
        flingRoutine = StartCoroutine(flingPostcard());
    }

    //lets us enable and disable canvases via animation. ugh
    public void EnabledCanvas(Canvas c)
    {
        c.enabled = true;
    }
    public void DisableCanvas(Canvas c)
    {
        c.enabled = false;
    }


    Texture2D texMenuSnapshot;
    Canvas canvas;

    public static bool IsTransitioning = false;
    public IEnumerator flingPostcard()
    {
        IsTransitioning = true;

        foreach (Renderer mr in PostcardRenderers) mr.enabled = true;
        // The postcard shows at full size for ShrinkTime, then shrinks to ShrinkSize over another
        // ShrinkTime.
        yield return new WaitForSeconds(ShrinkTime);

        Vector3 curScale = Postcard.transform.localScale;
        Vector3 goalScale = Postcard.transform.localScale * ShrinkSize;
        goalScale.z = 1;

        // The loop stops while f/ShrinkTime is still below 1 and does not snap to goalScale
        // afterward, so the last frame's scale stays.
        for (float f = 0.0f; f < ShrinkTime; f += Time.deltaTime)
        {
            Postcard.transform.localScale = Vector3.Lerp(curScale, goalScale, f / ShrinkTime);
            yield return null;
        }

        yield return new WaitForSeconds(PauseTime);

        Vector3 vecFling = Vector3.zero;
        // Random.Range with ints excludes 4, giving 0–3. A viewport x of 1.5 or -1.5 is off the
        // side and a y of 3 is above the screen, and cases 2 and 3 both send the postcard up.
        int fling = Random.Range(0, 4);
        if (fling == 0)
            vecFling = new Vector3(1.5f, 0.5f, 0);
        if (fling == 1)
            vecFling = new Vector3(-1.5f, 0.5f, 0);
        if (fling == 2)
            vecFling = new Vector3(0.5f, 3, 0);
        if (fling == 3)
            vecFling = new Vector3(0.5f, 3, 0);

        Vector3 curPos = Postcard.transform.position;
        Vector3 goalPos = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(vecFling.x, vecFling.y, 1));
        goalPos.z = curPos.z;

        for (float f = 0.0f; f < FlingTime; f += Time.deltaTime)
        {
            Postcard.transform.position = Vector3.Lerp(curPos, goalPos, f / FlingTime);
            yield return null;
        }

        // Restoring position and scale and hiding the renderers leaves the postcard ready to be
        // flung again, unless DeleteWhenDone destroys it.
        Postcard.transform.position = curPos;
        Postcard.transform.localScale = curScale;
        foreach (Renderer mr in PostcardRenderers) mr.enabled = false;

        IsTransitioning = false;
        if (DeleteWhenDone) Destroy(Postcard);
    }
}
