/*
 * Points an icon camera at a given avatar type, renders one frame offscreen, crops the centred
 * square, shrinks it to icon size and makes pure-white pixels transparent. InitPosition should run
 * first so the camera frames the right avatar. TakeScreenshot then passes the crop through
 * ScaleTexture and SetImageTransparency and returns it through its out parameter. Afterwards the
 * camera's target and the active render texture are set back to null.
 */
using UnityEngine;

public class CreateAvatarIcon : MonoBehaviour 
{
    /// <summary>
    /// Local camera positions applied by InitPosition; the four turtle types all share posCam_TMNT.
    /// </summary>
    public Vector3 posCam_Male;
    public Vector3 posCam_Female;
    public Vector3 posCam_Spongebob;
    public Vector3 posCam_Patrick;
    public Vector3 posCam_Krabs;
    public Vector3 posCam_Sandy;
    public Vector3 posCam_TMNT;
    public Vector3 posCam_Sanjay;
    public Vector3 posCam_Megan;
    public Vector3 posCam_Hector;

    private bool takePhoto = false;
    private Camera cam;

    void Start () 
    {

    }
    
    /// <summary>
    /// The two human types are viewed with a -180 degree yaw, and every other handled type from
    /// above with a 90 degree pitch and -90 yaw. A value with no case leaves the transform
    /// unchanged.
    /// </summary>
    public void InitPosition (Gender p_gender)
    {
        switch (p_gender)
        {
            case Gender.Male :
                transform.localPosition = posCam_Male;
                transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
            break;

            case Gender.Female :
                transform.localPosition = posCam_Female;
                transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
            break;

            case Gender.NickSpongebob :
                transform.localPosition = posCam_Spongebob;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickPatrick :
                transform.localPosition = posCam_Patrick;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickKrabs :
                transform.localPosition = posCam_Krabs;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickSandy :
                transform.localPosition = posCam_Sandy;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickLeonardo :
            case Gender.NickRaphael :
            case Gender.NickDonatello :
            case Gender.NickMichaelangelo :
                transform.localPosition = posCam_TMNT;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickSanjay :
                transform.localPosition = posCam_Sanjay;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickMegan :
                transform.localPosition = posCam_Megan;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;

            case Gender.NickHector :
                transform.localPosition = posCam_Hector;
                transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
            break;
        }
    }

    public void TakeScreenshot (out Texture2D image)
    {
        // Uses PlayerProfile.iconWidth as the side of the square icon.
        TakeScreenshot(out image, PlayerProfile.iconWidth);
    }

	public void TakeScreenshot (out Texture2D image, int p_iconSize)
    {
        // The render texture matches the screen, but the readback texture is square, with its side
        // equal to the screen height.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);             // create an empty render texture
        Texture2D screenShot = new Texture2D(rt.height, rt.height, TextureFormat.ARGB32, false);        // store texture in here

        cam = GetComponent<Camera>();                                                                      // get reference to camera
        cam.targetTexture = rt;                                                                           // tell camera to render to custom texture
        cam.Render();		// render                                                   
        RenderTexture.active = rt;     // readPixels from active render texture

        // Crops a square as tall as the screen, centred horizontally: on a 1920x1080 screen the
        // rect starts at x = 960 - 540 = 420 and is 1080 wide.
        screenShot.ReadPixels(new Rect((Screen.width *0.5f) - (Screen.height *0.5f), 0, Screen.height, Screen.height), 0, 0);
        // Scaling makes a new texture; the full-size one is destroyed once replaced.
        Texture2D fullSize = screenShot;
        screenShot = screenShot.ScaleTexture(p_iconSize, p_iconSize); 
        Destroy(fullSize);

        // Transparency is applied after scaling, so only pixels that are still exactly white after
        // bilinear filtering become clear.
        SetImageTransparency(ref screenShot);

        RenderTexture.active = null;	
        cam.targetTexture = null;
        Destroy(rt);
        image = new Texture2D(p_iconSize, p_iconSize, TextureFormat.ARGB32, false);
        image = screenShot;
    }

    /// <summary>
    /// Only an exact match with Color.white gets alpha 0, so near-white pixels stay opaque, and
    /// every other pixel is forced to alpha 1.
    /// </summary>
    public void SetImageTransparency (ref Texture2D t)
    {
        Color[] texturePixels = t.GetPixels();

        for(int i = 0; i < texturePixels.Length; i++)
        {
            if (texturePixels[i] == Color.white)
            {
                texturePixels[i].a = 0f;
            }
            else
            {
                texturePixels[i].a = 1f;
            }
        }

        t.SetPixels(texturePixels);
    }
}

public static class TextureExtensions 
{
    /// <summary>
    /// Builds a new texture in the source's format with mipmaps and fills its base level by
    /// bilinear sampling at normalised coordinates.
    /// </summary>
    public static Texture2D ScaleTexture(this Texture2D source, int targetWidth, int targetHeight) 
    {
        var result = new Texture2D(targetWidth, targetHeight, source.format, true);
        var rpixels = result.GetPixels(0); 

        var incX = 1.0f / targetWidth; 
        var incY = 1.0f / targetHeight; 

        // Walks the output row by row: with targetWidth 128, px 130 is column 2 of row 1 and is
        // sampled at u = 2/128, v = 1/128.
        for (var px = 0; px < rpixels.Length; px++) 
        { 
            rpixels[px] = source.GetPixelBilinear(incX * (px % targetWidth), 
                           incY * Mathf.Floor(px / (targetWidth ))); 
        } 

        result.SetPixels(rpixels, 0); 
        return result; 
    } 
}
