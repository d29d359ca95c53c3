using UnityEngine;

public enum SimMobileMode
{
  Off,
  Large,
  Small,
}


/// <summary>
/// Picks the world width the orthographic camera shows, rescales gravity to it, and shifts the
/// camera so the view's lower-left corner sits at its start position.
/// </summary>
public class CamMobile : MonoBehaviour
{
  public static CamMobile Instance;
  public static float Width = 1280;
  private static bool gravityCaptured;
  private static Vector3 baseGravity;
  private static Vector2 baseGravity2D;
  public float TargetWidthLarge = 1280;
  public float TargetWidthSmall = 960;
  private float TargetWidth = 1280;

  public SimMobileMode SimulateMobileMode;

  public static float Height;
  /// <summary>
  /// Needs Instance set in Awake. For example, 960 / 1280 gives 0.75.
  /// </summary>
  public static float SizeMultiplier { get { return Instance.TargetWidth / Instance.ReferenceWidth; } }

  public float ReferenceWidth = 1280;
  public float width, height;

  public LayerMask SolidObjectMask;
  public Camera Camera;

  /// <summary>
  /// Diagonal pixels over dpi. For example, 1920x1080 at 401 dpi is about 2203 / 401, or 5.5
  /// inches.
  /// </summary>
  public static float CalculateScreenInches()
  {
    float x = Screen.width * Screen.width;
    float y = Screen.height * Screen.height;
    float sum = x + y;
    sum = Mathf.Sqrt( sum );

    return sum / Screen.dpi;
  }


  //Use for Editor screenshots
  public static void TogglePostProcess( bool enable )
  {
    PostProcessFinalize ppf = Instance.GetComponentInChildren< PostProcessFinalize >();
    if( ppf )
      ppf.Toggle( enable );
  }


  void Awake()
  {
    Instance = this;

    // Simulated sizes apply only in the editor.
    if( !Application.isEditor )
      SimulateMobileMode = SimMobileMode.Off;

    // Desktop always uses the large width. Mobile uses the simulated size if set, otherwise the
    // physical screen size.
    if( !XNAGame.IsMobile )
    {
      TargetWidth = TargetWidthLarge;
    }
    else if( XNAGame.IsMobile && SimulateMobileMode == SimMobileMode.Large )
    {
      TargetWidth = TargetWidthLarge;
    }
    else if( XNAGame.IsMobile && SimulateMobileMode == SimMobileMode.Small )
    {
      TargetWidth = TargetWidthSmall;
    }
    else
    {
      //Not simulating, get physical size
      Screen.orientation = ScreenOrientation.AutoRotation;
      Screen.autorotateToPortraitUpsideDown = false;
      Screen.autorotateToPortrait = false;
      Screen.autorotateToLandscapeRight = true;
      Screen.autorotateToLandscapeLeft = true;

      print( "DPI is " + Screen.dpi );
      
      float x = Screen.width * Screen.width;
      float y = Screen.height * Screen.height;
      float sum = x + y;
      sum = Mathf.Sqrt( sum );

      // Screen.dpi is 0 when unknown, which makes this infinite and selects the large width.
      float screenInches = sum / Screen.dpi;

      print( "Screen size in inches is " + screenInches );

      // https://developer.apple.com/library/ios/documentation/DeviceInformation/Reference/iOSDeviceCompatibility/Displays/Displays.html#//apple_ref/doc/uid/TP40013599-CH108-SW1
      // iOS 7 resolution 960 pixels x 640 pixels (Flat Display, non-Retina)
      // iOS 4 resolution 960 pixels x 640 pixels @2x on Retina display
      // iOS 6 resolution 1136 pixels x 640 pixels @2x on Retina display
      // For simplicity, just set at 5.9 for small and low, anything high is widescreen
      if( screenInches < 5.9f ) // iPhone 4,5,5s, oldphone
      {
        TargetWidth = TargetWidthSmall;   
      }
      else // everything else, ipads are 9.7", so just say under 5.9 for phone and over 5.9 for tablet
      {
        TargetWidth = TargetWidthLarge;
      }
    }

    Width = TargetWidth;

    print( "Chosen width is " + Width );

    //Compensated for resolution
    if( !gravityCaptured )
    {
      baseGravity = Physics.gravity;
      baseGravity2D = Physics2D.gravity;
      gravityCaptured = true;
    }
    Physics.gravity = baseGravity / SizeMultiplier;
    // Both gravities are divided by SizeMultiplier, so the small width (0.75) raises gravity by a
    // third.
    Physics2D.gravity = baseGravity2D / SizeMultiplier;

    // The orthographic size is half the view height. For example, 1280 wide at 16:9 is 720 high,
    // so the size is 360.
    Camera.orthographicSize = Width / Camera.aspect * 0.5f;
    Height = height = Camera.orthographicSize * 2.0f;
    width = Camera.orthographicSize * 2.0f * Camera.aspect;

    //Set other cams to match
    Camera[] cams = gameObject.GetComponentsInChildren< Camera >();
    // Child cameras copy the size so their views line up.
    foreach( Camera cam in cams )
    {
      if( cam != Camera )
        cam.orthographicSize = Camera.orthographicSize;
    }

    transform.position += new Vector3( Width * 0.5f, Camera.orthographicSize, 0.0f );

    Application.targetFrameRate = 60;
  }


	void Update()
	{
	}
}
