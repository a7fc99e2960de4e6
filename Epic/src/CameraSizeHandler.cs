/*
 * Drives an orthographic camera's size and position every frame. The size comes from sceneWidth
 * fitted to the screen aspect, scaled by zoomFactor plus a non-positive mouseZoomFactor. When
 * allowMouseZooming is set and the zoom setting is 2, gamepad triggers, two-finger pinch and the
 * mouse wheel feed SetMouseZoom, while mouse edge proximity, the right stick and arrow or WASD
 * keys pan the camera. Every position change passes through ClampPosition, which keeps the view
 * inside the scene and also near the desk in Explore mode. With any other setting, the extra zoom
 * is dropped. Start caches the camera that Update and SetMouseZoom rely on.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.UI;
using NormeRio.Common;
using UnityEngine.EventSystems;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;
using TouchPhase = UnityEngine.InputSystem.TouchPhase;

[RequireComponent(typeof(Camera))]
public class CameraSizeHandler : MonoBehaviour {
    /// <summary>
    /// Gates all zoom and pan input in Update; when false, only the size recalculation at the end
    /// of Update runs.
    /// </summary>
    public bool allowMouseZooming;
    public RectTransform deskRT;

    /// <summary>
    /// The minimum half-height used when sizing the camera; edge and clamp maths use it too, so
    /// they agree with the unzoomed view.
    /// </summary>
    private float halfSceneHeight = 5.4f;
    /// <summary>
    /// World-space width shown at a combined zoom of 1; the half-height is derived from it and the
    /// screen aspect.
    /// </summary>
    public float sceneWidth = 10;

    //Camera Zooming
    private float zoomFactor = 1.0f;
    //negative is zooming in
    private float maxMouseZoom = -0.4f;
    /// <summary>
    /// Zoom change per second while a trigger is held; at 60 fps one frame moves mouseZoomFactor by
    /// about 0.0167.
    /// </summary>
    private float gamepadZoomSpeed = 1.0f;
    /// <summary>
    /// Extra zoom added to zoomFactor, kept in [maxMouseZoom, 0] by SetMouseZoom; with zoomFactor
    /// 1, a value of -0.4 shows 60% of the scene.
    /// </summary>
    private float mouseZoomFactor = 0.0f;

    //Camera Panning
    private float maxCameraSpeed = 10;
    /// <summary>
    /// Speed gained per second of full stick or key input, so panning from rest reaches
    /// maxCameraSpeed of 10 after half a second.
    /// </summary>
    private float cameraAcceleration = 20;
    private Camera _camera;
    /// <summary>
    /// Finger distance in screen pixels at the previous pinch sample; reset whenever either touch
    /// begins.
    /// </summary>
    private float lastMultiTouchDistance;
    /// <summary>
    /// While true, mouse edge panning runs only if the view is zoomed in (mouseZoomFactor below 0).
    /// </summary>
    public bool animating;

    public GameObject moveCameraTooltip;
    /// <summary>
    /// Ramps up while a pan direction is held and returns to zero as soon as none is.
    /// </summary>
    private float currentCameraSpeed;

    void Awake() {
        // Needed so Touch.activeFingers and Touch.activeTouches report the touches used for pinch
        // zoom.
        EnhancedTouchSupport.Enable();
    }

    // Use this for initialization
    void Start() {
        _camera = GetComponent<Camera>();

        if (moveCameraTooltip != null) {
            // Hidden at start; SetMouseZoom shows it only while the view is zoomed in.
            moveCameraTooltip.SetActive(false);
        }
    }

    /// <summary>
    /// Caps the base zoom at 1 with no lower bound; the camera size picks it up at the end of the
    /// next Update.
    /// </summary>
    public void SetZoom(float val) {
        zoomFactor = val;
        if (zoomFactor > 1.0f) {
            zoomFactor = 1.0f;
        }
    }

    /// <summary>
    /// A requested value below the current one counts as zooming in, even when the clamp then
    /// leaves the value unchanged, so zooming in at the limit still recentres the camera on the
    /// mouse.
    /// </summary>
    void SetMouseZoom(float val) {
        bool justZoomedIn = val < mouseZoomFactor;

        mouseZoomFactor = val;
        if (mouseZoomFactor > 0) {
            mouseZoomFactor = 0f;
        }
        else if (mouseZoomFactor < maxMouseZoom) {
            mouseZoomFactor = maxMouseZoom;
        }

        if (justZoomedIn) {
            //zoom the camera into the mouse position
            Vector3 mousePos = GlobalReferences.GetMousePos();

            //access camera's actual size
            float tmp = _camera.orthographicSize;
            // Sets the camera to the unzoomed half-height at the origin so ScreenToWorldPoint maps
            // the mouse into unzoomed scene coordinates; the real size is restored right after.
            _camera.orthographicSize = halfSceneHeight;
            Vector3 tmpPos = transform.position;
            tmpPos.x = 0;
            tmpPos.y = 0;
            transform.position = tmpPos;

            mousePos = _camera.ScreenToWorldPoint(mousePos);
            _camera.orthographicSize = tmp;

            // Keeps the camera's depth so only x and y move to the mouse point, which is then
            // clamped to the bounds of the current zoom.
            mousePos.z = transform.position.z;
            transform.position = ClampPosition(mousePos);
        }

        if (moveCameraTooltip != null) {
            if (mouseZoomFactor < 0) {
                moveCameraTooltip.SetActive(true);
            }
            else {
                moveCameraTooltip.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Input handling runs first, then the size is set. Example: 10 units on a 1920x1080 screen
    /// gives a half-height of 2.8125, so the larger value, 5.4, times the combined zoom is used.
    /// </summary>
    void Update() {
        //target half size of scene
        float halfSizeVert = sceneWidth * (1.0f / Screen.width) * 0.5f * (Screen.height);

        if (allowMouseZooming) {
            // Any value other than 2 falls to the reset branch below.
            if (ZoomToggle.GetZoomSettingValue() == 2) {
                //Camera Zooming
                if (Gamepad.current != null) {
                    float zoom = 0;
                    if (Gamepad.current.rightTrigger.isPressed) {
                        // The right trigger lowers mouseZoomFactor (zoom in); the left trigger
                        // raises it (zoom out).
                        zoom = gamepadZoomSpeed * Time.deltaTime;
                    }
                    else if (Gamepad.current.leftTrigger.isPressed) {
                        zoom = -gamepadZoomSpeed * Time.deltaTime;
                    }

                    if (zoom != 0) {
                        SetMouseZoom(mouseZoomFactor - zoom);
                    }
                }

                // Pinch zoom runs only while exactly two fingers are down.
                if (Touch.activeFingers.Count == 2) {
                    HandleTouchZoom(Touch.activeTouches[0], Touch.activeTouches[1]);
                }

                if (Mouse.current != null) {
                    // The wheel is ignored over a scroll view with an enabled vertical scrollbar.
                    // Otherwise a wheel delta of 120 changes the zoom by 0.12.
                    if (Mouse.current.scroll.ReadValue().y != 0 && !OverScrollRect()) {
                        SetMouseZoom(mouseZoomFactor - Mouse.current.scroll.ReadValue().y * 0.001f);
                    }

                    //Camera Panning
                    if (!animating || mouseZoomFactor < 0) {
                        Vector2 mousePos = GlobalReferences.GetMousePos();
                        mousePos = _camera.ScreenToWorldPoint(mousePos);

                        // Edge bands are 2 units at zoom 1 and scale with the zoom. Example:
                        // currentZoom 0.6, camera at x 0 and sceneWidth 10 give a half-width of 3
                        // and a band of 1.2, so leftEdgeX is -1.8 and rightEdgeX is 1.8.
                        float invisibleBorder = 2;
                        float currentZoom = zoomFactor + mouseZoomFactor;
                        float rightEdgeX = sceneWidth * 0.5f * currentZoom;
                        float leftEdgeX = transform.position.x - rightEdgeX + invisibleBorder * currentZoom;
                        rightEdgeX = transform.position.x + rightEdgeX - invisibleBorder * currentZoom;
                        float halfHeight = halfSceneHeight * currentZoom;
                        float bottomEdgeY = transform.position.y - halfHeight + invisibleBorder * currentZoom;
                        float topEdgeY = transform.position.y + halfHeight - invisibleBorder * currentZoom;

                        // Edge pan speed scales with the base zoom but never drops below 1 unit
                        // per second.
                        float maxSpeed = Mathf.Max(1, 7f * zoomFactor);
                        Vector3 newPosition = transform.position;
                        if (mousePos.x < leftEdgeX) {
                            float edgeDist = (leftEdgeX - mousePos.x);
                            // Speed grows linearly into the band, from nothing at the inner edge
                            // to the full maxSpeed at the view edge.
                            newPosition.x -= edgeDist / (invisibleBorder * currentZoom) * maxSpeed * Time.deltaTime;
                        }
                        else if (mousePos.x > rightEdgeX) {
                            float edgeDist = mousePos.x - rightEdgeX;
                            newPosition.x += edgeDist / (invisibleBorder * currentZoom) * maxSpeed * Time.deltaTime;
                        }

                        if (mousePos.y < bottomEdgeY) {
                            float edgeDist = (bottomEdgeY - mousePos.y);
                            newPosition.y -= edgeDist / (invisibleBorder * currentZoom) * maxSpeed * Time.deltaTime;
                        }
                        else if (mousePos.y > topEdgeY) {
                            float edgeDist = (mousePos.y - topEdgeY);
                            newPosition.y += edgeDist / (invisibleBorder * currentZoom) * maxSpeed * Time.deltaTime;
                        }

                        transform.position = ClampPosition(newPosition);
                    }
                }

                Vector2 dir = Vector2.zero;
                if (Gamepad.current != null) {
                    // The stick sets the direction first; held keys then override each axis with
                    // -1 or 1.
                    dir = Gamepad.current.rightStick.ReadValue();
                }

                if (Keyboard.current != null) {
                    if (Keyboard.current.leftArrowKey.isPressed || Keyboard.current.aKey.isPressed) {
                        dir.x = -1;
                    }
                    else if (Keyboard.current.rightArrowKey.isPressed || Keyboard.current.dKey.isPressed) {
                        dir.x = 1;
                    }

                    if (Keyboard.current.downArrowKey.isPressed || Keyboard.current.sKey.isPressed) {
                        dir.y = -1;
                    }
                    else if (Keyboard.current.upArrowKey.isPressed || Keyboard.current.wKey.isPressed) {
                        dir.y = 1;
                    }
                }

                // With no input the speed resets, so the next pan ramps up from rest.
                if (Mathf.Approximately(0, dir.x) && Mathf.Approximately(0, dir.y)) {
                    currentCameraSpeed = 0;
                }
                else {
                    // Acceleration scales with the input magnitude; diagonal keys give about 1.41,
                    // yet the speed stays capped at maxCameraSpeed.
                    currentCameraSpeed += cameraAcceleration * dir.magnitude * Time.deltaTime;
                    currentCameraSpeed = Mathf.Clamp(currentCameraSpeed, 0, maxCameraSpeed);
                    Vector3 moveVector = dir * currentCameraSpeed * Time.deltaTime;
                    Vector3 newCamPos = transform.position + moveVector;
                    transform.position = ClampPosition(newCamPos);
                }
            }
            else {
                // Drops any extra zoom and re-clamps; with zoomFactor 1 the bounds become zero, so
                // the camera returns to the origin.
                if (mouseZoomFactor != 0) {
                    SetMouseZoom(0);
                    transform.position = ClampPosition(transform.position);
                }
            }
        }

        //update camera size
        _camera.orthographicSize = Mathf.Max(halfSceneHeight, halfSizeVert) * (zoomFactor + mouseZoomFactor);
    }

    /// <summary>
    /// Spreading the fingers gives a positive delta, which lowers mouseZoomFactor and zooms in.
    /// Example: a 200 pixel spread over a 0.0167 s frame changes the zoom by about 0.33.
    /// </summary>
    void HandleTouchZoom(Touch firstTouch, Touch secondTouch) {
        if (firstTouch.phase == TouchPhase.Began || secondTouch.phase == TouchPhase.Began) {
            lastMultiTouchDistance = Vector2.Distance(firstTouch.screenPosition, secondTouch.screenPosition);
        }

        // Both fingers must move in the same frame. Otherwise the stored distance is kept, and the
        // next joint move includes the skipped change.
        if (firstTouch.phase == TouchPhase.Moved && secondTouch.phase == TouchPhase.Moved) {
            float currentDist = Vector2.Distance(firstTouch.screenPosition, secondTouch.screenPosition);
            float delta = (currentDist - lastMultiTouchDistance);

            const float Sensitivity = 0.1f;
            SetMouseZoom(mouseZoomFactor - delta * Time.deltaTime * Sensitivity);
            lastMultiTouchDistance = currentDist;
        }
    }

    /// <summary>
    /// True when the object under the pointer sits inside a ScrollRect whose vertical scrollbar
    /// exists and is enabled.
    /// </summary>
    bool OverScrollRect() {
        GameObject objUnderMouse = GlobalReferences.GetObjectUnderMouse();
        if (objUnderMouse != null) {
            ScrollRect scrollRect = objUnderMouse.GetComponentInParent<ScrollRect>();
            if (scrollRect != null && scrollRect.verticalScrollbar != null && scrollRect.verticalScrollbar.enabled) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// At combined zoom z, x is kept within sceneWidth/2*(1-z) of the origin and y within
    /// halfSceneHeight*(1-z). Example: z 0.6 and sceneWidth 10 allow ±2 in x and ±2.16 in y.
    /// </summary>
    public Vector3 ClampPosition(Vector3 pos) {
        float xMax;
        float yMax;

        // Explore mode first confines the camera around deskRT using 0.65 - z, which is ±0.25 in x
        // at z 0.6; the general clamp below still applies afterwards.
        if (ModeTracker.currentMode == Mode.Explore) {
            xMax = sceneWidth * 0.5f * (0.65f - (zoomFactor + mouseZoomFactor));
            yMax = halfSceneHeight * (0.65f - (zoomFactor + mouseZoomFactor));

            pos.x = Mathf.Clamp(pos.x, -xMax + deskRT.position.x, xMax + deskRT.position.x);
            pos.y = Mathf.Clamp(pos.y, -yMax + deskRT.position.y, yMax + deskRT.position.y);
        }

        xMax = sceneWidth * 0.5f * (1.0f - (zoomFactor + mouseZoomFactor));
        yMax = halfSceneHeight * (1.0f - (zoomFactor + mouseZoomFactor));

        pos.x = Mathf.Clamp(pos.x, -xMax, xMax);
        pos.y = Mathf.Clamp(pos.y, -yMax, yMax);

        return pos;
    }
}
