/*
 * Draws a clickable IMGUI button whose look and response depend on the Visible and Disabled flags
 * it inherits. The constructor fills two styles: Style for the enabled states and DisableStyle for
 * the disabled one. DrawUI picks between them on each GUI pass. An enabled click plays a sound,
 * then either runs m_eEvent or, when there is none and the parent is a ButtonGroup, reports the
 * button to that group's OnSelectChanged. A button named "Mask" stays silent on click and returns
 * true from its drag and double-click handlers without reaching the base handlers.
 */
using STAR.Sound;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 按钮
    /// </summary>
    public class Button : Frame
    {
        /// <summary>
        /// Style used while Disabled is set; every state carries the same disable image and black
        /// text, so hovering or pressing a disabled button changes nothing on screen.
        /// </summary>
        public GUIStyle DisableStyle = new GUIStyle();

        public Button(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent,
            RectOffset roTextOffset, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor, Texture2D texNormalImage,
            Texture2D texHoverImage, Texture2D texActiveImage, Texture2D texDisableImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            Style.padding = roTextOffset;
            Style.normal.textColor = clrNormalColor;
            Style.normal.background = texNormalImage;
            Style.hover.textColor = clrHoverColor;
            Style.hover.background = texHoverImage;
            Style.active.textColor = clrActiveColor;
            Style.active.background = texActiveImage;
            Style.alignment = TextAnchor.MiddleCenter;
            // Fixing width and height to v2Size keeps the drawn button at the configured size
            // whatever its content.
            Style.fixedWidth = v2Size.x;
            Style.fixedHeight = v2Size.y;

            DisableStyle.padding = roTextOffset;
            DisableStyle.alignment = TextAnchor.MiddleCenter;
            DisableStyle.normal.textColor = Color.black;
            DisableStyle.hover.textColor = Color.black;
            DisableStyle.active.textColor = Color.black;

            DisableStyle.normal.background = texDisableImage;
            DisableStyle.hover.background = texDisableImage;
            DisableStyle.active.background = texDisableImage;
        }

        protected override void DrawUI()
        {
            if (!Visible)
            {
                return;
            }

            // 如果被禁用，就点击无反应
            if (Disabled)
            {
                // A disabled button still registers clicks through GUI.Button, but the only effect
                // is the PressDisable sound; neither m_eEvent nor the parent group is told.
                if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_strContent, DisableStyle))
                {
                    UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.PressDisable);
                }
            }
            else if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_strContent, Style))
            {
                if (Name != "Mask")//玩家自己随便点SoundManagerr声音就太多了，听着不舒服
                {
                    UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Press);
                }
                // m_eEvent takes precedence: a button with its own event never reports to a parent
                // ButtonGroup, so the group's selected index does not move for it.
                if (null != m_eEvent)
                {
                    m_eEvent.Invoke();
                }
                else if (Parent is ButtonGroup)
                {//若不是按钮组里的按钮，就不需要OnSelectChanged了
                    (Parent as ButtonGroup).OnSelectChanged(this);
                }
            }
        }
        /// <summary>
        /// Returns whether the release position lies on this button, as judged by IsMouseRollover.
        /// </summary>
        public override bool OnMouseUp(Vector2 v2MousePosition)
        {
            if (IsMouseRollover(v2MousePosition) == true)
                return true;
            return false;
        }
        public override void OnMouseOver()
        {
            UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Hover);
            base.OnMouseOver();
        }

        public override bool StartDrag(Vector2 v2MousePosition)
        {
            // For the button named "Mask", this and the following drag and double-click overrides
            // return true at once and skip the base handler.
            if (Name == "Mask")
            {
                return true;
            }
            return base.StartDrag(v2MousePosition);
        }
        public override bool DragMove(Vector2 v2MousePosition)
        {
            if (Name == "Mask")
            {
                return true;
            }
            return base.DragMove(v2MousePosition);
        }
        public override bool EndDrag(Vector2 v2MousePosition)
        {
            if (Name == "Mask")
            {
                return true;
            }
            return base.EndDrag(v2MousePosition);
        }

        public override bool DoubleClick(Vector2 v2MousePosition)
        {
            if (Name == "Mask")
            {
                return true;
            }
            return base.DoubleClick(v2MousePosition);
        }
    }
}
