/*
 * Turns touches on an NGUI handle into a joystick reading. Start finds the background, handle and
 * light by path under UIRoot and hooks press and drag on the handle. A press moves the background
 * under the finger unless IsStatic, records the handle's screen position and lights the joystick.
 * Each drag then puts the handle at the finger's offset from that point, clamped to radius, and
 * derives Position and Angle. Release puts everything back and zeroes Position. In the Windows
 * editor with UseKeyboard, the input axes drive Position instead.
 */
using UnityEngine;


public class NGUIJoystick : MonoBehaviour
{
    private Vector3 bgCenter;

    public GameObject UIRoot;

    public GameObject Bg;

    public GameObject Handle;

    public GameObject Light;

    public string Bg_path = string.Empty;

    public string Handle_path = string.Empty;

    public string Light_path = string.Empty;

    // The sensor control position
    private Plane mPlane;

    private Vector3 mLastPos;

    private UIPanel mPanel;

    //半径
    public float radius = 2f;

    /// <summary>
    /// The handle's resting local position; drag offsets and Position are measured from it.
    /// </summary>
    private Vector3 center;

    // Control information
    public Vector2 Position;

    public SignalSender TouchSender;

    public SignalSender UntouchSender;

    // Allow the use of the keyboard(in the PC)
    public bool UseKeyboard;

    //记录一开始触屏的位置
    private Vector2 initTouchPos;

    //检测碰撞范围参数
    public Vector3 BoxColliderRelativeSize;

    //固定摇杆
    public bool IsStatic;

    //半透明
    public bool IsTransparent;

    //摇杆状态
    public bool IsMove;

    //当次触控摇杆是否移动过
    public bool IsMovedInCurrentTouch;

    //是否在摇杆的触控范围内
    public bool IsTouch;

    private Vector3 prevHandleLocalPosition;


    //摇杆移动触发事件
    public OnMoveDelegate OnMove;

    // 摇杆方向夹角
    public float Angle;

    public Vector3 scale = Vector3.one;

    public float PositionScale = 1.0f;

    void Start()
    {
        Bg = this.UIRoot.FindChild(Bg_path);
        Handle = this.UIRoot.FindChild(Handle_path);

        Light = this.UIRoot.FindChild(Light_path);

        center = this.Handle.transform.localPosition;

        bgCenter = this.Bg.transform.localPosition;

        // The collider size scales with screen height: a relative x of 0.2 on a 720-pixel-tall
        // screen gives 144.
        Handle.GetCachedComponent<BoxCollider>().size = new Vector3(BoxColliderRelativeSize.x * Screen.height, BoxColliderRelativeSize.y * Screen.height, BoxColliderRelativeSize.z * Screen.height);

        // 摇杆区域的事件代理
        UIEventListener.Get(Handle).onPress += _OnPress;
        // onPress is added to, while onDrag replaces any earlier drag handler.
        UIEventListener.Get(Handle).onDrag = _OnDrag;

        if (IsTransparent)
        {
            this.Bg.UISprite().alpha = 0.1f;
            this.Handle.UISprite().alpha = 0.1f;
        }
        this.Light.UISprite().alpha = 0.0f;
    }

    private void _OnPress(GameObject go, bool pressed)
    {
        // Read before the background moves, so the offset below is measured from where it is now.
        Vector2 bgScreenPos = UICamera.currentCamera.WorldToScreenPoint(Bg.transform.position);

        if (enabled)
        {
            if (pressed)
            {
                if (!IsStatic)
                {
                    // Shifts the background by the touch's pixel offset from it, so it sits under
                    // the finger.
                    Bg.transform.localPosition = bgCenter + getBgLocalPosition(UICamera.currentTouch.pos - bgScreenPos);
                }

                // Drags measure the finger's pixel offset from this handle centre, not from the
                // first touch point.
                initTouchPos = UICamera.currentCamera.WorldToScreenPoint(Handle.transform.position);

                mLastPos = UICamera.lastHit.point;

                // A plane facing the camera through the hit point; drag rays are intersected with
                // it.
                mPlane = new Plane(Vector3.back, mLastPos);

                this.Light.UISprite().alpha = 1.0f;

                TouchSender.SendSignals(this);
            }
            else
            {
                Handle.transform.localPosition = center;

                if (!IsStatic)
                {
                    Bg.transform.localPosition = bgCenter;
                }
                Position = Vector2.zero;

                this.Light.UISprite().alpha = 0.0f;

                UntouchSender.SendSignals(this);
            }

            // These flags reset on both press and release, so each touch starts as unmoved.
            IsTouch = pressed;
            IsMovedInCurrentTouch = false;
            IsMove = false;

            if (IsTransparent)
            {
                if (pressed)
                {
                    this.Bg.UISprite().alpha = 1;
                    this.Handle.UISprite().alpha = 1;
                }
                else
                {
                    this.Bg.UISprite().alpha = 0.1f;
                    this.Handle.UISprite().alpha = 0.1f;
                }
            }
        }
    }

