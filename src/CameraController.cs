/*
 * Sizes an orthographic camera to a fixed visible width, finds the scene points at the bottom and
 * top centre of the view by raycast, and moves the camera rigidbody upward at a speed GameManager
 * sets. resetCamera returns it to a start position that depends on the ad state.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Rigidbody rigid;
    public Transform bottomLimit;
    public Camera mainCam;
    public float mostTop;
    private const float speed = 108f;
    private static float camDir;
    private Vector3 initPos;
    private Vector3 camSpeed;
    private Vector3 mostBottom;
    private Vector3 mostBottomLocal;
    private Quaternion initRot;

    void Start ()
    {
        SetCamera();
    }

    public void SetCamera()
    {
        initPos = SaveLoadManager.hasNoAds() ? new Vector3(0, -5.4f, -9.4f) : new Vector3(0, -6.5f, -9.4f);
        rigid.transform.position = initPos;
        float screenRatio = (float)Screen.height / Screen.width;
        // Height over width times 3.75 keeps the visible width at 7.5 units; a 1080x1920 screen
        // gives a size of about 6.67.
        float size = (7.5f * screenRatio) * 0.5f;
        mainCam.orthographicSize = size;

        RaycastHit hit;
        Ray ray = mainCam.ScreenPointToRay(new Vector2(mainCam.pixelWidth / 2f, 0));
        // If a ray misses, the earlier bottom or top value stays.
        if (Physics.Raycast(ray, out hit))
        {
            mostBottom = hit.point;
        }

        RaycastHit hitTop;
        Ray rayTop = mainCam.ScreenPointToRay(new Vector2(mainCam.pixelWidth / 2f, mainCam.pixelHeight));
        if (Physics.Raycast(rayTop, out hitTop))
        {
            mostTop = hitTop.point.y + 6.5f;
        }

        GameManager.instance.uiManager.setWelcomeTextHeight(mainCam.orthographicSize - 2);

        bottomLimit.position = mostBottom + 0.07f * Vector3.up;
        mostBottomLocal = bottomLimit.localPosition;
    }

    public void SetCameraAfterPurchase()
    {
        initPos = new Vector3(0, -5.4f, -9.4f);

        // During play the new position is only used at the next resetCamera.
        if (!GameManager.isRunning)
            rigid.transform.position = initPos;
    }

    void Update ()
    {
        // Set again every frame so the limit keeps its recorded local offset.
        bottomLimit.localPosition = mostBottomLocal;
    }

    public void setSpeed(float f)
    {
        // With a 0.02 s fixed step, f = 1.5 gives 108 × 1.5 × 0.02 = 3.24 units per second.
        rigid.velocity = Vector2.up * speed * f * Time.fixedDeltaTime;
    }

    public void resetCamera()
    {
        setSpeed(0f);
        rigid.transform.position = initPos;
        rigid.velocity = Vector3.zero;
    }
}
