/*
 * Draws a two-state toggle and keeps its checked state in m_bSelected. Style's normal, hover and
 * active states hold the unchecked images, and its on-states hold the checked ones; GUI.Toggle
 * chooses between them by the value passed in. When a click flips the state, DrawUI plays a sound
 * and stores the new value. It then either reports to a parent ButtonGroup, which runs its own
 * m_eEvent, or runs m_eEvent directly. Setting IsSelected changes the state without sound or
 * event.
 */
using STAR.Sound;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 复选框只有两种状态
    /// </summary>
    public class CheckBox : Frame
    {
        private bool m_bSelected;
        protected string m_strTip = string.Empty;
        private GUIStyle m_gsSelectedStyle = new GUIStyle();

        #region Constructor
        public CheckBox(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, Color clrNormalColor, Color clrHoverColor, Color clrActiveColor,
            Texture2D texNormalImage, Texture2D texHoverImage, Texture2D texActiveImage,
            Texture2D texSelectedNormalImage, Texture2D texSelectedHoverImage, Texture2D texSelectedActiveImage,
            string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            // 如果是长条形的checkbox，则文字要偏移一定距离，剩余距离要overflow，避免超出区域无法响应点击。
            // 普通checkBox不需要这样做，因为他只需要显示一个指示图标，没有文本信息。
            int padding = 0;
            int overflow = 0;
            // A null or wide normal image leaves padding and overflow at 0. For a 200×30 checkbox
            // with a 32×32 normal image, padding is 30 and overflow is 30 − 200 = −170. The
            // negative right overflow pulls the background in from the right, leaving a
            // 30-pixel-wide image at the left, with the text starting 30 pixels in. These values
            // are applied only when there is text.
            if ((texNormalImage!=null) && (texNormalImage.width < texNormalImage.height * 2))
            {
                padding = (int)v2Size.y;
                overflow = (int)(v2Size.y - v2Size.x);
            }
            // control attribute of GUIStyle
            Style.normal.textColor = clrNormalColor;
            Style.normal.background = texNormalImage;
            Style.hover.textColor = clrHoverColor;
            Style.hover.background = texHoverImage;
            Style.active.textColor = clrActiveColor;
            Style.active.background = texActiveImage;
            // control attribute of GUIStyle on
            Style.onNormal.textColor = clrNormalColor;
            Style.onNormal.background = texSelectedNormalImage;
            Style.onHover.textColor = clrHoverColor;
            Style.onHover.background = texSelectedHoverImage;
            Style.onActive.textColor = clrActiveColor;
            Style.onActive.background = texSelectedActiveImage;

            // Without text, Style keeps whatever padding, overflow and alignment it already had.
            if (m_strContent != string.Empty)
            {
                //字符串内容不为空时
                Style.padding = new RectOffset(padding, 0, 0, 0);
                Style.overflow = new RectOffset(0, overflow, 0, 0);
                Style.imagePosition = ImagePosition.ImageLeft;
                Style.alignment = TextAnchor.MiddleCenter;
                Style.clipping = TextClipping.Clip;
                Style.stretchWidth = true;
                Style.stretchHeight = false;
            }

            m_gsSelectedStyle.normal.textColor = clrNormalColor;
            m_gsSelectedStyle.normal.background = texSelectedNormalImage;
            m_gsSelectedStyle.hover.textColor = clrHoverColor;
            m_gsSelectedStyle.hover.background = texSelectedHoverImage;
            m_gsSelectedStyle.active.textColor = clrActiveColor;
            m_gsSelectedStyle.active.background = texSelectedActiveImage;
            if (m_strContent != string.Empty)
            {
                //字符串内容不为空时
                m_gsSelectedStyle.padding = new RectOffset(padding, 0, 0, 0);
                m_gsSelectedStyle.overflow = new RectOffset(0, overflow, 0, 0);
                m_gsSelectedStyle.imagePosition = ImagePosition.ImageLeft;
                m_gsSelectedStyle.alignment = TextAnchor.MiddleCenter;
                m_gsSelectedStyle.clipping = TextClipping.Clip;
                m_gsSelectedStyle.stretchWidth = true;
                m_gsSelectedStyle.stretchHeight = false;
            }
        }
        #endregion

        protected override void DrawUI()
        {
            // 画触发框确认是否被选中
            bool bSelected = GUI.Toggle(
                new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_bSelected, m_strContent,
                Style);
            // GUI.Toggle returns the flipped value on the pass where the user clicks, so a
            // difference from m_bSelected marks a click; the sound and notification happen once
            // per click, not on every pass.
            if (m_bSelected != bSelected)
            {
                // 点击的时候发声，然后再将选中状态改变
                UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Press);
                m_bSelected = bSelected;
                // Inside a ButtonGroup the checkbox's own m_eEvent is not run at all; only the
                // group's event fires, after the group records this checkbox's index.
                if (Parent is ButtonGroup)
                {//若不是按钮组里的按钮，就不需要OnSelectChanged了
                    ButtonGroup btngroup = this.Parent as ButtonGroup;
                    btngroup.OnSelectChanged(this);
                }
                else  // 如果有控件组， 则OnSelectChanged中已经调用了m_eEvent，所以此处不需要。否则会调用两次 m_eEvent
                    if (m_eEvent != null)
                    {
                        m_eEvent.Invoke();
                    }
            }
        }

        /// <summary>
        /// Setting this only changes the stored state; the next DrawUI shows it without playing a
        /// sound or firing any event, because the Toggle result then matches m_bSelected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
            }
        }
    }
}