    private Vector3 getHandleLocalPosition(Vector2 v)
    {
        float x = v.x;
        float y = v.y;

        // A zero vector gives NaN here, but its magnitude isn't above radius, so x and y stay 0
        // and Angle comes out 0.
        float nx = v.x/v.magnitude;
        float ny = v.y/v.magnitude;

        // Clamps to the circle: (3,4) with radius 2 has length 5 and becomes (1.2,1.6).
        if (v.magnitude > radius)
        {
            x = nx * radius;
            y = ny * radius;
        }

        // Atan2(x, y) measures from straight up, turning positive to the right: (1,0) gives 90
        // degrees and (0,-1) gives 180.
        Angle = Mathf.Atan2(x, y) * Mathf.Rad2Deg;

        return new Vector3(x, y, 0);
    }

    private Vector3 getBgLocalPosition(Vector2 v)
    {
        float x = v.x;
        float y = v.y;

        return new Vector3(x, y, 0);
    }

    private void _OnDrag(GameObject go, Vector2 delta)
    {
        if (enabled)
        {

            // Tells NGUI to decide whether this touch still counts as a click by how far it has
            // moved.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            Ray touchRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            // If the ray misses the plane, the handle stays put and IsMove is cleared.
            if (mPlane.Raycast(touchRay, out dist))
            {
                Vector3 currentPos = touchRay.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                if (offset.x != 0f || offset.y != 0f)
                {
                    offset = Handle.transform.InverseTransformDirection(offset);
                    offset.Scale(scale);
                    offset = Handle.transform.TransformDirection(offset);
                }
                offset.z = 0f;

                prevHandleLocalPosition = this.Handle.transform.localPosition;

                Handle.transform.localPosition = center + getHandleLocalPosition(UICamera.currentTouch.pos - initTouchPos);

                // Position is the handle's offset divided by radius, so each axis lies in -1 to 1.
                // A handle at (1.2,1.6) from the centre with radius 2 gives (0.6,0.8) before
                // PositionScale multiplies it.
                Position = new Vector2((Handle.transform.localPosition.x - center.x) / radius, (Handle.transform.localPosition.y - center.y) / radius);

                Position *= this.PositionScale ;

                float angle = Vector3.Angle(Handle.transform.localPosition, prevHandleLocalPosition);

                if (angle < 0)
                {
                    IsMove = false;
                }
                else
                {
                    IsMove = true;

                    if (OnMove != null)
                    {
                        OnMove();
                    }
                }

                // Records that this touch has dragged at least once; the next press or release
                // clears it.
                this.IsMovedInCurrentTouch = true;
            }
            else
            {
                IsMove = false;
            }
        }
    }

    private void Update()
    {
        // USED ON "PC"
        if (UseKeyboard && Application.platform == RuntimePlatform.WindowsEditor)
        {
            float y = Input.GetAxis("Vertical");
            float x = Input.GetAxis("Horizontal");
            Position.x = x;
            Position.y = y;

            Position *= this.PositionScale;

            Angle = Mathf.Atan2(Position.x, Position.y) * Mathf.Rad2Deg;

            // Signals go out every frame: untouch when both axes are zero, touch otherwise.
            if (x == 0 && y == 0)
            {
                UntouchSender.SendSignals(this);
            }
            else
            {
                TouchSender.SendSignals(this);
            }
		}
    }

    public delegate void OnMoveDelegate();
}
