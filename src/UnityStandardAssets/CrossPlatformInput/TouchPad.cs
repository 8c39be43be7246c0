using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace UnityStandardAssets.CrossPlatformInput
{
    [RequireComponent(typeof (Image))]
    public class TouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public enum AxisOption
        {
            Both, // Toggle both
            OnlyHorizontal, // Only horizontal
            OnlyVertical // Only vertical
        }

        public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use

        public enum ControlStyle
        {
            Absolute, // operates from teh center of the image
            Relative, // operates based on the pevious relative movements
            Swipe, // swipe to touch touch no maintained center
        }

        public ControlStyle controlStyle = ControlStyle.Absolute; // control style to use
        public bool Joystick;
        public string horizontalAxisName = "Horizontal"; // The name given to the horizontal axis for the cross platform input
        public string verticalAxisName = "Vertical"; // The name given to the vertical axis for the cross platform input

        public float Xsensitivity = 1f;
        // The sensitivity to apply when working out the axis values
        public float Ysensitivity = 1f; // The sensitivity to apply when working out the axis values

        public float XsentDebug = 5;
        public float YsentDebug = 5;

        public float moveSpeedC = 2;

        Vector3 m_StartPos; // The current value of the joystick position.
        Vector2 m_PreviousDelta;
        // the change in joystick position between the start of the drag and the previous frame
        Vector3 m_JoytickOutput; // the final output of the joystick

        bool m_UseX; // Toggle for using the x axis
        bool m_UseY; // Toggle for using the Y axis

        CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
        CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input

        public static event OnTouchPadXHandler OnTouchPadX;

        public static event OnTouchPadYHandler OnTouchPadY;

        public delegate void OnTouchPadXHandler(float input);

        public delegate void OnTouchPadYHandler(float input);

        Vector2 m_PreviousTouchPos;
        Vector2 pointerDelta;
        float timeRelease = 0.2f;
        float screenHc;
        float timeReleaseC;
        float dpi;
        Coroutine release; // the running release, stopped by the next press

        /// <summary>
        /// These events are static and outlive this pad. Clearing them here drops every subscriber,
        /// not just those tied to this pad.
        /// </summary>
        private void OnDestroy()
        {
            OnTouchPadX = null;
            OnTouchPadY = null;
        }

        // Use this for initialization
        private void Start()
        {
            // Screen.height is an int, so the division happens before conversion to float. Both
            // 1080 and 1081 give 270, and a scaled drag of that many pixels saturates an axis.
            screenHc = Screen.height / 4;
            // Reciprocal of the release time (1 / 0.2 = 5), which turns the remaining timer into a
            // 0..1 lerp fraction.
            timeReleaseC = 1 / timeRelease;

            // Axes are only set up in joystick mode. UpdateVirtualAxes relies on them, so it is
            // only reached when Joystick is set.
            if (Joystick) CreateVirtualAxes();
            dpi = Screen.dpi;
        }

        //начало тача
        Vector3 m_Center;

        void CreateVirtualAxes()
        {
            // set axes to use
            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

            // create new axes based on axes to use
            if (m_UseX)
            {
                // Reuses an axis already registered under this name rather than registering it
                // twice, so pads sharing a name drive one axis.
                if (!CrossPlatformInputManager.AxisExists(horizontalAxisName))
                {
                    m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
                    CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
                }
                else
                {
                    m_HorizontalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName);
                }
            }
            if (m_UseY)
            {
                if (!CrossPlatformInputManager.AxisExists(verticalAxisName))
                {
                    m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
                    CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
                }
                else
                {
                    m_VerticalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName);
                }
            }
        }

        void UpdateVirtualAxes(Vector3 value)
        {
            // Maps the scaled offset to -1..1. With screenHc at 270, an offset of 135 gives 0.5,
            // and anything past 270 clamps to 1.
            value.x /= screenHc;
            value.x = Mathf.Clamp(value.x, -1f, 1f);
            value.y /= screenHc;
            value.y = Mathf.Clamp(value.y, -1f, 1f);

            // An axis left out by axesToUse is never created and stays null.
            if (m_UseX)
                m_HorizontalVirtualAxis.Update(value.x);
            if (m_UseY)
                m_VerticalVirtualAxis.Update(value.y);
        }

        public void OnPointerDown(PointerEventData data)
        {
            if (release != null) StopCoroutine(release);
            m_Center = data.position;
        }

        public void OnDrag(PointerEventData data)
        {
            // Scales sensitivity relative to 96 dpi, so a 480 dpi screen moves five times as much
            // per pixel.
            float Xsens = Xsensitivity * (dpi / 96);
            float Ysens = Ysensitivity * (dpi / 96);
            pointerDelta.x = (data.position.x - m_Center.x) * Xsens;
            pointerDelta.y = (data.position.y - m_Center.y) * Ysens;

            // Look mode reports the movement since the previous drag event and then recentres.
            // Joystick mode leaves m_Center at the touch-down point, so a finger held still keeps
            // the axis deflected.
            if (!Joystick)
            {
                if (!linksFromObjects.shootScrS.isShoot)
                    pointerDelta = pointerDelta * moveSpeedC;
                OnTouchPadX(pointerDelta.x);
                OnTouchPadY(pointerDelta.y);
                m_Center.x = data.position.x;
                m_Center.y = data.position.y;
            }
            else
                UpdateVirtualAxes(new Vector3(pointerDelta.x, pointerDelta.y, 0f));
        }

        public void OnPointerUp(PointerEventData data)
        {
            if (Joystick) release = StartCoroutine(Release());
        }

        IEnumerator Release()
        {
            float timer = timeRelease;
            Vector2 prevDelta = pointerDelta;
            Vector2 reset = new Vector2(0, 0);
            do
            {
                timer -= Time.deltaTime;
                // Clamping makes the last pass send exactly zero before the loop exits.
                if (timer < 0) timer = 0;
                // The fraction falls from 1 to 0 as the timer runs down. With timeRelease at 0.2
                // and 0.1 s left, 0.1 * 5 = 0.5, so the axis sits at half its release value.
                pointerDelta = Vector2.Lerp(reset, prevDelta, timer * timeReleaseC);
                UpdateVirtualAxes(new Vector3(pointerDelta.x, pointerDelta.y));
                yield return null;
            } while (timer > 0);
        }

        /// <summary>
        /// Zeroes the axes so that disabling the pad mid-drag doesn't leave them deflected.
        /// </summary>
        void OnDisable()
        {
            if (Joystick)
                UpdateVirtualAxes(new Vector3(0f, 0f, 0f));
        }
    }
}
