using UnityEngine;
using UnityEngine.EventSystems;
using RaceCentral.UI;

public class BarScrollControl : MonoBehaviour
{

    const float ANDROIDSENS= 2.5f;
    const float IOSSENS= 1.0f;
    public RectTransform MyTransform;    //用于指定移动坐标系
    float scrollSpeed = 0.001f;
    private bool isDrag;
    private float mouseStartX;
    private float mouseStarty;
    private float scrollxCurrentSpeed;
    private bool scrolling;
    private bool FirstFrameCheck;
    int referenceScreenWidth = 500;
    public float BarWidthLeftPoint = 837f;
    public float BarWidthRightPoint = 0;
    float SLOWSPEED = 0.2f;
    float ScrollYLimit = 100f;

    // Use this for initialization
    void Start()
    {
        scrollSpeed = 5;
        scrollSpeed = scrollSpeed * ANDROIDSENS;
        ScrollYLimit = Camera.main.WorldToScreenPoint(MyTransform.position).y * 2;
        print("scrollYLimit: " + ScrollYLimit.ToString("f2"));
    }

    // Update is called once per frame

    void Update()
    {
        if (TrackEditorUIManager.instance.Mask.activeSelf == false)
        {
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
            // Touch began
            if (Input.GetMouseButtonDown(0))
            {

                setStartMouseY(Input.mousePosition.y);
                scrollxCurrentSpeed = 0;
                FirstFrameCheck = false;

            }

            if (Input.GetMouseButton(0))
            {
                // Move blocks
                if (FirstFrameCheck)
                {
                    if (Input.mousePosition.y < ScrollYLimit && mouseStarty < ScrollYLimit && !isDrag)
                    {

                        scrollxCurrentSpeed = -(Input.GetAxis("Mouse X") * scrollSpeed);
                        // Scroll left
                        if (scrollxCurrentSpeed < 0)
                        {
                            if (MyTransform.localPosition.x - scrollxCurrentSpeed * Time.deltaTime >= BarWidthLeftPoint)
                            {
                                MyTransform.localPosition = new Vector3(BarWidthLeftPoint, MyTransform.localPosition.y);
                            }
                            else
                            {
                                MyTransform.Translate(-Vector3.right * scrollxCurrentSpeed * Time.deltaTime);
                            }
                        }
                        else if (scrollxCurrentSpeed > 0) // Scroll right
                        {
                            if (MyTransform.localPosition.x - scrollxCurrentSpeed * Time.deltaTime <= -BarWidthRightPoint)
                            {
                                MyTransform.localPosition = new Vector3(-BarWidthRightPoint, MyTransform.localPosition.y);

                            }
                            else
                            {
                                MyTransform.Translate(-Vector3.right * scrollxCurrentSpeed * Time.deltaTime);
                            }
                        }

                    }

                }
                else FirstFrameCheck = true;



            }
#endif
        }
        // Slow down when finish scrolling
        if (scrollxCurrentSpeed != 0 && Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            if (scrollxCurrentSpeed < SLOWSPEED * 2 && scrollxCurrentSpeed > -SLOWSPEED * 2)
            {
                scrollxCurrentSpeed = 0;
            }
            if (scrollxCurrentSpeed < 0)
            {
                scrollxCurrentSpeed += SLOWSPEED;
            }
            else if (scrollxCurrentSpeed > 0)
            {
                scrollxCurrentSpeed -= SLOWSPEED;
            }

            if ((MyTransform.localPosition.x > BarWidthLeftPoint || MyTransform.localPosition.x < -BarWidthRightPoint || Input.mousePosition.y > 200f))
            {
                scrollxCurrentSpeed = 0;
            }
        }
    }
    //获取拖拽状态
    public void setIsDrag(bool value)
    {
        isDrag = value;
    }

    //检测手指按下时的坐标,  
    public void setStartMouseY(float paramStartY)
    {
        mouseStarty = paramStartY;
    }

    //滑动组件的速度
    public float getScrollspeed()
    {
        return scrollSpeed;
    }

    public float getScorllXSpeed()
    {
        return scrollxCurrentSpeed;
    }

    public void SetWidthPoints(float paramLeft, float paramRight)
    {
        BarWidthLeftPoint = paramLeft;
        BarWidthRightPoint = paramRight;
    }
}
